/*
 * Runs one mission scene: a countdown starts once the gun picker raises its event, and either the
 * timer running out, PlayerDead or LevelCompleted leads into a status popup that types its message
 * letter by letter before returning to the Main scene. The static isOver flag is set by both end
 * coroutines and stops the countdown. Score, bonus, armor, elapsed time and series progress are
 * kept in PlayerPrefs, so they outlive the scene. Pausing, the health popup and the armor popup
 * work by setting Time.timeScale to 0, and rewarded videos from AdsManager grant health or armor
 * through event callbacks.
 */
using System;
using System.Collections;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GamePlayController : MonoBehaviour
{

    /// <summary>
    /// Static, so it survives scene loads and is shared with any code that reads
    /// GamePlayController.isOver; both end coroutines set it and Awake clears it.
    /// </summary>
    public static bool isOver = false;

    public int level;
    public bool LoadThisLevel;
    public int size;
    public AudioClip click;
    public GameObject pauseMenu;
    public NavMeshAgent agent;

    public int chiefs, rangers, commandors, soldiers;
    public float time;
    public AudioSource Musics;
    public GameObject PopObj, ObjectivePanel;
    bool isGameStarted;
    public Text GameTimerTxt;
    public int total_target;
    private bool isLoading = false;
    public GameObject LoadingObj;
    public GameObject ControllerObj;
    public Text hitText;
    public Text targetText;
    public Text scoreTxt;

    public Image blacky;

    string action;
    int targetKilled;
    bool isTimeUp;
    public Text progressTxt;

    int targetKilledShotgun = 0;

    public Text GrenateText;
    public GameObject GrenateButton;

    public GameObject MissionStatusPopUp;
    public Text LevelStatusText;
    public Text LevelStatusMsg;
    AudioSource LevelAudio;
    AudioSource LevelStatusTypeWrite;
    public AudioClip[] LevelStatusAudios;
    public AudioClip LevelSound;
    public AudioClip typeWriteAudio;
    string msgMissionComplete = "Great shooting! Lets get you loaded up for what's coming up next!";
    string msgMissionComplete2 = "Well done Soldier...\n let's move on to the next mission!";
    string msgMissionFailed = "You have failed to complete the mission \n be sharp next time";
    public GameObject healthRefilledText;

    int myScore, myBonus;

    public static bool isRateusPopop;
    public static bool isShowRemoveAds;

    public GameObject CanvasObj;

    public bool isPause;

    public GameObject healthPopup;

    public void UpdatePressText(int value)
    {
        progressTxt.text = value + " Enemies left";
    }

    public void PlayerDead()
    {

        isGameStarted = false;
        StartCoroutine(OnGameOver());
    }

    // Use this for initialization
    void Awake()
    {


        // The stored armor count is shown as soon as the scene wakes, before any armor is used.
        armorValueText.text = PlayerPrefs.GetInt("Armor").ToString();

        // Two extra sources let the status sound and the typewriter ticks play without cutting
        // each other off; the typewriter source's isPlaying is what spaces out the ticks.
        LevelAudio = gameObject.AddComponent<AudioSource>();
        LevelStatusTypeWrite = gameObject.AddComponent<AudioSource>();
        // The overlay goes transparent almost at once; the final true makes the fade ignore
        // timeScale.
        blacky.CrossFadeAlpha(0, 0.01f, true);

        isPause = false;

        // The hit label starts hidden and is faded back in by getHitPoint.
        hitText.CrossFadeAlpha(0, 1f, true);

        level = Constants.levelSelected;

        // A new mission: the timer counts again and starts when the gun picker closes.
        isOver = false;
        FindObjectOfType<GunSelectionScript>().GunSelectionClicked += GameStart;

        // The target count is read under a key built from another stored string, e.g. a GPTarget
        // value of "X" reads the int stored under "GPX".
        total_target = PlayerPrefs.GetInt("GP" + PlayerPrefs.GetString("GPTarget"));

        if (AdsManager.Instance)
        {
            AdsManager.Instance.SetCanvas(CanvasObj);
        }
        // Time.timeScale is global and carries over scene loads, so a scene left from the pause
        // menu or a popup would otherwise start frozen.
        Time.timeScale = 1;
    }

    void GameStart()
    {
        isGameStarted = true;

    }

    public void UpdateGrenateText()
    {
        // The grenade button is hidden once the count reaches zero, so this should be called after
        // every throw or purchase.
        if(GunStoreController.Instance.GetGrenadeCount() > 0) {
            GrenateButton.SetActive(true);
            GrenateText.text = GunStoreController.Instance.GetGrenadeCount() + " Grenade";
        }
        else
        {
            GrenateButton.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // While paused nothing below runs, so the countdown cannot reach zero and end the game.
        if (isPause)
        {
            return;
        }

        if (isGameStarted && !isOver)
        {
            time -= Time.deltaTime;

            // Minutes are not wrapped to 60, e.g. time = 125.4 gives minutes 2, hours 0, seconds
            // floor(125.4 - 120) = 5, shown as "00:2:05".
            float minutes = Mathf.FloorToInt(time / 60);
            float hours = Mathf.FloorToInt(minutes / 60);
            float seconds = Mathf.FloorToInt(time - minutes * 60);
            GameTimerTxt.text = string.Format("{0:00}:{1:0}:{2:00}", hours, minutes, seconds);
            // Ending below one second rather than at zero ends the mission as soon as the display
            // reads zero seconds; clearing isGameStarted keeps this from starting a second
            // coroutine on the next frame.
            if (time < 1)
            {
                time = 0;
                isGameStarted = false;
                StartCoroutine(OnGameOver());
            }
        }

    }



    public void addBonus(int value)
    {
        // LevelBonus only accumulates here; nothing in this class resets it.
        PlayerPrefs.SetInt("LevelBonus", PlayerPrefs.GetInt("LevelBonus") + value);
    }

    public void getHitPoint(string name)
    {
        hitText.text = name + " Shot";
        hitText.CrossFadeAlpha(1, 0.2f, true);
        // Each call starts its own fade-out, so after two quick hits the first coroutine hides the
        // label two seconds after the first hit. WaitForSeconds runs on scaled time, so a pause
        // lengthens the wait.
        StartCoroutine(delayed());
    }

    IEnumerator delayed()
    {
        yield return new WaitForSeconds(2);
        hitText.CrossFadeAlpha(0, 0.2f, true);
    }

    public void addScoreBonus(int score, int bonus)
    {
        // The running score lives in this instance and is written as a whole to PlayerGameScore;
        // the bonus is also added to the stored LevelBonus.
        myScore += score;
        myBonus += bonus;
        scoreTxt.text = myScore + "";
        PlayerPrefs.SetInt("PlayerGameScore", myScore);
        PlayerPrefs.SetInt("LevelBonus", PlayerPrefs.GetInt("LevelBonus") + bonus);

    }
    public IEnumerator OnGameOver()
    {
        // Odd-numbered levels raise the static remove-ads flag for the next scene to read; even
        // levels set nothing here.
        if (uh_LevelManager.instance.currentLevel % 2 == 1)
        {
            isShowRemoveAds = true;
        }

        PlayerPrefs.SetString("GameStatus", "GameOver");
        isOver = true;
        // A failed daily mission is marked NotDone before the popup sequence begins.
        if (PlayerPrefs.GetString("GPSeries") == "Daily")
        { //Daily Mission not complete
            GameConstants.setDailyMission("NotDone");
        }
        Musics.Stop();
        Musics.volume = 1;
        // Index 1 is the failure sting and index 0 the success sting, so the array needs at least
        // two clips.
        Musics.PlayOneShot(LevelStatusAudios[1]);
        LevelStatusText.gameObject.SetActive(false);
        LevelStatusMsg.gameObject.SetActive(false);
        yield return new WaitForSeconds(1);
        LevelAudio.PlayOneShot(LevelSound);
        MissionStatusPopUp.SetActive(true);
        LeanTween.move(MissionStatusPopUp.GetComponent<RectTransform>(), Vector3.zero, 0.5f).setEase(LeanTweenType.easeInOutBack);
        yield return new WaitForSeconds(1);
        LevelAudio.PlayOneShot(LevelSound);
        // The title starts at double size and the tween settles it to normal, giving a stamp-in
        // effect.
        LevelStatusText.transform.localScale = Vector3.one * 2;
        LevelStatusText.gameObject.SetActive(true);
        LevelStatusText.text = "Game Over";
        LeanTween.scale(LevelStatusText.gameObject, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutBack);
        LevelStatusMsg.gameObject.SetActive(true);
        // One character every 0.02 s, appended to whatever text the message already holds; a new
        // tick sound starts only after the previous one has finished.
        foreach (char ch in msgMissionFailed.ToCharArray())
        {
            LevelStatusMsg.text = LevelStatusMsg.text + ch;
            if (!LevelStatusTypeWrite.isPlaying)
            {
                LevelStatusTypeWrite.PlayOneShot(typeWriteAudio);
            }
            yield return new WaitForSeconds(0.02f);
        }
        yield return new WaitForSeconds(2);
        // "gameover" skips the loading prefab and loads Main directly.
        showLoadingBar("gameover");
    }

    public void LevelCompleted()
    {
        // A first completion sets Level_Completed; when it is already "true", Level2_Completed is
        // set instead, and any other stored value changes neither key.
        if (!PlayerPrefs.HasKey("Level_Completed") || PlayerPrefs.GetString("Level_Completed").Equals("NotSet"))
        {
            PlayerPrefs.SetString("Level_Completed", "true");
        }
        else if (PlayerPrefs.GetString("Level_Completed").Equals("true"))
        {
            PlayerPrefs.SetString("Level2_Completed", "true");
        }
        StartCoroutine(OnGameUp());
    }

    /// <summary>
    /// Even-numbered levels flag the rate-us popup and odd ones the remove-ads offer. The flags are
    /// static, so they remain set after the scene changes; Awake clears isOver for the next mission.
    /// </summary>
    private IEnumerator OnGameUp()
    {
        if (uh_LevelManager.instance.currentLevel % 2 == 0)
        {
            isRateusPopop = true;
        }
        else
        {
            isShowRemoveAds = true;
        }
        isOver = true;
        PlayerPrefs.SetString("GameStatus", "GameUp");
        isGameStarted = false;
        LevelStatusText.gameObject.SetActive(false);
        LevelStatusMsg.gameObject.SetActive(false);
        Musics.Stop();
        Musics.volume = 1;
        Musics.PlayOneShot(LevelStatusAudios[0]);

        yield return new WaitForSeconds(1);
        LevelAudio.PlayOneShot(LevelSound);
        MissionStatusPopUp.SetActive(true);
        LeanTween.move(MissionStatusPopUp.GetComponent<RectTransform>(), Vector3.zero, 0.5f).setEase(LeanTweenType.easeInOutBack);
        yield return new WaitForSeconds(1);
        LevelAudio.PlayOneShot(LevelSound);
        LevelStatusText.transform.localScale = Vector3.one * 2;
        LevelStatusText.gameObject.SetActive(true);
        LevelStatusText.text = "Mission Complete";
        LeanTween.scale(LevelStatusText.gameObject, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutBack);
        LevelStatusMsg.gameObject.SetActive(true);
        string msg = string.Empty;
        // level comes from Constants.levelSelected, so only level 0 gets the longer first message.
        if (level == 0)
        {
            msg = msgMissionComplete;
        }
        else
        {
            msg = msgMissionComplete2;
        }

        foreach (char ch in msg.ToCharArray())
        {
            LevelStatusMsg.text = LevelStatusMsg.text + ch;
            if (!LevelStatusTypeWrite.isPlaying)
            {
                LevelStatusTypeWrite.PlayOneShot(typeWriteAudio);
            }
            yield return new WaitForSeconds(0.02f);
        }

        yield return new WaitForSeconds(2);

        //===================> SAVE CURRENT DATE AND TIME HERE
        if(PlayerPrefs.GetString("GPSeries") == "Daily")
        {
            // The completion time is stored as a binary DateTime string along with a full day
            // (86400 s) still to wait.
            GameConstants.setDailyMission("Done");
            PlayerPrefs.SetString("DailyMissionTime",System.DateTime.Now.ToBinary().ToString());
            PlayerPrefs.SetFloat("DailyMissionRemainingTime", 86400f);

            // Progress keys are GPSeason + GPSeries + "_Level" and "_LevelComp". LevelComp
            // advances only when it is exactly one above the level just played, e.g. Level 3 with
            // LevelComp 4 becomes 5, while replaying Level 2 with LevelComp 4 changes nothing.
            // Daily levels cap at 5, after which LevelComp is reset to 2.
            if (PlayerPrefs.GetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_Level") < 5)
            {
                if (PlayerPrefs.GetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_LevelComp") - PlayerPrefs.GetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_Level") == 1)
                {
                    PlayerPrefs.SetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_LevelComp", PlayerPrefs.GetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_LevelComp") + 1);
                }

            }
            else
            {
                PlayerPrefs.SetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_LevelComp", 2);
            }

        } else if (PlayerPrefs.GetString("GPSeries") == "Support")
        {

            GameConstants.setGameContracts();
            // Same rule as the daily series, but the cap is 10 before LevelComp is reset to 2.
            if (PlayerPrefs.GetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_Level") < 10)
            {
                if (PlayerPrefs.GetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_LevelComp") - PlayerPrefs.GetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_Level") == 1)
                {
                    PlayerPrefs.SetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_LevelComp", PlayerPrefs.GetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_LevelComp") + 1);
                }

            }
            else
            {
                PlayerPrefs.SetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_LevelComp", 2);
            }

        } else if(PlayerPrefs.GetString("GPSeries") == "Primary" || PlayerPrefs.GetString("GPSeries") == "Secondary" || PlayerPrefs.GetString("GPSeries") == "Third")
        {
           
            // The main series caps at 20; at or past the cap there is no reset, so progress stays
            // where it is.
            if (PlayerPrefs.GetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_Level") < 20)
            {
                if (PlayerPrefs.GetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_LevelComp") - PlayerPrefs.GetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_Level") == 1)
                {
                    PlayerPrefs.SetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_LevelComp", PlayerPrefs.GetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_LevelComp") + 1);
                }

            }

        }
       
        yield return new WaitForSeconds(2);
        showLoadingBar("gameup");
    }

    /// <summary>
    /// "paused" expects action to be already set to "replay" or "main", as pauseButtonsAction does,
    /// and hands the scene change to the IM_Loading prefab. Any status other than the three handled
    /// does nothing.
    /// </summary>
    public void showLoadingBar(string gameStatus)
    {
        if (gameStatus.Equals("paused"))
        {
            GameObject loading = Instantiate(LoadingObj);
            loading.name = "Loading...";
            if (action.Equals("replay"))
            {
                // Every exit path adds this scene's play time to the accumulated Timer value.
                PlayerPrefs.SetFloat("Timer", PlayerPrefs.GetFloat("Timer") + Time.timeSinceLevelLoad);
                loading.GetComponent<IM_Loading>().levelName(Application.loadedLevelName);
            }
            else if (action.Equals("main"))
            {
                PlayerPrefs.SetFloat("Timer", PlayerPrefs.GetFloat("Timer") + Time.timeSinceLevelLoad);
                loading.GetComponent<IM_Loading>().levelName("Main");
                // Leaving to Main clears GameStatus so the menu does not treat this exit as a win
                // or loss.
                PlayerPrefs.SetString("GameStatus", "NONE");
            }

            loading.transform.SetParent(CanvasObj.transform, false);

        }
        else if (gameStatus.Equals("gameover") || gameStatus.Equals("gameup"))
        {

            action = gameStatus;
            PlayerPrefs.SetFloat("Timer", PlayerPrefs.GetFloat("Timer") + Time.timeSinceLevelLoad);
            SceneManager.LoadScene("Main");
        }
    }

    public void pauseButtonsAction(string type)
    {
        // The click plays only when the Sounds preference is exactly "True"; only "replay" and
        // "main" are acted on.
        if (PlayerPrefs.GetString("Sounds").Equals("True"))
        {
            GetComponent<AudioSource>().PlayOneShot(click);
        }
        if (type.Equals("replay"))
        {

            action = type;
            showLoadingBar("paused");
        }
        else if (type.Equals("main"))
        {

            action = type;
            showLoadingBar("paused");
        }
    }

    public void setPauseStatus(bool status)
    {
        this.isPause = status;
    }

    public bool getPauseStatus()
    {
        return isPause;
    }

    public void Hud(string name)
    {
        if (name.Equals("pause"))
        {
            if (PlayerPrefs.GetString("Sounds").Equals("True"))
            {
                GetComponent<AudioSource>().PlayOneShot(click);
            }

            isPause = true;

            // The menu is parented to CanvasObj, and timeScale 0 freezes physics and scaled timers
            // while it is open.
            GameObject pause = Instantiate(pauseMenu);
            Time.timeScale = 0;
            pause.transform.SetParent(CanvasObj.transform, false);
            pause.name = "PauseMenu";
        }
    }


    /// <summary>
    /// Lets the health popup appear at most once for each controller instance, that is once per
    /// scene load.
    /// </summary>
    bool isShow = true;

    public void ShowHealthPopup()
    {
        if (!isShow)
        {
            return;
        }

        // The game is frozen while the popup is up; HideHealthPopup sets timeScale back to 1.
        Time.timeScale = 0;
        healthPopup.SetActive(true);
        isShow = false;
    }

    public GameObject noCashEffect;

    public void HideHealthPopup()
    {
        Time.timeScale = 1;
        healthPopup.SetActive(false);
    }

    public void watchVideoOnClick()
    {
        if (AdsManager.Instance)
        {
            if (AdsManager.Instance.HasRewardedVideo())
            {
                AdsManager.Instance.OnRewardedVideoCallBack += AdsManager_Instance_OnRewardedVideoCallBack;
                // The reward of 200 is passed to the ad manager; the callback below applies the
                // health itself.
                AdsManager.Instance.ShowRewardedVideo(RewardType.Health, 200);
            }
            else
            {
                noCashEffect.SetActive(true);
                // Invoke runs on scaled time.
                Invoke("DisableEffect", 2f);
            }
        }
    }

    private void AdsManager_Instance_OnRewardedVideoCallBack(RewardVideoResults _result, RewardType _rewardType, int _valueOfReward)
    {
        // Only a finished Health video restores the player to 200 hit points and closes the popup;
        // any other result leaves the popup open.
        if (_rewardType == RewardType.Health)
            if (_result == RewardVideoResults.Finished)
            {
                FindObjectOfType<FPSPlayer>().hitPoints = 200;
                HideHealthPopup();
            }

    }

    private void DisableEffect()
    {
        noCashEffect.SetActive(false);
    }

    public Text armorValueText, armorRemainingText;
    public GameObject noAdPopup;
    public GameObject armorPopup;

    public void ArmorPopupYes()
    {
        if (AdsManager.Instance)
        {

            // With no video available this does nothing.
            if (AdsManager.Instance.HasRewardedVideo())
            {
                AdsManager.Instance.OnRewardedVideoCallBack += Instance_OnRewardedVideoCallBack;
                AdsManager.Instance.ShowRewardedVideo(RewardType.Armor, 1);
            }
        }
    }

    public void ArmorPopupNo()
    {
        Time.timeScale = 1;
        armorPopup.SetActive(false);
    }

    public void ApplyArmor()
    {
        // Armor charges are consumed one at a time, each giving a full 100% shield, shown as
        // "100%" through the F0 format. With no charges left the game freezes and offers an ad
        // instead.
        if(PlayerPrefs.GetInt("Armor") > 0)
        {
            PlayerPrefs.SetInt("Armor", PlayerPrefs.GetInt("Armor") - 1);
            armorValueText.text = PlayerPrefs.GetInt("Armor").ToString();
            Constants.isArmorActive = true;
            Constants.armorRemaining = 100;
            armorRemainingText.text = Constants.armorRemaining.ToString("F0") + "%";
        }
        else
        {
            Time.timeScale = 0;
            armorPopup.SetActive(true);
        }
    }

    public void GetArmorViaAd()
    {
        if (AdsManager.Instance)
        {

            if (AdsManager.Instance.HasRewardedVideo())
            {
                AdsManager.Instance.OnRewardedVideoCallBack += Instance_OnRewardedVideoCallBack;
                AdsManager.Instance.ShowRewardedVideo(RewardType.Armor, 1);
            }
            else
            {
                noAdPopup.SetActive(true);
            }
        }
        else {
            noAdPopup.SetActive(true);
        }
    }

    private void Instance_OnRewardedVideoCallBack(RewardVideoResults _result, RewardType _rewardType, int _valueOfReward)
    {
        // A finished Armor video only adds a charge and closes the popup (which unfreezes time);
        // the player still has to apply it. The handler removes itself after any result, so each
        // ad show delivers to it at most once.
        if (_result == RewardVideoResults.Finished && _rewardType == RewardType.Armor) {
            PlayerPrefs.SetInt("Armor", PlayerPrefs.GetInt("Armor") + 1);
            armorValueText.text = PlayerPrefs.GetInt("Armor").ToString();
            ArmorPopupNo();
        }
        AdsManager.Instance.OnRewardedVideoCallBack -= Instance_OnRewardedVideoCallBack;
    }

    public void NoAdPopupContinue()
    {
        noAdPopup.SetActive(false);
    }

}
