/*
 * Runs one level as a sequence of steps, each an enemy group with its own player destination.
 * Start picks the level (the test override or Constants.levelSelected), and SetInitialReference
 * hides all levels, counts steps and enemies, activates the first group and places the player.
 * Delayed Invoke calls chain WaitForWeaponToLoad into AlertEnemeies. Each EnemyDie updates the
 * counters: an emptied step shows the next-step cover or the guide, StartNextStep activates the
 * next group, and the last kill schedules GameCompleted after 3 s. CurrentStep indexes both
 * Enemies and PlayerPosition, so the two arrays are kept aligned.
 */
using UnityEngine;

public class uh_LevelManager : MonoBehaviour
{

	/// <summary>
	/// Only the first Awake claims this field; later managers keep running but do not replace it.
	/// </summary>
	public static uh_LevelManager instance;
	public bool testThisLevel;
	[Range (0, 15)]
	public int testLevelNumber;
	public Levels[] TotalLevel;
	public GameObject nxtCover;
	public GameObject Player;
	public InputControl ref_InputControl;
	Vector3 temp = new Vector3 (0, -0.5f, 0);
	public int CurrentStep;
	public int totalLevelStep;
	/// <summary>
	/// Counts down the enemies still alive in the active step.
	/// </summary>
	public int TotalEnemyForCurrentStep;
	public int totalEnemy;
	public int totalEnemyDie;
	int enemyLeft;
	public int currentLevel;

	public GameObject guidePopup;
	public GameObject healthKitGuide;
	public GameObject indicator;
	public GameObject obj;

	/// <summary>
	/// Set when StartNextStep turns auto fire on for level 0, so that EnableHUD calls AutoFire
	/// again once.
	/// </summary>
	bool autoFireBoss;

	void Awake ()
	{
		if (instance == null) {
			instance = this;
		}
		if (ref_InputControl == null) {
			ref_InputControl = FindObjectOfType<InputControl> ();
		}
	}

	// Use this for initialization
	void Start ()
	{
		if (testThisLevel) {
			currentLevel = testLevelNumber;
		} else {
			currentLevel = Constants.levelSelected;
		}
		print ("current level " + currentLevel);
		SetInitialReference ();
	}

	void SetInitialReference ()
	{
		GameManager.Instance.uiController.SetHUD (false);
		GameManager.Instance.UpdateWeaponIndex ();

		totalEnemyDie = 0;
		totalLevelStep = 0;
		totalEnemy = 0;
		CurrentStep = 0;

		foreach (var item in TotalLevel) {
			item.Level.CurrentLevel.SetActive (false);
		}
		// Each Enemies entry is one step, and its children are that step's enemies. For example,
		// groups with 3, 4 and 2 children give totalLevelStep 3 and totalEnemy 9.
		foreach (var item in TotalLevel[currentLevel].Level.Enemies) {
			item.SetActive (false);
			totalLevelStep++;
		}
		//Calculate Total Enemies
		for (int i = 0; i < TotalLevel[currentLevel].Level.Enemies.Length; i++) {
			totalEnemy += TotalLevel[currentLevel].Level.Enemies [i].transform.childCount;
		}
		print ("total Enemies" + totalEnemy);
		print ("total Steps" + totalLevelStep);

		TotalEnemyForCurrentStep = TotalLevel [currentLevel].Level.Enemies [CurrentStep].transform.childCount;
		TotalLevel [currentLevel].Level.CurrentLevel.SetActive (true);
		TotalLevel [currentLevel].Level.Enemies [CurrentStep].SetActive (true);
		Player.transform.position = TotalLevel [currentLevel].Level.PlayerStartingPoint.position;
		Player.transform.rotation = TotalLevel [currentLevel].Level.PlayerStartingPoint.rotation;
		Player.GetComponent<UnityEngine.AI.NavMeshAgent> ().enabled = true;

		enemyLeft = totalEnemy;
		GameManager.Instance.uiController.SetEnemiesLeft (enemyLeft);
		// Within levels 0–15 this holds for levels 4 and 14, since 9 is excluded. Both send the
		// player at once and wait 2 s instead of 3, and only level 4 shows the boss health bar.
		if (((currentLevel + 1) % 5 == 0) && currentLevel != 9) {
			ref_InputControl.SetPlayerDest (TotalLevel [currentLevel].Level.PlayerPosition [CurrentStep]);
			if (currentLevel != 14) {
				GameManager.Instance.uiController.bossHealthBar.SetActive (true);
				GameManager.Instance.uiController.SetBossHealthBar ();
			}
			Invoke ("WaitForWeaponToLoad", 2f);
		} else {
			Invoke ("WaitForWeaponToLoad", 3f);
		}
        if (AdsManager.Instance)
        {
            // The event name uses the 1-based level number padded to two digits: level index 2
            // sends "MissionStart_03" and index 11 sends "MissionStart_12".
            int levelNumber = currentLevel + 1;
            if(levelNumber<=9)
            {
                AdsManager.Instance.SetEvent("MissionStart_0"+ levelNumber);
            }
            else
            {
                AdsManager.Instance.SetEvent("MissionStart_" + levelNumber);
            }
            

        }
    }

	public void WaitForWeaponToLoad()
	{
		Constants.subtitlecheck = false;
		GameManager.Instance.uiController.ShowSubtitle (TotalLevel [currentLevel].dialog);
		ref_InputControl.SetPlayerDest (TotalLevel [currentLevel].Level.PlayerPosition [CurrentStep]);
		// Level 0 alerts its enemies only once "Croucing_Open" holds "Set"; every later level
		// alerts after 2 s.
		if (currentLevel > 0 || PlayerPrefs.GetString ("Croucing_Open").Equals ("Set")) {
			Invoke ("AlertEnemeies", 2f);
		}
	}

    public void AlertEnemeies()
    {
        // On levels that pass the boss test (4 and 14), nothing is alerted here. Every other level
        // alerts each child through the first of the four component types it carries.
        for (int i = 0; i < TotalEnemyForCurrentStep; i++)
        {
            if ((currentLevel + 1) % 5 != 0 || currentLevel == 9)
            {
                if (TotalLevel[currentLevel].Level.Enemies[CurrentStep].transform.GetChild(i).GetComponent<FSMBehavior>())
                {
                    TotalLevel[currentLevel].Level.Enemies[CurrentStep].transform.GetChild(i).GetComponent<FSMBehavior>().Alert();
                }
                else if (TotalLevel[currentLevel].Level.Enemies[CurrentStep].transform.GetChild(i).GetComponent<SniperEnemies>())
                {
                    TotalLevel[currentLevel].Level.Enemies[CurrentStep].transform.GetChild(i).GetComponent<SniperEnemies>().getAlert();
                }
                else if (TotalLevel[currentLevel].Level.Enemies[CurrentStep].transform.GetChild(i).GetComponent<BossAIController>())
                {
                    TotalLevel[currentLevel].Level.Enemies[CurrentStep].transform.GetChild(i).GetComponent<BossAIController>().Alert();
                }
                else if (TotalLevel[currentLevel].Level.Enemies[CurrentStep].transform.GetChild(i).GetComponent<InsectController>())
                {
                    TotalLevel[currentLevel].Level.Enemies[CurrentStep].transform.GetChild(i).GetComponent<InsectController>().Alert();
                }
                
            }
        }
		// The HUD returns here only on levels above 0, and only once "Croucing_Open" is "Set".
		if (PlayerPrefs.GetString ("Croucing_Open").Equals ("Set")  && currentLevel != 0) {
			GameManager.Instance.uiController.SetHUD (true);
		}
	}

    public void EnemyDie()
    {
		if (AchievementsManager.Instance) {
			AchievementsManager.Instance.UpdateAchievements (AchievementType.ZombieKill, 1);
		}

         print("EnemyDie");
        totalEnemyDie++;
        enemyLeft--;
		GameManager.Instance.uiController.SetEnemiesLeft (enemyLeft);
		GameManager.Instance.UpdatePressText (enemyLeft);
        // Completion compares level-wide kills against the level-wide total, so the last kill ends
        // the level whichever step it falls in.
        if (totalEnemyDie >= totalEnemy)
        {
			GameManager.Instance.UpdatePressText (0);
			if (GameManager.Instance.uiController.bossHealthBar.activeSelf) {
				GameManager.Instance.uiController.bossHealthBar.SetActive (false);
			}
			GameManager.Instance.PlayCompleteSound ();
            Invoke("GameCompleted", 3f);
        }
        else
        {
            TotalEnemyForCurrentStep--;
            print("enemies remaining " + TotalEnemyForCurrentStep);
            // The first step cleared on this device hides the HUD and shows the guide popup after
            // 1 s; its Continue brings back the HUD and the next-step cover. After that, the
            // next-step cover shows at once.
            if (TotalEnemyForCurrentStep <= 0 )
            {
                if (!PlayerPrefs.HasKey ("FirstTimeHere")) {
					GameManager.Instance.uiController.SetHUD (false);
					PlayerPrefs.SetString ("FirstTimeHere", "true");
                    Invoke("InitiatePopup", 1f);
                }
                else
                {
                    EnableHUD();
                    nxtCover.SetActive(true);
                }
                // Needs a PlayerPosition entry at CurrentStep + 1. When the next step shares the
                // same destination Transform, it starts at once.
                if(TotalLevel [currentLevel].Level.PlayerPosition [CurrentStep] == TotalLevel [currentLevel].Level.PlayerPosition [CurrentStep+1])
                {
                    StartNextStep ();
                }
            }
           
        }
    }
    void InitiatePopup()
    {
        guidePopup.SetActive(true);
    }
    void GameCompleted()
    {
        GameManager.Instance.GameCompleted();
    }

    public void StartNextStep()
    {
        // Past the last step, only the cover is hidden and the index advanced.
        nxtCover.SetActive(false);
        CurrentStep++;
        if (CurrentStep < totalLevelStep)
        {
            TotalEnemyForCurrentStep = TotalLevel[currentLevel].Level.Enemies[CurrentStep].transform.childCount;
            TotalLevel[currentLevel].Level.Enemies[CurrentStep].SetActive(true);
            ref_InputControl.SetPlayerDest(TotalLevel[currentLevel].Level.PlayerPosition[CurrentStep]);
            Invoke("AlertEnemeies", 1f);
        }
        // On level 0, the step change also runs a boss sequence: auto fire starts when auto aim is
        // on, the HUD hides, the boss bar and weak-point hint show, and the HUD returns after 5 s.
        if (currentLevel == 0)
        {
			if (ref_InputControl.isAutoAim) {
				autoFireBoss = true;
				ref_InputControl.AutoFire ();
			}
        	GameManager.Instance.uiController.SetHUD(false);
			if (currentLevel != 14) {
				GameManager.Instance.uiController.bossHealthBar.SetActive (true);
				GameManager.Instance.uiController.SetBossHealthBar ();
			}
			GameManager.Instance.uiController.ShowBossWeakpoint ();

            Invoke("EnableHUD", 5f);
        }
    }

    /// <summary>
    /// Clears autoFireBoss before the second AutoFire call, so this pairing happens only once per
    /// StartNextStep.
    /// </summary>
    void EnableHUD()
    {
		if (autoFireBoss) {
			autoFireBoss = false;
			ref_InputControl.AutoFire ();
		}
        GameManager.Instance.uiController.SetHUD(true);
    }

    /// <summary>
    /// Sets timeScale back to 1 whether or not it was changed. The next cover shows unless the
    /// next step already started.
    /// </summary>
    public void NextStepPopupContinue()
    {
		Time.timeScale = 1;
        guidePopup.SetActive(false);
        EnableHUD();
        nxtCover.SetActive(TotalEnemyForCurrentStep <= 0);
    }

	/// <summary>
	/// Resets timeScale to 1 and restores the HUD after the health kit guide.
	/// </summary>
	public void HealthPopupContinue()
	{
		Time.timeScale = 1;
		healthKitGuide.SetActive (false);
		GameManager.Instance.uiController.SetHUD (true);
	}

	/// <summary>
	/// One level's scene data; only Level and dialog are read in this class.
	/// </summary>
	[System.Serializable]
	public class Levels
	{
		public string LevelName;
		public GameObject healthParachute;
		public LevelSteps Level;
		public int coinReward;
		public string dialog;
	}
	/// <summary>
	/// Enemies[i] is the parent of step i's enemies, and PlayerPosition[i] is the player's
	/// destination for step i.
	/// </summary>
	[System.Serializable]
	public class LevelSteps
	{
		public GameObject CurrentLevel;
		public Transform PlayerStartingPoint;
		public GameObject[] Enemies;
		public Transform[] PlayerPosition;
	}
}
