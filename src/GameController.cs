/*
 * Runs the menu scene: it fills in default player values in PlayerPrefs, reads the level table XML
 * to get the XP target for the current level, and draws level, XP, gold, cash and score in the
 * header. PlayerPrefs is the shared store, and setHeaderUI adds to a key and then redraws its text
 * from the stored value. Menus and task panels are switched through their CanvasGroups. Update
 * fades the opened and the previously visible menu toward their target alpha, and counts cash
 * upward after UpdateCash. Start loads the defaults and the level table before its first XP
 * redraw, so the target exists when it is drawn.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Security.Cryptography;
using System.Xml;
using System.IO;


public class GameController : MonoBehaviour {

	public Text callback;
	/// <summary>
	/// Prefab used as the "Exit" dialog by both the Escape key in Update and Back on the main menu.
	/// </summary>
	public GameObject popup;
	public GameObject FreeCash;
    public GameObject UnlockBtn;

	[Space(10)]
	[Header ("	UI Level & XP ")]
	public Text lvlTxt;
	/// <summary>
	/// Mirrors of the stored values, refreshed on each setHeaderUI call; nextTargetXp is the copy
	/// of xpNeeded taken at the last XP redraw.
	/// </summary>
	public int currentLvl;
	public Text xpText;
	public int currentXp;
	public int nextTargetXp;
	public Image xpBar;

	[Space(10)]
	[Header ("	UI Energy ")]
	public int currentEnergy;
	public int TotalEnergy;
	public Image energyBar;

	[Space(10)]
	[Header ("	UI Assets ")]
	public Text goldTxt;
	public Text cashTxt;
	public Text scoreTxt;

	[Space(10)]
	[Header ("	UI Menues ")]
	public GameObject GameUp; 

	[Space(10)]
	[Header ("	UI Menues ")]
    public GameObject UnlockMission;

	public GameObject GameOver;
	/// <summary>
	/// Each entry needs a CanvasGroup, because OpenTask and OpenMenu read it without a check;
	/// entries are matched by GameObject name.
	/// </summary>
	public GameObject[] Tasks;
	public GameObject[] Menues;

	public string CurrentMenuName=string.Empty;
	/// <summary>
	/// Set by readingXmlData from xp_need of the current level; keeps its earlier value if the
	/// table has no entry for that level.
	/// </summary>
	public int xpNeeded;
    public Text UserName;

    public int levelNo;
	private float timerCash;
	private float timerGold;

	public GameObject TutorialGuidePopUp;
	/// <summary>
	/// Parses persistentDataPath + file + ".xml" as a level table when that file exists; otherwise
	/// nothing changes.
	/// </summary>
	void checkFileExists (string file){
		if(System.IO.File.Exists (getPath (file) + ".xml")) {
			readingXmlData (System.IO.File.ReadAllText (getPath (file) + ".xml"));
		}
	}
	/// <summary>
	/// Joins with no separator added, so name must bring its own leading slash.
	/// </summary>
	string getPath (string name) {
		return Application.persistentDataPath + name;
	}

	private void readingXmlData (string file) {
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(file);
		// Level entries are read from the last child of the document's last child.
		XmlNode rootNode = doc.LastChild.LastChild;
		

		for (int i = 0; i < rootNode.ChildNodes.Count; i++) {
			XmlNode levelNode = rootNode.ChildNodes.Item(i);
			// Only the entry for the stored level counts, e.g. curr_lvl 3 matches an element named
			// "xp_3". int.Parse below throws on non-numeric text.
			if(levelNode.Name.Equals("xp_" + PlayerPrefs.GetInt("curr_lvl").ToString())) {
				for (int j = 0; j < levelNode.ChildNodes.Count; j++	){
					XmlNode node = levelNode.ChildNodes.Item(j);
					if(node.Name == "xp_need"){	
						xpNeeded = int.Parse(node.InnerText) ;
					}
					else if (node.Name == "player_level"){
						levelNo = int.Parse(node.InnerText);

					}
				}
			}
		}
	}

	/// <summary>
	/// Trims "/Data" (5 characters) and then the app bundle folder from dataPath, e.g.
	/// ".../App/game.app/Data" becomes ".../App", then appends "/Documents".
	/// </summary>
	string GetiPhoneDocumentsPath ()
	{
		// Your game has read+write access to /var/mobile/Applications/XXXXXXXXXXXXXXXXXX/Documents
		// Application.dataPath returns
		// /var/mobile/Applications/XXXXXXXXXXXXXXXXXX/myappname.app/Data



		string path = Application.dataPath.Substring(0, Application.dataPath.Length - 5);

		path = path.Substring(0, path.LastIndexOf('/'));

		return path + "/Documents";
	}

	public void freeCashButton(){
		GameObject go = Instantiate(FreeCash);
		// Passing false keeps the prefab's local layout instead of its world position.
		go.GetComponent<RectTransform>().SetParent(gameObject.transform,false);
		go.name = "FreeCash";
	}
	/// <summary>
	/// Writes a key only when it is missing, so saved progress is never overwritten: 100 gold, 1000
	/// cash, 10 of 10 energy, 0 XP, level 1.
	/// </summary>
	void setDefaultGamePrefs () {
		if (!PlayerPrefs.HasKey ("hunt")){
			PlayerPrefs.SetInt ("hunt", 0);
		}
		if (!PlayerPrefs.HasKey ("total_gold")){
			PlayerPrefs.SetInt ("total_gold", 100);
		}
		if (!PlayerPrefs.HasKey ("total_cash")){
			PlayerPrefs.SetInt ("total_cash", 1000);
		}
		if (!PlayerPrefs.HasKey ("total_energy")){
			PlayerPrefs.SetInt ("total_energy", 10);
		}
		if (!PlayerPrefs.HasKey ("curr_energy")){
			PlayerPrefs.SetInt ("curr_energy", 10);
		}
		if (!PlayerPrefs.HasKey ("curr_xp")){
			PlayerPrefs.SetInt ("curr_xp", 0);
		}
		if (!PlayerPrefs.HasKey ("curr_lvl")){
			PlayerPrefs.SetInt ("curr_lvl", 1);
		}
	}
	/// <summary>
	/// value is added to the key chosen by type, and the text is redrawn from storage, so a value
	/// of 0 just refreshes the display. An unknown type does nothing.
	/// </summary>
	void setHeaderUI (string type, int value) {
		if (type == "lvl") {
			PlayerPrefs.SetInt ("curr_lvl", PlayerPrefs.GetInt ("curr_lvl") + value);
			currentLvl = PlayerPrefs.GetInt ("curr_lvl");
			lvlTxt.text = currentLvl.ToString ();

		}
		if (type == "xp") {
			PlayerPrefs.SetInt ("curr_xp", PlayerPrefs.GetInt ("curr_xp") + value);
			currentXp = PlayerPrefs.GetInt ("curr_xp");
			nextTargetXp = xpNeeded;
			xpText.text = currentXp.ToString () + "/" + nextTargetXp.ToString ();
			// Multiplying by 1f forces float division, e.g. 40 of 100 gives a fill of 0.4.
			xpBar.fillAmount = currentXp * 1f / nextTargetXp;

			// Carries the surplus into the next level. For example, 130 XP against a target of 100
			// stores 30, adds one level, then reloads the level table for the new target. A level
			// missing from the table leaves a zero target, which does not level up.
			if (nextTargetXp > 0 && currentXp >= nextTargetXp) {
				var remXp = currentXp - nextTargetXp;
				PlayerPrefs.SetInt ("curr_xp", remXp);
				currentXp = PlayerPrefs.GetInt ("curr_xp");

				setHeaderUI ("lvl", 1);
				TextAsset levelTable = Resources.Load ("CustomData/PlayerLevels") as TextAsset;
				readingXmlData (levelTable.text);
				// Redraws XP against the new target, carrying on while the surplus still fills it.
				setHeaderUI ("xp", 0);
			}
		}
		if (type == "gold") {
			PlayerPrefs.SetInt ("total_gold", PlayerPrefs.GetInt ("total_gold") + value);
			goldTxt.text = PlayerPrefs.GetInt ("total_gold").ToString();
		}
		if (type == "cash") {
			PlayerPrefs.SetInt ("total_cash", PlayerPrefs.GetInt ("total_cash") + value);
			cashTxt.text = PlayerPrefs.GetInt ("total_cash").ToString();
		}
		if (type == "score") {
			PlayerPrefs.SetInt ("player_score", PlayerPrefs.GetInt ("player_score") + value);
			scoreTxt.text = PlayerPrefs.GetInt ("player_score").ToString();
		}
	}
	void Start () {
        print(PlayerPrefs.GetInt(PlayerPrefs.GetString("GPSeason") + PlayerPrefs.GetString("GPSeries") + "_LevelComp") + "koi msg likh do");

		// Defaults come first so that every later read finds its key.
		setDefaultGamePrefs ();

		TextAsset levelTable = Resources.Load ("CustomData/PlayerLevels") as TextAsset;
		readingXmlData (levelTable.text);

		// No task has an empty name, so this hides every task panel.
		OpenTask (string.Empty);
		OpenMenu("MainMenu");
		// Adding 0 draws the stored totals; the XP redraw can already level up if stored XP meets
		// the target.
		setHeaderUI ("cash", 0);
		setHeaderUI ("gold", 0);
		setHeaderUI ("xp", 0);
		setHeaderUI ("lvl", 0);
		setHeaderUI ("score", 0);


		// GameStatus decides whether a result screen is shown over the menus, and
		// SetInitialReference picks the menu behind it.
		if(PlayerPrefs.GetString("GameStatus").Equals("GameUp")) {
			SetInitialReference();
			GameObject go = Instantiate( GameUp);
			go.name = "GameUp Menu";
			go.transform.SetParent(gameObject.transform,false);
		}
		else if(PlayerPrefs.GetString("GameStatus").Equals("GameOver")) {
			SetInitialReference();
			GameObject go = Instantiate( GameOver);
			go.name = "GameUp Menu";
			go.transform.SetParent(gameObject.transform,false);
		}
        else if (!PlayerPrefs.HasKey("Level_Completed") || PlayerPrefs.GetString("Level_Completed").Equals("NotSet"))
        {
            PlayerPrefs.SetString("Level_Completed", "NotSet");
            PlayerPrefs.SetString("Level2_Complete","false");
            OpenMenu("MainMenu");
        }
        else if(!PlayerPrefs.GetString("Level2_Completed").Equals("true"))
        {
            OpenMenu("StorePage");
            if (!PlayerPrefs.HasKey("Tutorial_Guide_PopUp"))
            {
                TutorialGuidePopUp.SetActive(true);
            }
                
        }
        else
        {
            OpenMenu("MainMenu");
        }     
		

		// With vSync off, frame pacing follows Application.targetFrameRate.
		QualitySettings.vSyncCount = 0;		

		// These static flags are cleared once their popup is shown; if AdsManager is absent they
		// stay set for a later Start.
		if(GamePlayController.isRateusPopop && AdsManager.Instance)
		{
            AdsManager.Instance.ShowRateUsPopUp();
            GamePlayController.isRateusPopop = false;
		}
		if(GamePlayController.isShowRemoveAds && AdsManager.Instance)
		{
			AdsManager.Instance.ShowRemoveAdsPopUp();
			GamePlayController.isShowRemoveAds = false;
		}
	}
    public void DisableTutorialPopUp()
    {
        // Only the key's presence is checked, so any value hides the popup for good.
        PlayerPrefs.SetString("Tutorial_Guide_PopUp","Set");
        TutorialGuidePopUp.SetActive(false);
    }
	public void InAppClicked()
	{
		if(AdsManager.Instance)
		{
            // Subscribes before buying so the result reaches Instance_OnItemPurchased, which
            // unsubscribes itself after any result.
            AdsManager.Instance.OnItemPurchased+=Instance_OnItemPurchased;
			AdsManager.Instance.PurchaseProduct("unlock_all");
		}
	}


	/// <summary>
	/// A successful "unlock_all" result unlocks three weapons, adds grenades, removes ads, writes
	/// the fixed progress values 21 and 11 for the current season, and refreshes the mission and
	/// store UI.
	/// </summary>
	void Instance_OnItemPurchased (bool _result, string _productID)
	{
		if(_productID == "unlock_all" && _result)
		{
            PlayerPrefs.SetString("m4","unlocked");
            PlayerPrefs.SetString("shotgun","unlocked");
            PlayerPrefs.SetString("ak47","unlocked");
         
			// The current count is read first so the grant adds to it, e.g. 5 grenades become 105.
			int grenadecount = GunStoreController.Instance.GetGrenadeCount();
			PlayerPrefs.SetInt("GrenadeCount",100+grenadecount);
            GunStoreController.Instance.ref_GunStoreUI.UpdateButtonsRefrences();
            PlayerPrefs.SetString("remove_ads", "Removed");
            PlayerPrefs.SetInt(PlayerPrefs.GetString("GPSeason")+"Primary_LevelComp",21);
            PlayerPrefs.SetInt(PlayerPrefs.GetString("GPSeason") + "Secondary_LevelComp", 11);
            FindObjectOfType<UIManager>().UnlockedAllMission();
            FindObjectOfType<GameController>().UnlockBtn.SetActive(false);
            FindObjectOfType<GunStoreUICnotroller>().UpdateAll_();
		}
		if(AdsManager.Instance)
		{
			AdsManager.Instance.OnItemPurchased-=Instance_OnItemPurchased;
		}
	}
    /// <summary>
    /// Same choice as Start's chain, except the last branch opens MissionSelection instead of
    /// MainMenu.
    /// </summary>
    void SetInitialReference()
    {
        if (!PlayerPrefs.HasKey("Level_Completed") || PlayerPrefs.GetString("Level_Completed").Equals("NotSet"))
        {
            PlayerPrefs.SetString("Level_Completed", "NotSet");
            PlayerPrefs.SetString("Level2_Complete", "false");
            OpenMenu("MainMenu");
        }
        else if (!PlayerPrefs.GetString("Level2_Completed").Equals("true"))
        {
            OpenMenu("StorePage");
            if (!PlayerPrefs.HasKey("Tutorial_Guide_PopUp"))
            {
                TutorialGuidePopUp.SetActive(true);
            }

        }
        else
        {
            OpenMenu("MissionSelection");
        }
    }
    void OnEnable ()
	{
		// Both effects start idle; UpdateCash and UpdateGold start them.
		CashEffect.Stop();
		GoldEffect.Stop();
	}
	void Update () {
		if (Input.GetKeyUp (KeyCode.Escape)){
			// The check keeps more than one dialog from stacking and skips the dialog during
			// loading.
			if(!FindObjectOfType<IM_GenericPopUp>() && !FindObjectOfType<IM_Loading>()) {
				GameObject go = Instantiate( popup);
				go.name = "Exit";
				go.GetComponent<IM_GenericPopUp>().setPopUp("Exit", "Do you want to exit?", "Yes", "quit");
				go.GetComponent<RectTransform>().SetParent(gameObject.transform,false);
			}
		}
		if (isCounter){
			timerCash += Time.deltaTime;
			timerGold += Time.deltaTime;

			if (isCashUpdated){
				// The 0.0001 s threshold is below any frame time, so cash rises by 10 each frame.
				// For example, a gain of 95 on 1000 shows 1010 up to 1100, then stores 1095.
				if (timerCash >= 0.0001f){
					timerCash = 0;
					cashCurrent += 10;
					cashTxt.color = Color.cyan;
					cashTxt.text =  cashCurrent.ToString();
				}
				// The total is stored once, at the end, with the whole pending gain, and the count
				// state is reset.
				if (cashCurrent >= cashTarget){
					isCashUpdated = false;
					setHeaderUI ("cash", cashValue);
					cashTxt.color = Color.white;
					cashTarget = 0;
					cashValue = 0;
					CashEffect.Stop();
				}
			}
		}
		if (currentAlphaObj && currentAlphaObj.alpha != nextTargetAlpha){
			// Moves 10 alpha units per second, so a full fade takes 0.1 s.
			currentAlphaObj.alpha = Mathf.MoveTowards (currentAlphaObj.alpha, nextTargetAlpha, Time.deltaTime * 10);
		}
		if (preAlphaObj && preAlphaObj.alpha != preTargetAlpha){
			preAlphaObj.alpha = Mathf.MoveTowards (preAlphaObj.alpha, preTargetAlpha, Time.deltaTime * 10);
		}
	}

	/// <summary>
	/// Fade state read by Update: the menu being shown and the one being hidden, with their target
	/// alphas.
	/// </summary>
	private CanvasGroup currentAlphaObj;
	private CanvasGroup preAlphaObj;
	private float nextTargetAlpha;
	private float preTargetAlpha;

	/// <summary>
	/// Shows the named task at once, with no fade, and hides and disables input on all others.
	/// </summary>
	public void OpenTask(string name){

		foreach (var t in Tasks) {
			
			if (t.name == name){
				CanvasGroup group = t.GetComponent<CanvasGroup>();
				group.alpha = 1;
				group.interactable = true;
				group.blocksRaycasts = true;					
			}
			else{
				CanvasGroup group = t.GetComponent<CanvasGroup>();
				group.alpha = 0;
				group.interactable = false;
				group.blocksRaycasts = false;
			}
		}

	}
  

	public void OpenMenu (string name){
		foreach (var t in Menues) {
			if (t.name == name){
				CanvasGroup group = t.GetComponent<CanvasGroup>();
                // The header title follows the opened menu; other menu names keep the previous
                // title.
                if (t.name == "StorePage")
                {
                    UserName.text = "Weapon Loadout";
                }
                else if (t.name == "SkinPage")
                {
                    UserName.text = "Skin Store";
                }
                else if (t.name == "MainMenu")
                {
                    UserName.text = "Super Army Frontline Mission";
                }
                else if (t.name == "MissionSelection")
                {
                    UserName.text = "Mission Selection";
                }
                currentAlphaObj = group;
				nextTargetAlpha = 1;
				group.interactable = true;
				group.blocksRaycasts = true;
			}else if (t.GetComponent<CanvasGroup>().alpha == 1){
				CanvasGroup group = t.GetComponent<CanvasGroup>();
				preAlphaObj = group;
				preTargetAlpha = 0;
				group.interactable = false;
				group.blocksRaycasts = false;				
			}
		}
	}

	/// <summary>
	/// Acts on the first fully visible menu: StorePage goes to MissionSelection, SkinPage to
	/// StorePage, the other listed pages to MainMenu, and MainMenu opens the exit dialog. If no
	/// menu is at full alpha, nothing happens.
	/// </summary>
	public void Back (){
		foreach (var t in Menues) {
			if (t.GetComponent<CanvasGroup>().alpha == 1){
				if (t.name == "MainMenu"){
					if (!GameObject.Find ("Exit") && !FindObjectOfType<IM_Loading>()){
						GameObject go = Instantiate( popup);
						go.name = "Exit";
						go.GetComponent<RectTransform>().SetParent(gameObject.transform,false);
						go.GetComponent<DialogBox>().SetPopUpDetails("Exit","Quit","Yes","no","Do you want to exit?" , null , "");
					}
					break;
				}
                else if(t.name=="MissionSelection")
                {
                    OpenMenu("MainMenu");
                    break;
                }
				else if (t.name == "Tasks"){
					OpenMenu ("MainMenu");
					break;
				}
				else if (t.name == "StorePage"){
					OpenMenu ("MissionSelection");
					break;
				}
                else if (t.name == "SkinPage")
                {
                    OpenMenu("StorePage");
                    break;
                }
                else if (t.name == "MoreGames"){
					OpenMenu ("MainMenu");
					break;
				}
				else if (t.name == "Settings"){
					OpenMenu ("MainMenu");
					break;
				}
			}
		}
	}
	

	/// <summary>
	/// Example: stored 1000, 50 still counting, inc 20 gives a target of 1070 and a pending value
	/// of 70.
	/// </summary>
	public void UpdateCash (int inc){
		isCounter = true;
		cashCurrent = PlayerPrefs.GetInt ("total_cash");
		// A gain still counting is not stored yet, so it is kept in the new target.
		cashTarget = PlayerPrefs.GetInt ("total_cash") + cashValue + inc;
		isCashUpdated = true;
		cashValue += inc;
		CashEffect.Play();
	}
	/// <summary>
	/// Records the gold count state and plays its effect; total_gold itself is not changed here.
	/// </summary>
	public void UpdateGold (int inc){
		isCounter = true;
		goldCurrent = PlayerPrefs.GetInt ("total_gold");
		goldTarget = PlayerPrefs.GetInt ("total_gold") + inc;
		goldValue = inc;
		isGoldUpdated = true;
		GoldEffect.Play();
	}
	public void UpdateEnergy (int inc){
	}
	public void UpdateXP (int inc){
		setHeaderUI ("xp", inc);
	}
	/// <summary>
	/// Adds levels directly and shows the "Level N Up" text.
	/// </summary>
	public void UpdateLevel (int inc) {
		callback.text = "Level " + inc + " Up";
		setHeaderUI ("lvl", inc);
	}
	public void UpdateScore (int inc){
		setHeaderUI ("score", inc);
	}
	/// <summary>
	/// Example: with 1000 cash, a cost of 250 leaves 750 and returns true; a cost of 1200 returns
	/// false and changes nothing.
	/// </summary>
	public bool buyFromCash (int cost){
		if (cost <= PlayerPrefs.GetInt ("total_cash")) {
			PlayerPrefs.SetInt ("total_cash", PlayerPrefs.GetInt ("total_cash") - cost);
			setHeaderUI ("cash", 0);
			return true;
		} 
		else {
			return false;
		}
	}
	public bool buyFromGold (int cost){
		if (cost <= PlayerPrefs.GetInt ("total_gold")) {
			PlayerPrefs.SetInt ("total_gold", PlayerPrefs.GetInt ("total_gold") - cost);
			setHeaderUI ("gold",0);
			return true;
		} 
		else {
			return false;
		}
	}

	#region Count of Score, Gold, Cash

	public ParticleSystem CashEffect;
	public ParticleSystem GoldEffect;

	/// <summary>
	/// cashCurrent is the shown number, cashTarget is where counting stops, and cashValue is the
	/// gain not yet stored.
	/// </summary>
	private int cashTarget;
	private int cashCurrent;
	private int cashValue;

	private int goldTarget;
	private int goldCurrent;
	private int goldValue;

	private int xpTarget;
	private int xpCurrent;
	private int xpValue;

	private int lvlTarget;
	private int lvlCurrent;
	private int lvlValue;

	/// <summary>
	/// Set by UpdateCash and UpdateGold; while it is set, Update advances the timers.
	/// </summary>
	private bool isCounter;
	private bool isCashUpdated;
	private bool isGoldUpdated;
	private bool isXpUpdated;
	private bool isLevelUpdated;

	#endregion
}
