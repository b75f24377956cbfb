/*
 * Decides at startup whether to open the daily bonus popup, using a login timestamp kept in
 * PlayerPrefs. Until a reward has been collected once, the HasLogin key is missing, so every
 * launch opens the popup. After that, the popup opens only when more than 24 hours have passed
 * since LoginDayTime. RewardCollected advances a seven-step gift counter, adds cash through
 * GameController and restarts the timer. DailyBonusUiController reads the counter to mark and
 * unlock its buttons.
 */
using UnityEngine;

public class CheckDailyBonuns : MonoBehaviour
{


    public GameObject DailyBonus;



    /// <summary>
    /// Cached in Awake so ShowRewardButton can reach the popup's controller.
    /// </summary>
    private DailyBonusUiController refDailyBonusUIController;

    void Start()
    {
        System.DateTime now = System.DateTime.Now;
        if (!PlayerPrefs.HasKey("HasLogin"))
        {
            print("user has login first time");

            PlayerPrefs.SetString("LoginDayTime", now.ToString());
            
            print("use is login first time . give reward");
            
            // The popup must be activated before ShowRewardButton. Activation runs the UI
            // controller's Awake, which sets up the reference ActiveRewardImage uses.
            ShowDailyBonusPopUp();
            ShowRewardButton();
            
        }
        else
        {

            print("pprevious time is :  " + System.Convert.ToDateTime(PlayerPrefs.GetString("LoginDayTime")));

            System.TimeSpan sinceLastLogin = now - System.Convert.ToDateTime(PlayerPrefs.GetString("LoginDayTime"));


            print("time difference is : " + sinceLastLogin.Hours + " dfsd" +sinceLastLogin.TotalHours + "days : " + sinceLastLogin.TotalDays);


            // The two tests agree. For example, 25 hours since LoginDayTime opens the popup, while
            // 23 hours leaves it closed.
            if (sinceLastLogin.TotalHours > 24 || sinceLastLogin.TotalDays > 1)
            {
                print("it is login after 24 hours");
                ShowDailyBonusPopUp();
                ShowRewardButton();

            }
        }

        
    }


    private void Awake()
    {
        refDailyBonusUIController = DailyBonus.GetComponent<DailyBonusUiController>();  
        
        
        
    }


    // Update is called once per frame
    void Update()
    {
        
    }

    public void ShowDailyBonusPopUp()
    {

        DailyBonus.SetActive(true);
    }

    public void ShowRewardButton()
    {
        if(refDailyBonusUIController != null)
        {
            refDailyBonusUIController.ActiveRewardImage();
        }
       
    }


    /// <summary>
    /// Returns the index, from 0 to 6, of the next gift to collect; it is 0 when nothing is stored.
    /// </summary>
    public int CurrentGiftStatus()
    {
        int currentGift =  PlayerPrefs.GetInt("CurrentGiftCollected" , 0);
        print("current gift status is : " + currentGift);
        return currentGift;
        
    }

    public void RewardCollected(int reward)
    {

        PlayerPrefs.SetInt("HasLogin" , 0); // this is use to check whether daily bonus has been collected or not

        // currentGift holds the value before the increment, so the wrap test below sees the gift
        // just collected.
        int currentGift = PlayerPrefs.GetInt("CurrentGiftCollected", 0);
        PlayerPrefs.SetInt("CurrentGiftCollected", currentGift + 1);


        GetComponent<GameController>().UpdateCash(reward);

        // When the seventh gift, index 6, is collected, the stored 7 is overwritten with 0, so the
        // cycle starts again at day one.
        if (currentGift >= 6)
        {
            PlayerPrefs.SetInt("CurrentGiftCollected", 0);
        }

        // The 24-hour wait restarts from the moment of collection.
        ResetTime();
    }

    public void ResetTime()
    {
        System.DateTime now = System.DateTime.Now;

        PlayerPrefs.SetString("LoginDayTime", now.ToString());
    }
}
