/*
 * Drives the gun store screen. It shows cash, each gun's remaining play time and the grenade
 * count. It sells play time for saved cash, unlocks guns through in-app purchases, and grants
 * grenades or cash through rewarded videos. All of this state lives in PlayerPrefs ("total_cash",
 * "<GunName>_Time", "GrenadeCount" and one unlock key per gun), so the UI reads the values back
 * after every change. Awake seeds any missing unlock keys before painting the buttons, then
 * registers the component with GunStoreController, which supplies gun stats and times. Ad and
 * purchase handlers subscribe just before each request and unsubscribe inside the handler, and the
 * result popups share DisableAll so that one panel shows at a time.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class GunStoreUICnotroller : MonoBehaviour
{
	public Text ShotGunText;
	public Text MP5Text;
	public Text M4Text;
	public Text AK47Text;
	public Text GrenadeText;
	public Text ItemName;

	public GameObject NextButton;
	public GameObject SkinPanel;
	public GameObject NotEnoughMoney;
	public GameObject PurchaseTimeUp;
	public GameObject EarnedCash;
	public GameObject VideoNotAvaible;

	 GameController ref_GameController;
	private ButtonClickActions ref_ButtonClickActions;
	string SelectedItemName = string.Empty;

	/// <summary>
	/// Index 0 is the locked button sprite and index 1 the unlocked one, as UpdateButtonsRefrences
	/// uses them.
	/// </summary>
	public Sprite[] buttonImages;
	/// <summary>
	/// Each button's GameObject name doubles as its PlayerPrefs unlock key, so the names must match
	/// keys such as "mp5".
	/// </summary>
	public Image[] ButtonsRef;
	public Text[] Prices;

	int[] PriceVales = new int[] { 1,3,5,7};
	string[] SKU = new string[] {
		"shotgun", "mp5", "m4", "ak47"
	};


	// Use this for initialization
	void Awake ()
	{
		// This runs before ref_GameController is assigned, so UpdateCashText does its own lookup
		// here.
		UpdateCashText ();
		ref_GameController = FindObjectOfType<GameController> ();
		ref_ButtonClickActions = FindObjectOfType<ButtonClickActions> ();
		// Seeding the defaults first gives every unlock key a value before the buttons are
		// painted.
		SetInitialReferences ();
		UpdateButtonsRefrences ();
		GunStoreController.Instance.ref_GunStoreUI = this;
	}

	public void InAppClick(string sku)
	{
		// Nothing is requested when the key holds "unlock_all", and only ak47, m4 and shotgun
		// start a purchase.
		if (!PlayerPrefs.GetString (sku).Equals ("unlock_all")) {
			if (AdsManager.Instance) {
				// The handler removes itself when the store reports back, so each subscription
				// serves one purchase result.
				AdsManager.Instance.OnItemPurchased += Instance_OnItemPurchased;
				if (sku == "ak47") {
					AdsManager.Instance.PurchaseProduct ("ak47");
				} else if (sku == "m4") {
					AdsManager.Instance.PurchaseProduct ("m4");
				}else if (sku == "shotgun") {
					AdsManager.Instance.PurchaseProduct ("shotgun");
				}
			}
		}
	}

	/// <summary>
	/// On a successful result for one of the three products, this marks that gun "unlocked". Failed
	/// or other results change no key, but they still refresh the buttons and unsubscribe.
	/// </summary>
	void Instance_OnItemPurchased (bool _result, string _productID)
	{
        if (_productID == "ak47" && _result)
        {
            PlayerPrefs.SetString("ak47", "unlocked");
        }
        else if (_productID == "m4" && _result)
        {
            PlayerPrefs.SetString("m4", "unlocked");
        }
		else if (_productID == "shotgun" && _result)
		{
			PlayerPrefs.SetString("shotgun", "unlocked");
		}
		UpdateButtonsRefrences ();

		if (AdsManager.Instance) {
			AdsManager.Instance.OnItemPurchased -= Instance_OnItemPurchased;
		}
	}

	public void UpdateButtonsRefrences()
	{
		// Only the exact value "unlocked" counts as unlocked, so "NON" or a missing key shows the
		// locked sprite. The child label text is changed only on the unlocked path.
		foreach (var item in ButtonsRef) {
			if (PlayerPrefs.GetString (item.gameObject.name).Equals("unlocked")) {
				item.sprite = buttonImages [1];
				item.gameObject.GetComponentInChildren<Text> ().text = "unlocked";
			} else {
				item.sprite = buttonImages [0];
			}
		}
	}

	void SetInitialReferences()
	{

        // mp5 starts unlocked and the other guns start as "NON". Keys that already exist are left
        // alone, so earlier unlocks survive.
        if(!PlayerPrefs.HasKey("mp5"))
        {
            PlayerPrefs.SetString("mp5", "unlocked");
        }
		if (!PlayerPrefs.HasKey ("m4")) {
			PlayerPrefs.SetString ("m4", "NON");
		}
		if (!PlayerPrefs.HasKey ("shotgun")) {
			PlayerPrefs.SetString ("shotgun", "NON");
		}
        if (!PlayerPrefs.HasKey("ak47"))
        {
            PlayerPrefs.SetString("ak47", "NON");
        }
    }

	// Use this for initialization
	void Start ()
	{
		UpdateAllText ();	
	}

	/// <summary>
	/// Turns each gun's remaining seconds into an "mm:ss" string, padding a single digit with a
	/// leading zero. Minutes are not capped, so 600 seconds gives "10:00" and 3600 gives "60:00".
	/// </summary>
	public void UpdateAllText ()
	{
		foreach (var item in GunStoreController.Instance.AllGunsStat) {
			float RemainingTime = GunStoreController.Instance.GetGunTime (item.GunName);	
			// Worked example: 125.4 seconds gives min 2 and secs 5, which shows as "02:05".
			float min = Mathf.Floor (RemainingTime / 60);
			float secs = Mathf.Floor (RemainingTime % 60);
			string timer = string.Empty;
			if (Mathf.Round (min) >= 0 && Mathf.Round (min) < 10) {
				timer = "0" + Mathf.Round (min);
			} else {
				timer = "" + Mathf.Round (min);
			}
			if (Mathf.Round (secs) >= 0 && Mathf.Round (secs) < 10) {
				timer += ":0" + Mathf.Round (secs);
			} else {
				timer = timer + ":" + Mathf.Round (secs);
			}
			UpdateAllText (item.GunName, timer);
		}
		UpdateGrenadeText (GunStoreController.Instance.GetGrenadeCount ());
	}

	/// <summary>
	/// Stat names are matched case-sensitively ("Shotgun", "M4", "MP5", "AK47"), and any other name
	/// is ignored.
	/// </summary>
	public void UpdateAllText (string GunName, string time)
	{

		switch (GunName) {
		case "Shotgun":
			UpdateShoGunText (time);
			break;
		case "M4":
			UpdateM4Text (time);
			break;
		case "MP5":
			UpdateMP5Text (time);
			break;
		case "AK47":
			UpdateAK47Text (time);
			break;
		}
	}

	/// <summary>
	/// Also shows the grenade popup, which suits the grenade reward path; UpdateAll_ refreshes the
	/// same text without a popup.
	/// </summary>
	public void UpdateAll ()
	{
		UpdateCashText ();
		UpdateAllText ();
        GrenadePurchasePopUp();
	}

	public void UpdateAll_()
	{
		UpdateCashText ();
		UpdateAllText ();
	}

	/// <summary>
	/// Grenades come only from a rewarded video and return early, while guns are bought with saved
	/// cash.
	/// </summary>
	public void AddGunTime (string GunOrGrenade)
	{
		SelectedItemName = GunOrGrenade;
		if (ref_ButtonClickActions != null) {
			ref_ButtonClickActions.click ();
		}
        if (GunOrGrenade.Equals ("Grenade"))
        {
			if (AdsManager.Instance && AdsManager.Instance.HasRewardedVideo ()) {
				AdsManager.Instance.OnRewardedVideoCallBack += Instance_OnRewardedVideoCallBack;
				AdsManager.Instance.ShowRewardedVideo (RewardType.Grenades, 2);
			} else {
				OpenVideoNotAvaible ();
			}
            return;
        }
			
		
		foreach (var item in GunStoreController.Instance.AllGunsStat) {
            if (item.GunName.Equals(GunOrGrenade))
            {
                int buyingPrice = item.CashToBuyTime;
				// Worked example: with 100 cash and a CashToBuyTime of 30, cash drops to 70 and
				// TotalBuyTime is added to "<GunName>_Time", for example "M4_Time". A name with no
				// matching stat does nothing.
				if (buyingPrice <= PlayerPrefs.GetInt ("total_cash")) {
					PlayerPrefs.SetInt ("total_cash", PlayerPrefs.GetInt ("total_cash") - buyingPrice);
					float currenttime = PlayerPrefs.GetFloat (item.GunName + "_Time");

					PlayerPrefs.SetFloat (item.GunName + "_Time", currenttime + item.TotalBuyTime);

					UpdateAllText ();
					UpdateCashText ();
					OpenPurchaseTime ();
				} else {
					OpenNotEnoughMoney ();
				}
			}
		}
	}

	/// <summary>
	/// Adds 5 to the stored grenade count only when a grenade video has finished. The handler
	/// unsubscribes on any result, finished or not.
	/// </summary>
	void Instance_OnRewardedVideoCallBack (RewardVideoResults _result, RewardType _rewardType, int _valueOfReward)
	{
		if (_rewardType == RewardType.Grenades && _result == RewardVideoResults.Finished) {
			int grenadeCount = GunStoreController.Instance.GetGrenadeCount ();
			PlayerPrefs.SetInt ("GrenadeCount", 5 + grenadeCount);
			FindObjectOfType<GunStoreUICnotroller> ().UpdateAll ();
		}
		if (AdsManager.Instance) {
			AdsManager.Instance.OnRewardedVideoCallBack -= Instance_OnRewardedVideoCallBack;
		}
	}

    public void PlayButtonPressed()
    {

        ref_ButtonClickActions.PlaGame();
    }

    public void OpenSkinPanel()
    {
		if (ref_ButtonClickActions != null) {
			ref_ButtonClickActions.click ();
		}
		this.gameObject.SetActive (false);
        SkinPanel.SetActive(true);
    }

    public void DisableStore()
    {
		if (ref_ButtonClickActions != null) {
			ref_ButtonClickActions.click ();
		}
        this.gameObject.SetActive(false);
    }

	/// <summary>
	/// Looks up GameController again when the cached reference is null; if none exists, the cash
	/// label is left unchanged.
	/// </summary>
	public void UpdateCashText ()
	{
		if (ref_GameController == null) {
			ref_GameController = FindObjectOfType<GameController> ();
			if (ref_GameController != null) {
				ref_GameController.cashTxt.text = PlayerPrefs.GetInt ("total_cash") + "";
			}
		} else {
			ref_GameController.cashTxt.text = PlayerPrefs.GetInt ("total_cash") + "";
		}
	}

	public void UpdateShoGunText (string time)
	{
		ShotGunText.text = "REMAINING " + time;
	}

	public void UpdateMP5Text (string time)
	{
		MP5Text.text = "REMAINING " + time;
	}

	public void UpdateM4Text (string time)
	{
		M4Text.text = "REMAINING " + time;
	}

	public void UpdateAK47Text (string time)
	{
		AK47Text.text = "REMAINING " + time;
	}

	public void UpdateGrenadeText (int count)
	{
		GrenadeText.text = "Total grenade " + count;
	}

	public void DisableThis ()
	{
		if (ref_ButtonClickActions != null) {
			ref_ButtonClickActions.click ();
		}
		DisableAll ();
	}

	/// <summary>
	/// Hides every result panel so that each Open method below shows only its own.
	/// </summary>
	void DisableAll ()
	{
		VideoNotAvaible.SetActive (false);
		NotEnoughMoney.SetActive (false);
		PurchaseTimeUp.SetActive (false);
		EarnedCash.SetActive (false);
	}

	/// <summary>
	/// Requests a 500-cash video; without AdsManager or a ready video, the not-available panel
	/// shows instead.
	/// </summary>
	public void RewardVideoClicked ()
	{
		if (ref_ButtonClickActions != null) {
			ref_ButtonClickActions.click ();
		}
		if (AdsManager.Instance && AdsManager.Instance.HasRewardedVideo ()) {
			AdsManager.Instance.OnRewardedVideoCallBack += Instance_OnRewardedVideoCallBack1;
			AdsManager.Instance.ShowRewardedVideo (RewardType.Cash_GunStore, 500);
		} else {
			OpenVideoNotAvaible ();
		}
	}

	/// <summary>
	/// Only a finished Cash_GunStore video calls into GunStoreController, and the handler
	/// unsubscribes either way.
	/// </summary>
	void Instance_OnRewardedVideoCallBack1 (RewardVideoResults _result, RewardType _rewardType, int _valueOfReward)
	{
		if (_rewardType == RewardType.Cash_GunStore && _result == RewardVideoResults.Finished) {
			GunStoreController.Instance.OpenRewardVideoCallBack ();
		}
		if (AdsManager.Instance) {
			AdsManager.Instance.OnRewardedVideoCallBack -= Instance_OnRewardedVideoCallBack1;
		}
	}

	public void OpenVideoNotAvaible ()
	{
		DisableAll ();
		VideoNotAvaible.SetActive (true);
	}

	public void OpenNotEnoughMoney ()
	{
		DisableAll ();
		NotEnoughMoney.SetActive (true);
	}

	/// <summary>
	/// SelectedItemName was set by AddGunTime, so the message names the gun just bought.
	/// </summary>
	public void OpenPurchaseTime ()
	{
		DisableAll ();
		ItemName.text = "WEAPON PLAY TIME ADDED ON " + SelectedItemName;
		PurchaseTimeUp.SetActive (true);
	}

    /// <summary>
    /// Reuses the PurchaseTimeUp panel with a new ItemName text, as the other message popups below
    /// do.
    /// </summary>
    public void GrenadePurchasePopUp()
    {
        DisableAll();
        ItemName.text = "5 Grenade have been added into your inventory!";
        PurchaseTimeUp.SetActive(true);
    }

	public void OpenPurchasePopUp (string GuName, string msg)
	{
		DisableAll ();
		ItemName.text = msg + " Purchases on " + GuName;
		PurchaseTimeUp.SetActive (true);
	}

	/// <summary>
	/// Unlike the other popups, this shows the panel without calling DisableAll first.
	/// </summary>
	public void BuyWeapon ()
	{
		ItemName.text = "Inventory should not be Empty!";
		PurchaseTimeUp.SetActive (true);

	}

	public void SkinTexturePopUp (string GunName, string msg)
	{
		DisableAll ();
		ItemName.text = msg + GunName + " Successful";
		PurchaseTimeUp.SetActive (true);
	}

	/// <summary>
	/// Adds a fixed 500 to "total_cash", saves it and refreshes the label before showing the panel.
	/// </summary>
	public void OpenEarnedCash ()
	{
		DisableAll ();
		int newAmount = PlayerPrefs.GetInt ("total_cash");
		PlayerPrefs.SetInt ("total_cash", newAmount + 500);
		UpdateCashText ();
		EarnedCash.SetActive (true);

	}
	void SetServerValues()
	{
		print ("server values");
	}
        
}
