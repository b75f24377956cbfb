/*
 * Drives a weapon shop screen: it shows one gun at a time with its preview, stat bars and skin
 * buttons, and lets the player buy guns, skins, stat upgrades and grenades with coins or rewarded
 * ads. All progress lives in PlayerPrefs under keys built from each gun's gunName, and SetSpecs
 * and the skin methods read those keys back whenever the view refreshes. GunPressed is the central
 * refresh: most actions change prefs and then call it with currentGun + 1, because it takes a
 * one-based index. Ad and store results arrive through AdsManager events that each handler
 * subscribes just before showing and removes inside its callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class InventoryHandler : MonoBehaviour {
	
	//Number of upgradeable variables for each gun
	//Upgradeable Variables
	//___________________________________
	//Damage
	//Range
	//Ammo

	[System.Serializable]			//This is for inspector to see skin but not apply it. We can choose multiple textures as one skin of weapon.
	public class Skin {
		/// <summary>
		/// One texture per entry of the gun's mats array; SkinButtonPressed, ApplySkin and
		/// ApplyCorrectSkin index this by material slot, so it needs at least mats.Length entries.
		/// </summary>
		public Texture[] skinTexture;
	}

	[System.Serializable]
	public class Gun {
		/// <summary>
		/// Serves as the prefix of every PlayerPrefs key for this gun and is also the value matched
		/// in GunPressed's label switch and in the purchase handler's product IDs.
		/// </summary>
		public string gunName;
		public Skin[] skinTextures;
		/// <summary>
		/// Materials whose mainTexture is overwritten when a skin is shown; these are shared
		/// Material objects, so every renderer using them shows the change.
		/// </summary>
		public Material[] mats;
		public int price;
		/// <summary>
		/// Parallel to skinTextures: skinPrice[n] is the coin cost of skin n.
		/// </summary>
		public int[] skinPrice;
		/// <summary>
		/// Starting stats; SetSpecs overwrites these in place with saved values, and each upgrade
		/// adds the stored per-step increment to them.
		/// </summary>
		public float damage;
		public float range;
		public int ammo;
		public GunUpgrades upgrades;
	}

	[System.Serializable]
	public class GunUpgrades {
		/// <summary>
		/// Coin cost per upgrade step, indexed by the saved step count 0 to 2; upgrades stop at
		/// step 3, so each array needs three entries.
		/// </summary>
		public int [] damagePrice;
		public int [] rangePrice;
		public int [] ammoPrice;
	}

	[Space(10)]
	[Header ("Guns References")]
	public Text gunNameText;
	/// <summary>
	/// Order must match gunsPreview, skinButtons and the Constants max arrays, which are all
	/// indexed by the same gun position.
	/// </summary>
	public InventoryHandler.Gun [] guns;
	public GameObject [] gunsPreview;
	public Image damageBar;
	public Image rangeBar;
	public Image ammoBar;

	/// <summary>
	/// gunName of the gun on display, cached by GunPressed.
	/// </summary>
	public string currentGunName;
	/// <summary>
	/// Zero-based index into guns, while GunPressed takes index + 1.
	/// </summary>
	public int currentGun;
	/// <summary>
	/// Skin index being previewed; it is also the skin that a finished Skin reward ad unlocks.
	/// </summary>
	public int currentSkin;
	public GameObject unlockSkinWithAd;
	public Text priceText;
	public Text priceSkinText;
	public Text damagePriceText;
	public Text rangePriceText;
	public Text ammoPriceText;

	public GameObject damageUpgrade;
	public GameObject rangeUpgrade;
	public GameObject ammoUpgrade;
	public GameObject buyButton;
	public GameObject buySkinButton;
	public GameObject selectButton;
	public GameObject unlockWithAdButton;
	public GameObject lowCashPopup;

	[Space(10)]
	[Header ("Upgrade References")]
	public GameObject damageUpgradeViaAdPopup;
	public GameObject rangeUpgradeViaAdPopup;
	public GameObject ammoUpgradeViaAdPopup;

	public GameObject noAdAvailable;
	public GameObject [] skinButtons;
	public GameObject grenadeDisplay;
	public Text grenadeCountText;
	public Text popupText;
	/// <summary>
	/// Coin cost of one grenade in BuyGrenade.
	/// </summary>
	public int grenadePrice;
	public GameObject lowCashGrenade;
	public GameObject[] popupButtons;

	/// <summary>
	/// In Unity, OnEnable runs before Start on first activation, so the first GunPressed in
	/// OnEnable runs before these defaults are seeded; SetInitialGunPlayerPrefs then redraws with
	/// GunPressed(0).
	/// </summary>
	void Start () {
		SetInitialReferences ();
	}

	void OnEnable () {
		
		// Constants.currentSelectedGun holds the one-based value SelectGun stored, which matches
		// GunPressed's argument convention.
		currentGun = Constants.currentSelectedGun;
		GunPressed(currentGun);

		// Runs after GunPressed so that currentGun already points at the shown gun when the
		// equipped skin is restored.
		SetInitialSkinScreen ();
	}

	void SetInitialReferences () {

		// The absence of the mp5_Skin0 key marks a first run, so the default unlocks and stat
		// seeds below are written only then.
		if (!PlayerPrefs.HasKey ("mp5_Skin0")) {
			PlayerPrefs.SetString ("mp5", "unlocked");
			PlayerPrefs.SetString ("mp5_Skin0", "unlocked");
			PlayerPrefs.SetString ("m4_Skin0", "unlocked");
			PlayerPrefs.SetString ("shotgun_Skin0", "unlocked");
			PlayerPrefs.SetString ("ak47_Skin0", "unlocked");
			PlayerPrefs.SetInt ("Ammo", 0);

			SetInitialGunPlayerPrefs ();
		}
	}

	void SetInitialGunPlayerPrefs () {

		// Seeds each gun's base stats and a per-step increment of one quarter of the gap to its
		// Constants maximum. Example: damage 40 with a max of 80 stores (80 - 40) / 4 = 10, so
		// three upgrades reach 70. Ammo uses integer division, so 30 toward a max of 100 gives 70
		// / 4 = 17.
		for (int i = 0; i < guns.Length; i++) {

			//Initial Damage
			PlayerPrefs.SetFloat (guns [i].gunName + "Damage", guns [i].damage);
			//Initial Range
			PlayerPrefs.SetFloat (guns [i].gunName + "Range", guns [i].range);
			//Initial Ammo
			PlayerPrefs.SetFloat (guns [i].gunName + "Ammo", guns [i].ammo);

			//Damage Upgrade
			PlayerPrefs.SetFloat (guns [i].gunName + "DamageUpgrade", ((Constants.maxDamage[i] - guns [i].damage) / 4f));
			//Range Upgrade
			PlayerPrefs.SetFloat (guns [i].gunName + "RangeUpgrade", ((Constants.maxRange[i] - guns [i].range) / 4f));
			//Ammo Upgrade
			PlayerPrefs.SetInt (guns [i].gunName + "AmmoUpgrade", ((Constants.maxAmmo[i] - guns [i].ammo) / 4));
		}

		GunPressed (0);
	}

	/// <summary>
	/// Shows gun index - 1, where any index of 0 or less shows the first gun, then rebuilds the
	/// preview, name label, specs and buy/select buttons from saved state. Callers pass currentGun
	/// + 1 to redraw the same gun.
	/// </summary>
	public void GunPressed (int index = 0) {
		grenadeDisplay.SetActive (false);
		MainMenuController.Instance.PlayButtonSound ();
		// Runs before currentGun changes, so it restores the saved skin on the gun that was on
		// display, not on the new one.
		ApplyCorrectSkin ();

		if (index > 0) {
			currentGun = index - 1;
		} else {
			currentGun = 0;
		}

		print ("current gun pressed is " + guns [currentGun].gunName);

		//Deactivate all showcase guns
		for (int i = 0; i < gunsPreview.Length; i++) {
			gunsPreview [i].SetActive (false);
			// Indexed by the same i as gunsPreview, so skinButtons needs at least as many entries.
			skinButtons [i].SetActive (false);
		}

		//Activate skin buttons and correct gun preview
		skinButtons [currentGun].SetActive (true);
		gunsPreview [currentGun].SetActive (true);
		currentGunName = guns [currentGun].gunName;

		// Only the four known names set a label; any other name leaves the previous text in place.
		switch (currentGunName) {
		case "mp5":
			gunNameText.text = "MP5"; 
			break;
		case "shotgun":
			gunNameText.text = "SHOTGUN"; 
			break;
		case "m4":
			gunNameText.text = "M4"; 
			break;
		case "ak47":
			gunNameText.text = "AK47"; 
			break;
		default:
			break;
		}

		SetSpecs ();

		// A gun counts as owned only when its gunName key holds exactly unlocked. Owned guns get
		// Select and usable skin buttons; others get Buy with the gun's price and disabled skin
		// buttons.
		if (PlayerPrefs.GetString (currentGunName).Equals ("unlocked")) {
			selectButton.SetActive (true);
			buyButton.SetActive (false);
			buySkinButton.SetActive (false);

			for (int i = 0; i < skinButtons [currentGun].transform.childCount; i++) {
				skinButtons [currentGun].transform.GetChild (i).GetComponent <Button> ().interactable = true;
			}
		} else {
			selectButton.SetActive (false);
			buyButton.SetActive (true);
			buySkinButton.SetActive (false);
			priceText.text = guns [currentGun].price.ToString ();

			for (int i = 0; i < skinButtons [currentGun].transform.childCount; i++) {
				skinButtons [currentGun].transform.GetChild (i).GetComponent <Button> ().interactable = false;
			}
		}

	}

	/// <summary>
	/// Loads saved stats into guns[currentGun], falling back to the current field values when a key
	/// is missing, and scales the bars as damage over 100, range over 200 and ammo over 150, so
	/// damage 50 fills half the bar.
	/// </summary>
	void SetSpecs () {

		//Set Damage
		guns[currentGun].damage = PlayerPrefs.GetFloat (guns [currentGun].gunName + "Damage", guns [currentGun].damage);
		guns[currentGun].range = PlayerPrefs.GetFloat (guns [currentGun].gunName + "Range", guns [currentGun].range);
		// Upgraded ammo is stored as an int; the first setup's float leaves the gun's own value.
		guns[currentGun].ammo = PlayerPrefs.GetInt (guns [currentGun].gunName + "Ammo", guns [currentGun].ammo);

		damageBar.fillAmount = (guns[currentGun].damage / 100);
		rangeBar.fillAmount =  (guns[currentGun].range / 200);
		ammoBar.fillAmount = (guns[currentGun].ammo / 150f);

		if (PlayerPrefs.GetString (guns [currentGun].gunName).Equals ("unlocked")) {
			// Each stat's upgrade button hides once its saved step reaches 3; otherwise its label
			// shows the price at that step, so step 1 shows damagePrice[1].
			if (PlayerPrefs.GetInt (guns [currentGun].gunName + "DamageStep") >= 3) {
				damageUpgrade.SetActive (false);
			} else {
				damageUpgrade.SetActive (true);
				int stepInt = PlayerPrefs.GetInt (guns [currentGun].gunName + "DamageStep", 0);
				damagePriceText.text = guns [currentGun].upgrades.damagePrice [stepInt].ToString ();
			}

			if (PlayerPrefs.GetInt (guns [currentGun].gunName + "RangeStep") >= 3) {
				rangeUpgrade.SetActive (false);
			} else {
				rangeUpgrade.SetActive (true);
				rangePriceText.text = guns [currentGun].upgrades.rangePrice [PlayerPrefs.GetInt (guns [currentGun].gunName + "RangeStep", 0)].ToString ();
			}

			if (PlayerPrefs.GetInt (guns [currentGun].gunName + "AmmoStep") >= 3) {
				ammoUpgrade.SetActive (false);
			} else {
				ammoUpgrade.SetActive (true);
				ammoPriceText.text = guns [currentGun].upgrades.ammoPrice [PlayerPrefs.GetInt (guns [currentGun].gunName + "AmmoStep", 0)].ToString ();
			}
		} else {
			// Locked guns show no upgrade buttons.
			damageUpgrade.SetActive (false);
			rangeUpgrade.SetActive (false);
			ammoUpgrade.SetActive (false);
		}

	}

	/// <summary>
	/// Spends the gun's price when TotalCoins covers it, marks the gun unlocked and redraws the
	/// same gun; otherwise it opens the low-cash popup with the previews hidden.
	/// </summary>
	public void BuyGun () {
		MainMenuController.Instance.PlayButtonSound();
		//If current total coins are greater than the cost, buy the gun

		if (PlayerPrefs.GetInt ("TotalCoins") >= guns [currentGun].price) {
			int coins = PlayerPrefs.GetInt ("TotalCoins");
			PlayerPrefs.SetInt ("TotalCoins", coins - guns [currentGun].price);
			MainMenuController.Instance.SetCoinsUI ();
			MainMenuController.Instance.ShowCoinsEffect ();

			PlayerPrefs.SetString (guns [currentGun].gunName, "unlocked");
			print ("current gun is " + guns [currentGun].gunName);

			GunPressed (currentGun+1);
		} else {
			lowCashPopup.SetActive (true);
			DeactivateShowcaseGuns ();
		}
	}

	public void DeactivateShowcaseGuns () {
		for (int i = 0; i < gunsPreview.Length; i++) {
			gunsPreview [i].SetActive (false);
		}
	}

	/// <summary>
	/// Closes the low-cash popup and the damage and range ad popups, then redraws the current gun,
	/// which brings back the preview the popup had hidden.
	/// </summary>
	public void LowCashPopupNo () {
		MainMenuController.Instance.PlayButtonSound();
		lowCashPopup.SetActive (false);

		damageUpgradeViaAdPopup.SetActive(false);
		rangeUpgradeViaAdPopup.SetActive(false);

		GunPressed (currentGun + 1);
	}

	/// <summary>
	/// Starts a store purchase whose product ID is the current gunName; Instance_OnItemPurchased
	/// handles the result and removes itself. With no AdsManager instance, only the view is
	/// redrawn.
	/// </summary>
	public void LowCashPopupYes () {
		MainMenuController.Instance.PlayButtonSound();
		if(AdsManager.Instance) {
			AdsManager.Instance.OnItemPurchased += Instance_OnItemPurchased;
			AdsManager.Instance.PurchaseProduct (guns [currentGun].gunName);
		}

		GunPressed (currentGun + 1);
		lowCashPopup.SetActive (false);
	}

	/// <summary>
	/// Unlocks and redraws only for successful shotgun, m4 and ak47 purchases, logging one
	/// analytics event for each, and unsubscribes after every call whether or not it succeeded.
	/// </summary>
	void Instance_OnItemPurchased (bool _result, string _productID) {
		if (_result && _productID == "shotgun") {
			PlayerPrefs.SetString ("shotgun", "unlocked");
			GunPressed (currentGun+1);
			// SEND ANALYTICS
			AdsManager.Instance.SetEvent ("Shotgun_Purchased");
		}
		if (_result && _productID == "m4") {
			PlayerPrefs.SetString ("m4", "unlocked");
			GunPressed (currentGun+1);
			// SEND ANALYTICS
			AdsManager.Instance.SetEvent ("M4_Purchased");
		}
		if (_result && _productID == "ak47") {
			PlayerPrefs.SetString ("ak47", "unlocked");
			GunPressed (currentGun+1);
			// SEND ANALYTICS
			AdsManager.Instance.SetEvent ("AK47_Purchased");
		}
		AdsManager.Instance.OnItemPurchased -= Instance_OnItemPurchased;
	}

	/// <summary>
	/// Subscribes the shared rewarded-video handler and requests an UnlockTemp reward; nothing
	/// happens when no video is ready.
	/// </summary>
	public void UnlockWithAd () {
		MainMenuController.Instance.PlayButtonSound();
		//Show rewarded video. If it completes, unlock the gun temporarily.
		if (AdsManager.Instance && AdsManager.Instance.HasRewardedVideo ()) {
			AdsManager.Instance.OnRewardedVideoCallBack += Instance_OnRewardedVideoCallBack;
			AdsManager.Instance.ShowRewardedVideo (RewardType.UnlockTemp, 1);
		}
	}

	/// <summary>
	/// Shared handler for every reward type shown from this screen except Cash. A finished
	/// UnlockTemp marks the gun unlocked and sets a gunName Temp flag; Damage, Range and Ammo apply
	/// one upgrade step exactly as the coin paths do but free; Skin unlocks currentSkin. It always
	/// unsubscribes at the end, so each showing needs a fresh subscription.
	/// </summary>
	void Instance_OnRewardedVideoCallBack (RewardVideoResults _result, RewardType _rewardType, int _valueOfReward) {
		if (_result == RewardVideoResults.Finished && _rewardType == RewardType.UnlockTemp) {
			// Give reward, unlock Gun Temp
			PlayerPrefs.SetString(guns[currentGun].gunName, "unlocked");
			PlayerPrefs.SetString(guns[currentGun].gunName +"Temp", "true");
			GunPressed (currentGun + 1);
		} else if (_result == RewardVideoResults.Finished && _rewardType == RewardType.Damage) {
			// Give reward, increase damage
			int stepInt = PlayerPrefs.GetInt (guns [currentGun].gunName + "DamageStep", 0);
			// New damage is the stored increment plus the current damage, for example 10 + 50 =
			// 60; the field is reloaded from the saved value before the step count advances.
			PlayerPrefs.SetFloat (guns [currentGun].gunName + "Damage", PlayerPrefs.GetFloat (guns [currentGun].gunName + "DamageUpgrade") + guns [currentGun].damage);
			guns [currentGun].damage = PlayerPrefs.GetFloat (guns [currentGun].gunName + "Damage");
			PlayerPrefs.SetInt (guns [currentGun].gunName + "DamageStep", stepInt + 1);
			SetSpecs ();

			if (PlayerPrefs.GetInt (guns [currentGun].gunName + "DamageStep", 0) >= 3) {
				damageUpgrade.SetActive (false);
			}
		} else if (_result == RewardVideoResults.Finished && _rewardType == RewardType.Range) {
			// Give reward, increase range
			int stepInt = PlayerPrefs.GetInt (guns [currentGun].gunName + "RangeStep", 0);
			PlayerPrefs.SetFloat (guns [currentGun].gunName + "Range", PlayerPrefs.GetFloat (guns [currentGun].gunName + "RangeUpgrade") + guns [currentGun].range);
			guns [currentGun].range = PlayerPrefs.GetFloat (guns [currentGun].gunName + "Range");
			PlayerPrefs.SetInt (guns [currentGun].gunName + "RangeStep", stepInt + 1);
			SetSpecs ();

			if (PlayerPrefs.GetInt (guns [currentGun].gunName + "RangeStep", 0) >= 3) {
				rangeUpgrade.SetActive (false);
			}
		} else if (_result == RewardVideoResults.Finished && _rewardType == RewardType.Ammo) {
			// Give reward ammo upgrade
			int stepInt = PlayerPrefs.GetInt (guns [currentGun].gunName + "AmmoStep", 0);
			PlayerPrefs.SetInt (guns [currentGun].gunName + "Ammo", PlayerPrefs.GetInt (guns [currentGun].gunName + "AmmoUpgrade") + guns [currentGun].ammo);
			guns [currentGun].ammo = PlayerPrefs.GetInt (guns [currentGun].gunName + "Ammo");
			PlayerPrefs.SetInt (guns [currentGun].gunName + "AmmoStep", stepInt + 1);
			SetSpecs ();

			if (PlayerPrefs.GetInt (guns [currentGun].gunName + "AmmoStep", 0) >= 3) {
				ammoUpgrade.SetActive (false);
			}
		} else if (_result == RewardVideoResults.Finished && _rewardType == RewardType.Skin) {
			PlayerPrefs.SetString (guns [currentGun].gunName + "_Skin" + currentSkin, "unlocked");
			SkinButtonPressed (currentSkin);
		}

		AdsManager.Instance.OnRewardedVideoCallBack -= Instance_OnRewardedVideoCallBack;
	}

	/// <summary>
	/// Stores currentGun + 1 as the selected gun and saves the previewed skin as the applied one,
	/// then either returns to the tutorial showcase or starts the game.
	/// </summary>
	public void SelectGun () {
		MainMenuController.Instance.PlayButtonSound();

		//Selects currently picked gun as the one to be used
		Constants.currentSelectedGun = currentGun + 1;
		print ("gun selected " + Constants.currentSelectedGun);
		ApplySkin ();

		if (MainMenuController.Instance.tutorial.gameObject.activeSelf) {
			gameObject.SetActive (false);
			MainMenuController.Instance.SetShowCaseGun ();
		} else {
			MainMenuController.Instance.PlayGame ();
		}

		DeactivateShowcaseGuns ();
	}

	/// <summary>
	/// Charges damagePrice at the saved step, adds one increment and advances the step; with too
	/// few coins it offers the ad popup instead. The final check hides the button once the step
	/// reaches 3 in either branch.
	/// </summary>
	public void UpgradeDamage () {
		MainMenuController.Instance.PlayButtonSound();
		int stepInt = PlayerPrefs.GetInt (guns [currentGun].gunName + "DamageStep", 0);
		if (PlayerPrefs.GetInt ("TotalCoins") >= guns [currentGun].upgrades.damagePrice [stepInt]) {
			int coins = PlayerPrefs.GetInt ("TotalCoins");
			PlayerPrefs.SetInt ("TotalCoins", coins - guns [currentGun].upgrades.damagePrice [stepInt]);

			//upgrade damage
			//damage = damage + upgradefactor
			PlayerPrefs.SetFloat(guns[currentGun].gunName + "Damage", PlayerPrefs.GetFloat (guns [currentGun].gunName + "DamageUpgrade") + guns [currentGun].damage);
			guns[currentGun].damage = PlayerPrefs.GetFloat (guns [currentGun].gunName + "Damage");

			PlayerPrefs.SetInt (guns [currentGun].gunName + "DamageStep", stepInt + 1);
			SetSpecs ();

			MainMenuController.Instance.SetCoinsUI ();
			MainMenuController.Instance.ShowCoinsEffect ();
		} else {
			damageUpgradeViaAdPopup.SetActive (true);
			DeactivateShowcaseGuns ();
		}

		if (PlayerPrefs.GetInt (guns [currentGun].gunName + "DamageStep", 0) >= 3) {
			damageUpgrade.SetActive (false);
		}
	}

	/// <summary>
	/// Same flow as UpgradeDamage, using the Ammo keys, which are written and read as ints.
	/// </summary>
	public void UpgradeAmmo () {
		MainMenuController.Instance.PlayButtonSound();
		int stepInt = PlayerPrefs.GetInt (guns [currentGun].gunName + "AmmoStep", 0);
		if (PlayerPrefs.GetInt ("TotalCoins") >= guns [currentGun].upgrades.ammoPrice [stepInt]) {
			int coins = PlayerPrefs.GetInt ("TotalCoins");
			PlayerPrefs.SetInt ("TotalCoins", coins - guns [currentGun].upgrades.ammoPrice [stepInt]);

			//upgrade Ammo
			//Ammo = Ammo + upgradefactor

			PlayerPrefs.SetInt(guns[currentGun].gunName + "Ammo", PlayerPrefs.GetInt (guns [currentGun].gunName + "AmmoUpgrade") + guns [currentGun].ammo);
			guns[currentGun].ammo = PlayerPrefs.GetInt (guns [currentGun].gunName + "Ammo");

			PlayerPrefs.SetInt (guns [currentGun].gunName + "AmmoStep", stepInt + 1);
			SetSpecs ();

			MainMenuController.Instance.SetCoinsUI ();
			MainMenuController.Instance.ShowCoinsEffect ();
		} else {
			ammoUpgradeViaAdPopup.SetActive (true);
			DeactivateShowcaseGuns ();
		}

		if (PlayerPrefs.GetInt (guns [currentGun].gunName + "AmmoStep", 0) >= 3) {
			ammoUpgrade.SetActive (false);
		}
	}

	/// <summary>
	/// Same flow as UpgradeDamage, using the Range keys.
	/// </summary>
	public void UpgradeRange () {
		MainMenuController.Instance.PlayButtonSound();
		int stepInt = PlayerPrefs.GetInt (guns [currentGun].gunName + "RangeStep", 0);
		if (PlayerPrefs.GetInt ("TotalCoins") >= guns [currentGun].upgrades.rangePrice [stepInt]) {
			int coins = PlayerPrefs.GetInt ("TotalCoins");
			PlayerPrefs.SetInt ("TotalCoins", coins - guns [currentGun].upgrades.rangePrice [stepInt]);

			//upgrade Range
			//Range = Range + upgradefactor

			PlayerPrefs.SetFloat(guns[currentGun].gunName + "Range", PlayerPrefs.GetFloat (guns [currentGun].gunName + "RangeUpgrade") + guns [currentGun].range);
			guns[currentGun].range = PlayerPrefs.GetFloat (guns [currentGun].gunName + "Range");

			PlayerPrefs.SetInt (guns [currentGun].gunName + "RangeStep", stepInt + 1);
			SetSpecs ();

			MainMenuController.Instance.SetCoinsUI ();
			MainMenuController.Instance.ShowCoinsEffect ();
		} else {
			rangeUpgradeViaAdPopup.SetActive (true);
			DeactivateShowcaseGuns ();
		}

		if (PlayerPrefs.GetInt (guns [currentGun].gunName + "RangeStep", 0) >= 3) {
			rangeUpgrade.SetActive (false);
		}
	}

	/// <summary>
	/// Subscribes the shared handler only when a video is ready, then requests the reward that
	/// matches type.
	/// </summary>
	public void WatchAdForUpgrade (int type) {
		MainMenuController.Instance.PlayButtonSound();
		if(AdsManager.Instance && AdsManager.Instance.HasRewardedVideo()) {
			AdsManager.Instance.OnRewardedVideoCallBack += Instance_OnRewardedVideoCallBack;
		}
		// 0 -> watch ad for damage
		// 1 -> watch ad for Range
		// 2 -> watch ad for Ammo
		switch (type) {
		case 0:
			if (AdsManager.Instance && AdsManager.Instance.HasRewardedVideo()) {
				//watch ad
				AdsManager.Instance.ShowRewardedVideo(RewardType.Damage, 1);
			} else {
				//no video available
				noAdAvailable.SetActive(true);
				// Invoke calls PopupNo by name after 2 seconds, which closes the popups and
				// redraws the gun.
				Invoke ("PopupNo", 2f);
			}
			break;

		case 1:
			if (AdsManager.Instance && AdsManager.Instance.HasRewardedVideo()) {
				//watch ad
				AdsManager.Instance.ShowRewardedVideo(RewardType.Range, 1);
			} else {
				//no video available
				noAdAvailable.SetActive(true);
				Invoke ("PopupNo", 2f);
			}
			break;

		case 2:
			if (AdsManager.Instance && AdsManager.Instance.HasRewardedVideo()) {
				//watch ad
				AdsManager.Instance.ShowRewardedVideo(RewardType.Ammo, 1);
			} else {
				//no video available
				noAdAvailable.SetActive(true);
				Invoke ("PopupNo", 2f);
			}
			break;

		default:
			break;
		}
	}

	/// <summary>
	/// Closes all three upgrade ad popups and redraws the current gun, which brings back the
	/// preview hidden when a popup opened.
	/// </summary>
	public void PopupNo () {
		MainMenuController.Instance.PlayButtonSound();
		rangeUpgradeViaAdPopup.SetActive(false);
		damageUpgradeViaAdPopup.SetActive(false);
		ammoUpgradeViaAdPopup.SetActive(false);

		GunPressed (currentGun + 1);
	}

	/// <summary>
	/// Puts the saved applied skin, or skin 0, back on the current gun's shared materials, so a
	/// previewed skin that was not applied does not remain on them.
	/// </summary>
	void OnDisable () {
		ApplyCorrectSkin ();
	}

	/// <summary>
	/// Picks the skin marked Applied for an owned gun; the loop does not stop at a match, so if
	/// several are marked, the highest index wins. Locked guns start on skin 0.
	/// </summary>
	void SetInitialSkinScreen () {
		//Apply correct skin that is equipped
		int initialSkin = 0;
		if (PlayerPrefs.GetString (guns [currentGun].gunName).Equals ("unlocked")) {
			for (int i = 0; i < guns [currentGun].skinTextures.Length; i++) {
				if (PlayerPrefs.GetString (guns [currentGun].gunName + "_SkinApplied" + i).Equals ("Applied")) {
					initialSkin = i;
				}
			}
			SkinButtonPressed (initialSkin);
		} else {
			SkinButtonPressed (0);
		}
	}

	/// <summary>
	/// Previews skin index on the materials whether or not it is owned; the button state set below
	/// decides what can be bought or selected.
	/// </summary>
	public void SkinButtonPressed (int index) {
		MainMenuController.Instance.PlayButtonSound();
		currentSkin = index;

		for (int i = 0; i < guns [currentGun].mats.Length; i++) {
			guns [currentGun].mats [i].mainTexture = guns [currentGun].skinTextures[currentSkin].skinTexture[i];
		}



		//Check if gun is locked or not. If locked, don't show select button & say unlock.
		//If unlocked and skin is locked, show unlock and allow to upgrade the skin
		//If unlocked and skin is unlocked, show select button and allow for the change of skin

		if (PlayerPrefs.GetString (guns [currentGun].gunName).Equals ("unlocked")) {
			if (PlayerPrefs.GetString (guns [currentGun].gunName + "_Skin" + currentSkin).Equals ("unlocked")) {
				selectButton.SetActive (true);
				buyButton.SetActive (false);
				buySkinButton.SetActive (false);
			} else {
				buyButton.SetActive (false);
				buySkinButton.SetActive (true);
				priceSkinText.text = guns [currentGun].skinPrice [currentSkin].ToString ();
				selectButton.SetActive (false);
			}
		} else {
			buySkinButton.SetActive (false);
			buyButton.SetActive (true);
			priceText.text = guns [currentGun].price.ToString ();
			selectButton.SetActive (false);
		}
	}

	/// <summary>
	/// Marks every skin of the current gun Not Applied and then currentSkin Applied, so exactly one
	/// skin per gun is saved as equipped, then puts its textures on the materials.
	/// </summary>
	public void ApplySkin () {
		//change applying string of all other skins of this gun
		for (int i = 0; i < guns [currentGun].skinTextures.Length; i++) {
			PlayerPrefs.SetString (guns [currentGun].gunName + "_SkinApplied" + i, "Not Applied");
		}

		PlayerPrefs.SetString (guns [currentGun].gunName + "_SkinApplied" + currentSkin, "Applied");

		for (int i = 0; i < guns [currentGun].mats.Length; i++) {
			guns [currentGun].mats [i].mainTexture = guns [currentGun].skinTextures [currentSkin].skinTexture [i];
		}
	}

	//Enable rendering of correct skin for selectedGun
	void ApplyCorrectSkin () {
		// Stops at the first skin marked Applied on an owned gun and shows it. Each non-matching
		// index before that resets the materials and currentSkin to skin 0, which is also the
		// result when nothing matches or the gun is locked.
		for (int i = 0; i < guns[currentGun].skinTextures.Length; i++) {
			if (PlayerPrefs.GetString (guns[currentGun].gunName + "_SkinApplied" + i).Equals ("Applied") && PlayerPrefs.GetString(guns[currentGun].gunName).Equals("unlocked")) {

				for (int j = 0; j < guns [currentGun].mats.Length; j++) {
					guns [currentGun].mats [j].mainTexture = guns [currentGun].skinTextures [i].skinTexture [j];
				}
				return;
			} else {
				for (int j = 0; j < guns [currentGun].mats.Length; j++) {
					guns [currentGun].mats [j].mainTexture = guns [currentGun].skinTextures [0].skinTexture [j];
				}
				currentSkin = 0;
			}
		}
	}

	/// <summary>
	/// Requests a Skin reward carrying currentSkin; the shared handler unlocks currentSkin when the
	/// video finishes. With no ready video it only shows noAdAvailable.
	/// </summary>
	public void SkinLowCashYes () {
		MainMenuController.Instance.PlayButtonSound();
		if (AdsManager.Instance && AdsManager.Instance.HasRewardedVideo ()) {
			AdsManager.Instance.OnRewardedVideoCallBack += Instance_OnRewardedVideoCallBack;
			AdsManager.Instance.ShowRewardedVideo (RewardType.Skin, currentSkin);
		} else {
			noAdAvailable.SetActive (true);
		}
	}

	/// <summary>
	/// Closes the skin ad popup and redraws the current gun.
	/// </summary>
	public void SkinLowCashNo () {
		MainMenuController.Instance.PlayButtonSound();
		unlockSkinWithAd.SetActive(false);
		GunPressed(currentGun + 1);
	}

	/// <summary>
	/// Spends skinPrice[currentSkin], marks that skin unlocked and refreshes its buttons; with too
	/// few coins it opens the skin ad popup with the previews hidden.
	/// </summary>
	public void BuySkin () {
		MainMenuController.Instance.PlayButtonSound();

		if (PlayerPrefs.GetInt ("TotalCoins") >= guns [currentGun].skinPrice [currentSkin]) {
			int coins = PlayerPrefs.GetInt ("TotalCoins");
			PlayerPrefs.SetInt ("TotalCoins", coins - guns [currentGun].skinPrice [currentSkin]);

			MainMenuController.Instance.SetCoinsUI ();
			MainMenuController.Instance.ShowCoinsEffect ();

			PlayerPrefs.SetString (guns [currentGun].gunName + "_Skin" + currentSkin, "unlocked");
			SkinButtonPressed (currentSkin);
		} else {
			unlockSkinWithAd.SetActive(true);
			DeactivateShowcaseGuns ();
		}
	}
		
	/// <summary>
	/// Switches to the grenade view and hides the gun previews; GunPressed hides this view again.
	/// </summary>
	public void GrenadeButton () {
		MainMenuController.Instance.PlayButtonSound();
		DeactivateShowcaseGuns ();
		grenadeDisplay.SetActive (true);
		SetGrenadeCount ();
	}

	/// <summary>
	/// Spends grenadePrice for one more saved Grenade and refreshes the count; otherwise it opens
	/// the low-cash popup and lets SetPopup choose its content.
	/// </summary>
	public void BuyGrenade () {
		MainMenuController.Instance.PlayButtonSound();
		if (PlayerPrefs.GetInt ("TotalCoins") >= grenadePrice) {
			print ("Grenade Bought");
			MainMenuController.Instance.ShowCoinsEffect ();
			PlayerPrefs.SetInt ("TotalCoins", (PlayerPrefs.GetInt ("TotalCoins") - grenadePrice));
			MainMenuController.Instance.SetCoinsUI ();
			PlayerPrefs.SetInt ("Grenade", (PlayerPrefs.GetInt ("Grenade") + 1));
			SetGrenadeCount ();
		} else {
			print ("Low cash for grenade");
			lowCashGrenade.SetActive (true);
			StartCoroutine(SetPopup());
		}
	}

	public void SetGrenadeCount () {
		grenadeCountText.text = "CURRENT GRENADES : " + PlayerPrefs.GetInt ("Grenade").ToString ();
	}

	/// <summary>
	/// When a rewarded video is ready, shows the popup buttons and leaves the popup open for the
	/// player to answer; otherwise it hides the buttons, waits 3 seconds and closes the popup.
	/// </summary>
	IEnumerator SetPopup () {
		if(AdsManager.Instance && AdsManager.Instance.HasRewardedVideo ()) {
			for (int i = 0; i < popupButtons.Length; i++) {
				popupButtons [i].SetActive (true);
			}
			popupText.text = "YOU ARE LOW ON CASH. DO YOU WANT TO WATCH VIDEO AD FOR EXTRA CASH?";
		} else {
			for (int i = 0; i < popupButtons.Length; i++) {
				popupButtons [i].SetActive (false);
			}
			popupText.text = "YOU ARE LOW ON CASH. COME BACK WHEN YOU HAVE ENOUGH CASH.";
			yield return new WaitForSeconds (3f);
			lowCashGrenade.SetActive (false);
		}
		yield return null;
	}

	/// <summary>
	/// Requests a Cash reward of 100 through a separate handler, Instance_OnRewardedVideoCallBack1,
	/// rather than the shared one.
	/// </summary>
	public void WatchVideoForCash () {
		MainMenuController.Instance.PlayButtonSound();
		if (AdsManager.Instance && AdsManager.Instance.HasRewardedVideo()) {
			AdsManager.Instance.OnRewardedVideoCallBack += Instance_OnRewardedVideoCallBack1;
			AdsManager.Instance.ShowRewardedVideo(RewardType.Cash, 100);
		}
	}

	/// <summary>
	/// On a finished Cash video, adds the reward value the callback reports to TotalCoins and
	/// closes the grenade low-cash popup; it unsubscribes after every call.
	/// </summary>
	void Instance_OnRewardedVideoCallBack1(RewardVideoResults _result, RewardType _rewardType, int _valueOfReward) {
		if(_result== RewardVideoResults.Finished && _rewardType== RewardType.Cash){
			PlayerPrefs.SetInt ("TotalCoins", (PlayerPrefs.GetInt ("TotalCoins") + _valueOfReward));
			MainMenuController.Instance.SetCoinsUI ();
			lowCashGrenade.SetActive (false);
		}
		AdsManager.Instance.OnRewardedVideoCallBack -= Instance_OnRewardedVideoCallBack1;
	}

	/// <summary>
	/// Closes the grenade low-cash popup without buying.
	/// </summary>
	public void GrenadePopupNo  () {
		MainMenuController.Instance.PlayButtonSound();
		lowCashGrenade.SetActive (false);
	}
}
