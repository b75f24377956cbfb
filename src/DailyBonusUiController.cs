/*
 * Runs the seven-button daily bonus panel. On waking it locks every button, labels each with its
 * amount and shows the collected mark on buttons already claimed, using the counter from
 * CheckDailyBonuns. ActiveRewardImage unlocks the button at the current counter. Each day handler
 * reports its amount back, marks and locks its button and plays a coin effect and sound.
 * RewardImages and RewardAmount need at least seven entries, and each button needs a collected
 * mark as child 0 and a Text label as child 1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DailyBonusUiController : MonoBehaviour
{


    private CheckDailyBonuns refCheckDailyBonus;

    public List<Button> RewardImages;

    public List<int> RewardAmount;


    public GameObject CoinsEffect;

    public AudioClip CoinSound;



    void Start()
    {

    }

    private void Awake()
    {
        // Awake runs on the first activation of this object, which happens when CheckDailyBonuns
        // opens the popup.
        refCheckDailyBonus = FindObjectOfType<CheckDailyBonuns>();
      
        if (refCheckDailyBonus != null)
        {

            int currentGift = refCheckDailyBonus.CurrentGiftStatus();

            // Every button starts locked; only ActiveRewardImage unlocks one.
            for (int i = 0; i < 7; i++)
            {
                RewardImages[i].interactable = false;
                // With RewardAmount[i] equal to 50, the label reads "X50".
                RewardImages[i].transform.GetChild(1).GetComponent<Text>().text = "X" + RewardAmount[i];
                print("name is :" + RewardImages[i].transform.GetChild(1).name);
            }

            if (currentGift != 0)
            {
                // With a counter of 2, days one and two show their collected mark.
                for (int i = 0; i < currentGift; i++)
                {
                    RewardImages[i].transform.GetChild(0).gameObject.SetActive(true);
                }
            }





        }


    }

    // Update is called once per frame
    void Update()
    {

    }


    /// <summary>
    /// Bound to the close button; it hides the panel without changing any saved data.
    /// </summary>
    public void ClosePress()

    {
        this.gameObject.SetActive(false);
    }
    public void RewardCollected_Day1()
    {

        // RewardCollected advances the saved counter before the button is marked, so a later
        // ActiveRewardImage call points at the next day.
        refCheckDailyBonus.RewardCollected(RewardAmount[0]);

        RewardImages[0].transform.GetChild(0).gameObject.SetActive(true);
        RewardImages[0].interactable = false;


        ShowCoins_Effect_And_Sound(0);

    }
    public void RewardCollected_Day2()
    {
        refCheckDailyBonus.RewardCollected(RewardAmount[1]);

        RewardImages[1].transform.GetChild(0).gameObject.SetActive(true);
        RewardImages[1].interactable = false;
        ShowCoins_Effect_And_Sound(1);
    }
    public void RewardCollected_Day3()
    {
        refCheckDailyBonus.RewardCollected(RewardAmount[2]);

        RewardImages[2].transform.GetChild(0).gameObject.SetActive(true);
        RewardImages[2].interactable = false;
        ShowCoins_Effect_And_Sound(2);
    }
    public void RewardCollected_Day4()
    {
        refCheckDailyBonus.RewardCollected(RewardAmount[3]);
        RewardImages[3].transform.GetChild(0).gameObject.SetActive(true);
        RewardImages[3].interactable = false;
        ShowCoins_Effect_And_Sound(3);
    }
    public void RewardCollected_Day5()
    {
        refCheckDailyBonus.RewardCollected(RewardAmount[4]);
        RewardImages[4].transform.GetChild(0).gameObject.SetActive(true);
        RewardImages[4].interactable = false;
        ShowCoins_Effect_And_Sound(4);
    }
    public void RewardCollected_Day6()
    {
        refCheckDailyBonus.RewardCollected(RewardAmount[5]);
        RewardImages[5].transform.GetChild(0).gameObject.SetActive(true);
        RewardImages[5].interactable = false;
        ShowCoins_Effect_And_Sound(5);

    }
    public void RewardCollected_Day7()
    {
        refCheckDailyBonus.RewardCollected(RewardAmount[6]);
        RewardImages[6].transform.GetChild(0).gameObject.SetActive(true);
        RewardImages[6].interactable = false;

        ShowCoins_Effect_And_Sound(6);
    }

    /// <summary>
    /// The effect is parented under the button with worldPositionStays false, so it takes the
    /// button's local space. It is removed after 3 seconds.
    /// </summary>
    public void ShowCoins_Effect_And_Sound(int id)
    {
        GameObject effect = Instantiate(CoinsEffect);
        effect.transform.SetParent(RewardImages[id].transform, false);

        // The clip plays at the main camera's position, so it is heard at full distance volume.
        AudioSource.PlayClipAtPoint(CoinSound, Camera.main.transform.position);

        print("particle has been shown");

        Destroy(effect, 3);
    }


    /// <summary>
    /// With a counter of 3, button index 3 becomes clickable, and its handler is
    /// RewardCollected_Day4.
    /// </summary>
    public void ActiveRewardImage()
    {
        int currentGift = refCheckDailyBonus.CurrentGiftStatus();
        RewardImages[currentGift].interactable = true;
    }


}
