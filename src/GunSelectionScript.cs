/*
 * Drives the pre-level weapon picker. On start it either hides the panel and starts with the MP5,
 * or shows buttons whose sprites and labels come from PlayerPrefs unlock and skin values. Picking
 * a gun runs a countdown coroutine on a loading panel, then raises GunSelectionClicked. This
 * component subscribes DisableThis to that event while enabled, so the panel closes and
 * Time.timeScale returns to 1. UpdateAllText reads each gun's remaining time from
 * GunStoreController, writes it as mm:ss into the gun's label and switches buttons with no time
 * left to the unavailable look. Guns map to array slots 0 to 3 in the order Shotgun, MP5, M4,
 * AK47.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GunSelectionScript : MonoBehaviour {

    #region Events

    public delegate void OnGunSelection();
    /// <summary>
    /// Raised at the end of the loading countdown, or straight from Start when the panel is
    /// skipped; OnEnable adds DisableThis to it.
    /// </summary>
    public OnGunSelection GunSelectionClicked;

    public delegate void WeaponTimeExpireed();
    public WeaponTimeExpireed WPN_Expired;

    #endregion Events


    #region Public References


    public Text ShotGunText, MP5Text, M4Text, AK47Text;

    /// <summary>
    /// DefaultSprite, PurchaseSprite and SpriteReference are indexed by slot: 0 Shotgun, 1 MP5, 2
    /// M4, 3 AK47. ChangeSpriteImage relies on this order.
    /// </summary>
    public Sprite[] DefaultSprite;
    public Sprite[] PurchaseSprite;

    /// <summary>
    /// Each image's GameObject name is also the gun name used to build its "_Skin" PlayerPrefs key
    /// in UpdateSprite.
    /// </summary>
    public Image[] SpriteReference;

    [HideInInspector]
    public bool isTimeStart;

    public float CountDownTimer;

    public string currentSelectedGun;

    [HideInInspector]
    public float minutes;
    [HideInInspector]
    public float seconds;

    /// <summary>
    /// Buttons follow the same slot order as the sprite arrays; ButtonsColor[0] is the unavailable
    /// look and ButtonsColor[1] the selectable look.
    /// </summary>
    public Button[] Buttons;
    public Sprite[] ButtonsColor;

    public GameObject LoadingPanel;
    public GameObject GunSelectionPanel;
    public Text LoadingCounter;
    #endregion Public Refrences

    #region Private References
    /// <summary>
    /// Taken from the first button's label in Start only when the panel is shown; otherwise it
    /// keeps Color's default value, which UpdateButtonsColor applies to guns with time left.
    /// </summary>
    Color labelColor;
    /// <summary>
    /// Whole seconds left in the loading countdown.
    /// </summary>
    private int shownCountDown = 5;

    #endregion Private Refrences


    //---------------------------------------
    //              Unity Functions    
    //---------------------------------------

    void Start() {

        // With no stored level progress, or the "NotSet" marker, the panel is hidden and the game
        // starts at once with the MP5, skipping the loading countdown.
        if (!PlayerPrefs.HasKey("Level_Completed") || PlayerPrefs.GetString("Level_Completed").Equals("NotSet")) {

            GunSelectionPanel.SetActive(false);
            currentSelectedGun = "MP5";
            // OnEnable runs before Start and has already subscribed DisableThis, so the event has
            // a handler when it is invoked here.
            StartGameWithSelection();
        }
        else {
            GunSelectionPanel.SetActive(true);
            labelColor = Buttons[0].GetComponentInChildren<Text>().color;
        }

        // Sprites and button states are refreshed in both branches, even when the panel was
        // hidden.
        UpdateSprite();
        SetInitialRefernce();
    }


    void SetInitialRefernce() {

        foreach (Button btn in Buttons) {

            // Each button's GameObject name is its PlayerPrefs key. Any value other than
            // "unlocked", including a missing key, disables the button.
            if (PlayerPrefs.GetString(btn.gameObject.name).Equals("unlocked")) {

                btn.GetComponent<Image>().sprite = ButtonsColor[1];
                btn.GetComponentInChildren<Text>().text = "Select Gun";
            }
            else {

                btn.GetComponent<Image>().sprite = ButtonsColor[0];
                btn.GetComponentInChildren<Text>().text = "Not Available";

                btn.interactable = false;
            }
        }
    }


    void UpdateSprite() {

        foreach (Image img in SpriteReference) {
            // "ApplySkin" is the stored state for an equipped skin; every other value, or no key
            // at all, shows the default sprite.
            if (PlayerPrefs.GetString(img.name + "_Skin").Equals("ApplySkin")) {
                ChangeSpriteImage(img.name, "Buy");
            }
            else {
                ChangeSpriteImage(img.name, "default");
            }
        }
    }

    /// <summary>
    /// Only the four known names change a sprite; any other name falls through both switches and is
    /// ignored.
    /// </summary>
    void ChangeSpriteImage(string GunName, string SkinType) {

        print("GunName" + GunName);

        if (SkinType.Equals("Buy")) {

            switch (GunName) {

                case "Shotgun":
                    SpriteReference[0].sprite = PurchaseSprite[0];
                    break;
                case "MP5":
                    SpriteReference[1].sprite = PurchaseSprite[1];
                    break;
                case "M4":
                    SpriteReference[2].sprite = PurchaseSprite[2];
                    break;
                case "AK47":
                    SpriteReference[3].sprite = PurchaseSprite[3];
                    break;
            }
        }
        else {
            switch (GunName) {

                case "Shotgun":
                    SpriteReference[0].sprite = DefaultSprite[0];
                    break;
                case "MP5":
                    SpriteReference[1].sprite = DefaultSprite[1];
                    break;
                case "M4":
                    SpriteReference[2].sprite = DefaultSprite[2];
                    break;
                case "AK47":
                    SpriteReference[3].sprite = DefaultSprite[3];
                    break;
            }
        }
    }

    void OnEnable() {
        // Paired with the removal in OnDisable, so a disabled instance is not called and
        // re-enabling does not add the handler twice.
        GunSelectionClicked += DisableThis;
    }


    void OnDisable() {
        GunSelectionClicked -= DisableThis;
    }

    /// <summary>
    /// Takes a gun name. Only a name found in GunStoreController's AllGunsStat is accepted; an
    /// unknown name does nothing.
    /// </summary>
    public void SelectGun(string GunName) {

        foreach (GunStoreController.GunStats GStats in GunStoreController.Instance.AllGunsStat) {

            if (GStats.GunName.Equals(GunName)) {

                currentSelectedGun = GStats.GunName;

                // Each matching entry starts its own countdown coroutine.
                StartCoroutine(LoadingStart());
            }
        }
    }


    void StartGameWithSelection() {

        GunSelectionClicked();
    }

    IEnumerator LoadingStart() {

        // Counts from 6 to 0 on Time.deltaTime. The int cast truncates, so 5.7 shows "5", and the
        // last second, below 1.0, shows "Let's Go". This loop and WaitForSeconds both use scaled
        // time, so they advance only while Time.timeScale is above zero.
        float countDown = 6;

        LoadingPanel.SetActive(true);

        while (countDown > 0)
        {
            countDown = Mathf.MoveTowards(countDown, 0, Time.deltaTime);

            shownCountDown= (int)countDown;
            if (shownCountDown == 0)
            {
                LoadingCounter.text = "Let's Go";
            }
            else
            {
                LoadingCounter.text = shownCountDown.ToString();
            }
            yield return null;
        }

        yield return new WaitForSeconds(1.5f);

        // Fires DisableThis through the subscription made in OnEnable, after a 1.5 second pause on
        // the final label.
        GunSelectionClicked();

        yield return null;
    }


    public void DisableThis() {
        // Restores normal time flow as the picker closes.
        Time.timeScale = 1;
        GunSelectionPanel.SetActive(false);
    }


    /// <summary>
    /// For each gun, the stored remaining time goes through UpdateTimerText, which writes the label
    /// and updates the button.
    /// </summary>
    public void UpdateAllText() {

        foreach (GunStoreController.GunStats GStats in GunStoreController.Instance.AllGunsStat) {

            float time = GunStoreController.Instance.GetGunTime(GStats.GunName);

            UpdateTimerText(GStats.GunName, time);
        }
    }

    void UpdateTimerText(string GunName, float CountDown) {

        // For example, 754.3 seconds gives minutes 12 and seconds 34, shown as "12:34"; 65 seconds
        // gives "01:05".
        float minutes = Mathf.Floor(CountDown / 60f);
        // Whole seconds, so 59.6 shows as ":59" and never ":60".
        float seconds = Mathf.Floor(CountDown % 60f);

        string timer = string.Empty;

        // Values 0 through 9 get a leading zero, so both fields stay two digits while under ten
        // minutes.
        if (Mathf.Round(minutes) >= 0 && Mathf.Round(minutes) < 10) {
            timer = "0" + Mathf.Round(minutes);
        }
        else {
            timer = Mathf.Round(minutes).ToString();
        }

        if (Mathf.Round(seconds) >= 0 && Mathf.Round(seconds) < 10) {
            timer = timer + ":0" + Mathf.Round(seconds);
        }
        else {
            timer = timer + ":" + Mathf.Round(seconds);
        }

        // Calls the string overload, which picks the label by gun name.
        UpdateAllText(GunName, timer);

        UpdateButtonsColor(GunName, CountDown);
    }


    /// <summary>
    /// Routes preformatted time text to the label of the named gun; other names are ignored.
    /// </summary>
    public void UpdateAllText(string GunName, string time) {

        switch (GunName) {

            case "Shotgun":
                UpdateShoGunText(time);
                break;
            case "M4":
                UpdateM4Text(time);
                break;
            case "MP5":
                UpdateMP5Text(time);
                break;
            case "AK47":
                UpdateAK47Text(time);
                break;
        }
    }

    /// <summary>
    /// The case labels pick the button index, so Buttons must follow the same slot order as the
    /// sprite arrays.
    /// </summary>
    public void UpdateButtonsColor(string GunName, float time) {

        switch (GunName) {

            case "Shotgun":

                // Zero or negative remaining time marks the gun "not available" and stops its
                // button; time left does not re-enable a locked gun's button.
                if (time <= 0) {
                    Buttons[0].GetComponent<Image>().sprite = ButtonsColor[0];
                    Buttons[0].GetComponentInChildren<Text>().text = "not available";
                    Buttons[0].interactable = false;
                    Buttons[0].GetComponentInChildren<Text>().color = Color.white;
                }
                else {
                    Buttons[0].GetComponent<Image>().sprite = ButtonsColor[1];
                    Buttons[0].GetComponentInChildren<Text>().text = "Select Gun";
                    Buttons[0].GetComponentInChildren<Text>().color = labelColor;
                }
                break;
            case "MP5":

                if (time <= 0) {
                    Buttons[1].GetComponent<Image>().sprite = ButtonsColor[0];
                    Buttons[1].GetComponentInChildren<Text>().text = "not available";
                    Buttons[1].interactable = false;
                    Buttons[1].GetComponentInChildren<Text>().color = Color.white;
                }
                else {
                    Buttons[1].GetComponent<Image>().sprite = ButtonsColor[1];
                    Buttons[1].GetComponentInChildren<Text>().text = "Select Gun";
                    Buttons[1].GetComponentInChildren<Text>().color = labelColor;
                }


                break;
            case "M4":

                if (time <= 0) {
                    Buttons[2].GetComponent<Image>().sprite = ButtonsColor[0];
                    Buttons[2].GetComponentInChildren<Text>().text = "not available";
                    Buttons[2].interactable = false;
                    Buttons[2].GetComponentInChildren<Text>().color = Color.white;
                }
                else {
                    Buttons[2].GetComponent<Image>().sprite = ButtonsColor[1];
                    Buttons[2].GetComponentInChildren<Text>().text = "Select Gun";
                    Buttons[2].GetComponentInChildren<Text>().color = labelColor;
                }

                break;
            case "AK47":

                if (time <= 0) {
                    Buttons[3].GetComponent<Image>().sprite = ButtonsColor[0];
                    Buttons[3].GetComponentInChildren<Text>().text = "not available";
                    Buttons[3].interactable = false;
                    Buttons[3].GetComponentInChildren<Text>().color = Color.white;
                }
                else {
                    Buttons[3].GetComponent<Image>().sprite = ButtonsColor[1];
                    Buttons[3].GetComponentInChildren<Text>().text = "Select Gun";
                    Buttons[3].GetComponentInChildren<Text>().color = labelColor;
                }
                break;
        }
    }

    /// <summary>
    /// Each label reads "REMAINING " followed by the mm:ss text.
    /// </summary>
    public void UpdateShoGunText(string time) {

        ShotGunText.text = "REMAINING " + time;

    }


    public void UpdateMP5Text(string time) {

        MP5Text.text = "REMAINING " + time;

    }


    public void UpdateM4Text(string time) {

        M4Text.text = "REMAINING " + time;

    }

    public void UpdateAK47Text(string time) {

        AK47Text.text = "REMAINING " + time;

    }

}
