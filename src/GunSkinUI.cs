/*
 * Runs the gun skin shop page. Selecting a gun highlights its checkbox, shows its name and skin
 * price, and picks which of the Buy, Equip and reset buttons to show from the gun's "_Skin"
 * PlayerPrefs value. SkinBuy moves that value from "NON" (not bought) to "ApplySkin". SetToDefault
 * moves it from "ApplySkin" to "SetDefault", and Equiped sets it back to "ApplySkin". Each change
 * swaps the background sprite and sets the textures on the gun's materials to the skin or default
 * set. Prices come from GunStoreController; cash, popups and the cash label go through
 * GunStoreUICnotroller.
 */
using UnityEngine;
using UnityEngine.UI;

public class GunSkinUI : MonoBehaviour {

    /// <summary>
    /// Found in Awake, so it is ready before Start's first GunSelectionPressed plays a click.
    /// </summary>
    private ButtonClickActions ref_ButtonClickActions;

    public GameObject PriceLable;

    public Text GunNameText;

    public Text Price;

    public Image GunBg;

    public GameObject BuyButton;

    public GameObject EquipButton;

    public GameObject resetSkinButton;

    /// <summary>
    /// Indexed by slot: 0 Shotgun, 1 MP5, 2 M4, 3 AK47. checkBox follows the same order.
    /// </summary>
    public Sprite[] DefaultSprite;
    public Sprite[] PurchaseSprite;

    public Image[] checkBox;

    public GameObject StorePanel;
    public GunStoreUICnotroller ref_GunStoreUIController;

    [HideInInspector]
    public string SelectedGunName = string.Empty;

    [System.Serializable]
    public class GunsTextures
    {
        public string GunName;
        public Material[] Mat_Ref;
        public Texture[] DefaultTexture;
        public Texture[] SkinTexture;
    }
    public GunsTextures[] gunsTexture;
    /// <summary>
    /// Ordered shotgun, mp5, m4, ak47 to match the lowercase PlayerPrefs unlock keys read in
    /// SetInitialReference. This differs from the slot order of the sprite arrays.
    /// </summary>
    public Button[] gunButtons;




    
    /// <summary>
    /// Shared between SetCheckBoxAplha and EnableColorAlpha; it carries the last checkbox's color
    /// from one to the other.
    /// </summary>
    Color tempColor;


    void Awake() {

        ref_ButtonClickActions = FindObjectOfType<ButtonClickActions>();
    }


	void Start () {

        SetInitialReference();
	}

    public void SetInitialReference() {

        // Any locked gun hides the reset and Equip buttons. This is undone only if the MP5
        // selection below reaches one of its skin-state branches.
        if(PlayerPrefs.GetString("shotgun").Equals("unlocked") == false){

            resetSkinButton.SetActive(false);
            EquipButton.SetActive(false);
            gunButtons[0].interactable = false;
        }else{
            gunButtons[0].interactable = true;
        }

        if (PlayerPrefs.GetString("mp5").Equals("unlocked") == false)
        {

            resetSkinButton.SetActive(false);
            EquipButton.SetActive(false);
            gunButtons[1].interactable = false;
        }
        else
        {
            gunButtons[1].interactable = true;
        }


        if (PlayerPrefs.GetString("m4").Equals("unlocked") == false)
        {

            resetSkinButton.SetActive(false);
            EquipButton.SetActive(false);
            gunButtons[2].interactable = false;
        }
        else
        {
            gunButtons[2].interactable = true;
        }


        if (PlayerPrefs.GetString("ak47").Equals("unlocked") == false)
        {

            resetSkinButton.SetActive(false);
            EquipButton.SetActive(false);
            gunButtons[3].interactable = false;
        }
        else
        {
            gunButtons[3].interactable = true;
        }
		// Selects the MP5 as the opening gun and sets the buttons from its skin state.
		GunSelectionPressed("MP5");
    }


    public void SkinBuy() {

        ref_ButtonClickActions.click();

        foreach (GunStoreController.GunStats gnStat in GunStoreController.Instance.AllGunsStat) {

            if (gnStat.GunName.Equals(SelectedGunName)) {

                int skincost = gnStat.GunSkinPrice;

                // Compares the price against stored cash, and a missing "total_cash" key reads as
                // 0. With 500 cash and a 300 price the balance becomes 200; with 200 cash the
                // not-enough-money popup opens instead.
                if (skincost <= PlayerPrefs.GetInt("total_cash")) {

                    PlayerPrefs.SetInt("total_cash", PlayerPrefs.GetInt("total_cash") - skincost);
                    ref_GunStoreUIController.UpdateCashText();
                    // The skin state is written before ChangeSpriteImage because UpdateGunTexture
                    // reads it from PlayerPrefs to choose the textures.
                    PlayerPrefs.SetString(gnStat.GunName + "_Skin", "ApplySkin");


                    ref_GunStoreUIController.OpenPurchasePopUp(gnStat.GunName, "SKIN");

                    ChangeSpriteImage(SelectedGunName,"Buy");

                    BuyButton.SetActive(false);
                    EquipButton.SetActive(false);
                    PriceLable.SetActive(false);
                    resetSkinButton.SetActive(true);
                }
                else {

                    ref_GunStoreUIController.OpenNotEnoughMoney();
                }
            }
        }
    }


    public void GunSelectionPressed(string GunName) {
        ref_ButtonClickActions.click();
        UpdateGunSelectedReferences(GunName);
    }

    public void UpdateGunSelectedReferences(string GunName) {

        // Reselecting the current gun changes nothing.
        if (SelectedGunName.Equals(GunName) == false) {

            SelectedGunName = GunName;

            // Dimming all checkboxes first leaves tempColor holding the last box's color, which
            // EnableColorAlpha then applies at full alpha to the chosen gun.
            SetCheckBoxAplha();

            EnableColorAlpha(GunName);

            UpdateGunNameWithPrice(GunName);

            // A gun whose "_Skin" key holds none of the three states keeps the buttons as they
            // were.
            if (PlayerPrefs.GetString(GunName + "_Skin").Equals("ApplySkin")) {
                resetSkinButton.SetActive(true);
                BuyButton.SetActive(false);
                EquipButton.SetActive(false);
                ChangeSpriteImage(GunName, "Buy");
				print("here");
			}
			else if (PlayerPrefs.GetString(GunName + "_Skin").Equals("NON")) {
			    EquipButton.SetActive(false);
				BuyButton.SetActive(true);
				resetSkinButton.SetActive(false);
                // "Default" is not "Buy", so ChangeSpriteImage uses the default sprite.
                ChangeSpriteImage(GunName, "Default");
				print("maybe here");
			}
            else if (PlayerPrefs.GetString(GunName + "_Skin").Equals("SetDefault")) {
				EquipButton.SetActive(true);
				BuyButton.SetActive(false);
				resetSkinButton.SetActive(false);
                ChangeSpriteImage(GunName, "Default");
				print("or here");
			}
        }
    }


    public void UpdateGunNameWithPrice(string GunName) {

        foreach (GunStoreController.GunStats gnStat in GunStoreController.Instance.AllGunsStat) {

            if (gnStat.GunName.Equals(GunName)) {

                int CashToShow = gnStat.GunSkinPrice;

                GunNameText.text = GunName + " SKIN";


                // The price label shows only for an unbought skin ("NON"), but the price text is
                // set either way.
                if (PlayerPrefs.GetString(GunName + "_Skin").Equals("ApplySkin")) {
                    PriceLable.SetActive(false);
                }else if(PlayerPrefs.GetString(GunName + "_Skin").Equals("NON")) {
                    PriceLable.SetActive(true);
                }else {
                    PriceLable.SetActive(false);
                }

                Price.text = "PRICE: " + CashToShow;
            }
        }
    }


    void EnableColorAlpha(string GunName) {

        // Keeps the RGB left in tempColor by SetCheckBoxAplha, so the selected box shows at full
        // opacity.
        tempColor.a = 1f;

        switch (GunName) {

            case "Shotgun":
                checkBox[0].color = tempColor;
                break;
            case "MP5":
                checkBox[1].color = tempColor;
                break;
            case "M4":
                checkBox[2].color = tempColor;
                break;
            case "AK47":
                checkBox[3].color = tempColor;
                break;
        }
    }


    void SetCheckBoxAplha() {
        foreach (Image chk in checkBox) {

            tempColor = chk.color;
            tempColor.a = 0.5f;
            chk.color = tempColor;
        }
    }

    /// <summary>
    /// The SkinType argument only picks the sprite. UpdateGunTexture reads the stored skin state
    /// itself, so the textures follow PlayerPrefs even if the two differ.
    /// </summary>
    void ChangeSpriteImage(string GunName, string SkinType) {

        print("GunName" + GunName);

        if (SkinType.Equals("Buy")) {

            switch (GunName) {

                case "Shotgun":
                    GunBg.sprite = PurchaseSprite[0];
                    UpdateGunTexture("Shotgun");
                    break;
                case "MP5":
                    GunBg.sprite = PurchaseSprite[1];
                    UpdateGunTexture("MP5");
                    break;
                case "M4":
                    GunBg.sprite = PurchaseSprite[2];
                    UpdateGunTexture("M4");
                    break;
                case "AK47":
                    GunBg.sprite = PurchaseSprite[3];
                    UpdateGunTexture("AK47");
                    break;
            }
        }
        else {
            switch (GunName) {

                case "Shotgun":
                    GunBg.sprite = DefaultSprite[0];
                    UpdateGunTexture("Shotgun");
                    break;
                case "MP5":
                    GunBg.sprite = DefaultSprite[1];
                    UpdateGunTexture("MP5");
                    break;
                case "M4":
                    GunBg.sprite = DefaultSprite[2];
                    UpdateGunTexture("M4");
                    break;
                case "AK47":
                    GunBg.sprite = DefaultSprite[3];
                    UpdateGunTexture("AK47");
                    break;
            }
        }
    }

    /// <summary>
    /// Only plays the click sound.
    /// </summary>
    public void NextPressed() {

        ref_ButtonClickActions.click();

    }

    public void Equiped() {
		ref_ButtonClickActions.click();
        // Does nothing until a gun has been selected.
        if (SelectedGunName.Equals(string.Empty) == false) {
			
			
            // This code shows the Equip button only in the "SetDefault" state. Writing "ApplySkin"
            // first lets the texture swap below read it.
            PlayerPrefs.SetString(SelectedGunName + "_Skin", "ApplySkin");
            ref_GunStoreUIController.SkinTexturePopUp(SelectedGunName , "Skin Applied on ");

			ChangeSpriteImage(SelectedGunName,"Buy");

            EquipButton.SetActive(false);
            BuyButton.SetActive(false);
            resetSkinButton.SetActive(true);
			UpdateGunSelectedReferences(SelectedGunName);
        }
    }

    public void SetToDefault() {
		ref_ButtonClickActions.click();
        if (SelectedGunName.Equals(string.Empty) == false) {
			
			// Only "ApplySkin" moves to "SetDefault"; the other branches just set the buttons for
			// the current state.
			if (PlayerPrefs.GetString(SelectedGunName + "_Skin").Equals ("ApplySkin")) {
				
				PlayerPrefs.SetString (SelectedGunName + "_Skin", "SetDefault");
				ref_GunStoreUIController.SkinTexturePopUp (SelectedGunName, "Default Skin Set on ");
				BuyButton.SetActive (false);
				EquipButton.SetActive (true);
				resetSkinButton.SetActive (false);
			}
		else if (PlayerPrefs.GetString(SelectedGunName + "_Skin").Equals("NON")) {
				EquipButton.SetActive(false);
				BuyButton.SetActive(true);
            }else if (PlayerPrefs.GetString(SelectedGunName + "_Skin").Equals("SetDefault")) {
				EquipButton.SetActive(true);
				BuyButton.SetActive(false);
				resetSkinButton.SetActive(false);
			}

			UpdateGunSelectedReferences(SelectedGunName);

			// With the state no longer "ApplySkin", UpdateGunTexture puts the default textures
			// back on the materials.
			ChangeSpriteImage(SelectedGunName,"Default");
			UpdateGunNameWithPrice(SelectedGunName);
        }
    }

    void UpdateGunTexture(string currentSelectedGun)
    {
        foreach (GunsTextures gun in gunsTexture)
        {

            if (gun.GunName.Equals(currentSelectedGun))
            {
                if (PlayerPrefs.GetString(currentSelectedGun + "_Skin").Equals("ApplySkin"))
                {

                    for (int i = 0; i < gun.Mat_Ref.Length; i++)
                    {
                        // Assigning mainTexture changes the material object itself, so every
                        // renderer sharing it shows the new texture.
                        gun.Mat_Ref[i].mainTexture = gun.SkinTexture[i];   
                    }
                }
                else
                {
                    for (int i = 0; i < gun.Mat_Ref.Length; i++)
                    {
                        gun.Mat_Ref[i].mainTexture = gun.DefaultTexture[i];
                    }
                }
            }
        }
    }


    /// <summary>
    /// Closes this skin page and returns to the store panel.
    /// </summary>
    public void DisableThis() {
		ref_ButtonClickActions.click();
		gameObject.SetActive (false);
		StorePanel.SetActive (true);
    }
}
