/*
 * Animates an XP reward into a rank bar. On enable it reads the saved rank, XP and pending reward
 * from PlayerPrefs into the shared Constants fields and shows them. After 0.75 s a coroutine
 * counts the reward into the bar at 200 XP per second and plays a tick each frame. If the total
 * reaches the required XP, it fills the bar, raises and saves the rank, and counts the remainder
 * into the new rank. At the end it saves the shown value as XP, resets the GameManager rewards and
 * shows the buttons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class XPPopupHandler : MonoBehaviour {

    public Text xpRewardText;
    public Text xpValueText;
    public Image xpBar;
    public Text levelText;

    public GameObject buttons;

    private int xpValToShow;
    private int targetXPVal;
    private int xpReward;

    private bool checkForLevelUp;

    public AudioClip typeClip;

	void OnEnable () {
        xpReward = PlayerPrefs.GetInt("XPReward");
        Constants.currentLevel = PlayerPrefs.GetInt("Level");
        Constants.currentXP = PlayerPrefs.GetInt("XP");
        levelText.text = "RANK " + Constants.currentLevel.ToString();
        xpValueText.text = Constants.currentXP.ToString() + "/" + Constants.GetRequiredXP().ToString();
        xpRewardText.text = "+" + xpReward.ToString();
        StartCoroutine(ShowXPReward());
	}

    IEnumerator ShowXPReward()
    {
        yield return new WaitForSeconds(0.75f);
        float countedXp = PlayerPrefs.GetInt("XP");
        float rewardLeft = xpReward;

        // Example: with 80 stored XP, a reward of 50 and 100 required, 130 >= 100, so the rank
        // goes up and 30 carries into the new rank.
        checkForLevelUp = Constants.currentXP + xpReward >= Constants.GetRequiredXP();

        if (checkForLevelUp)
        {
            while (xpValToShow != Constants.GetRequiredXP())
            {

                if (GameManager.Instance)
                {
                    GameManager.Instance.GetComponent<AudioSource>().PlayOneShot(typeClip);
                }

                // countedXp starts from the stored XP and is clamped at the required XP, so the
                // loop ends exactly when the bar is full.
                countedXp = Mathf.MoveTowards(countedXp, Constants.GetRequiredXP(), 200 * Time.deltaTime);
                xpValToShow = (int)countedXp;

                xpValueText.text = xpValToShow.ToString() + "/" + Constants.GetRequiredXP().ToString();
                xpBar.fillAmount = (float)xpValToShow / Constants.GetRequiredXP();

                // The reward label counts down at the same rate and is rounded to whole numbers
                // for display.
                rewardLeft = Mathf.MoveTowards(rewardLeft, 0, 200 * Time.deltaTime);
                xpRewardText.text = "+" + rewardLeft.ToString("F0"); 
                yield return null;
            }

            // The rest of the reward beyond the bar, counted into the new rank.
            targetXPVal = Constants.currentXP + xpReward - Constants.GetRequiredXP();
            Constants.currentLevel++;

            PlayerPrefs.SetInt("Level", Constants.currentLevel);

            levelText.text = "RANK " + Constants.currentLevel.ToString();
            xpValueText.text = "0/" + Constants.GetRequiredXP().ToString();

            // XP is stored as 0 at the new rank here and is overwritten with the remainder only
            // after the second count finishes.
            PlayerPrefs.SetInt("XP", 0);
            xpBar.fillAmount = 0;

            // rewardLeft is not reset, so the label keeps counting down from where the first loop
            // left it.
            countedXp = 0;

            // xpValToShow still holds the required XP from the first loop. In the example it moves
            // from 0 toward 30.
            while (xpValToShow != targetXPVal)
            {
                if (GameManager.Instance)
                {
                    GameManager.Instance.GetComponent<AudioSource>().PlayOneShot(typeClip);
                }

                countedXp = Mathf.MoveTowards(countedXp, targetXPVal, 200 * Time.deltaTime);
                xpValToShow = (int)countedXp;

                xpValueText.text = xpValToShow.ToString() + "/" + Constants.GetRequiredXP().ToString();
                xpBar.fillAmount = (float)xpValToShow / Constants.GetRequiredXP();

                rewardLeft = Mathf.MoveTowards(rewardLeft, 0, 200 * Time.deltaTime);
                xpRewardText.text = "+" + rewardLeft.ToString("F0");
                yield return null;
            }
        }
        else
        {
            // Example: 40 stored XP plus a reward of 30 gives a target of 70 within the current
            // rank.
            targetXPVal = Constants.currentXP + xpReward;

            while (xpValToShow != targetXPVal)
            {
                if (GameManager.Instance)
                {
                    GameManager.Instance.GetComponent<AudioSource>().PlayOneShot(typeClip);
                }

                countedXp = Mathf.MoveTowards(countedXp, targetXPVal, 200 * Time.deltaTime);
                xpValToShow = (int)countedXp;

                xpValueText.text = xpValToShow.ToString() + "/" + Constants.GetRequiredXP().ToString();
                xpBar.fillAmount = (float)xpValToShow / Constants.GetRequiredXP();

                rewardLeft = Mathf.MoveTowards(rewardLeft, 0, 200 * Time.deltaTime);
                xpRewardText.text = "+" + rewardLeft.ToString("F0");
                yield return null;
            }
        }

        // In the level-up path this saves the remainder at the new rank, so 30 in the example
        // above.
        PlayerPrefs.SetInt("XP", xpValToShow);
        GameManager.Instance.ResetRewards();
        // The buttons appear only after all counting has finished.
        buttons.SetActive(true);
        yield return null;
    }
}
