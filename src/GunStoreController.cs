/*
 * Keeps a single persistent store object that holds per-gun stats and reads and writes store data
 * in PlayerPrefs. The first instance survives scene loads and seeds each gun's "_Time" and "_Skin"
 * keys. Other scripts reach it through the lazy Instance property. The remaining methods read gun
 * time, skin price and grenade count, spend one grenade, and pass a reward callback on to the
 * store UI.
 */
using UnityEngine;
using UnityEngine.UI;

public class GunStoreController : MonoBehaviour {

    #region Public Variables
    public static GunStoreController _Instance = null; 
    [HideInInspector]
    public string[] AllWeapons = { "shotgun", "m4", "mp5", "ak47" };

    [System.Serializable]
    public class GunStats {

        public string GunName = string.Empty;
        public float TotalBuyTime;

        public int CashToBuyTime;
        public int GunSkinPrice;
    }

    public GunStats[] AllGunsStat;

    public int GrenadeCount;
    public int CashToBuyGrenade;

    #endregion Public Varaibles


    #region Private Vriables
    /// <summary>
    /// Static, so it stays set across scene loads; any copy that reaches Awake after the first is
    /// destroyed.
    /// </summary>
    static bool ObjCreated = false;

    #endregion Private Varaibles

    #region Reference

    public GunStoreUICnotroller ref_GunStoreUI;


    public static GunStoreController Instance {

        get {
            if (_Instance == null) {

                // Resolved on first access by searching the scene, since Awake does not assign it.
                _Instance = FindObjectOfType(typeof(GunStoreController)) as GunStoreController;
            }
            return _Instance;
        }
    }

    void Awake() {

        if (ObjCreated == false) {

            DontDestroyOnLoad(this.gameObject);
            ObjCreated = true;
        }
        else {
            // Destroy takes effect at the end of the frame, so this copy still runs
            // SetInitailReferneces below, which writes only missing keys.
            Destroy(this.gameObject);
        }

        SetInitailReferneces();
    }

    void Start() {

        if (ref_GunStoreUI == null) {
            ref_GunStoreUI = FindObjectOfType<GunStoreUICnotroller>();
        }
    }

    #endregion Reference

    void SetInitailReferneces() {

        foreach (GunStats gnStat in AllGunsStat) {

            // The "_Time" key marks first setup: a gun without it starts at 0 seconds with the
            // skin state "NON" (not owned).
            if (PlayerPrefs.HasKey(gnStat.GunName + "_Time") == false) {

                PlayerPrefs.SetFloat(gnStat.GunName + "_Time", 0);
                PlayerPrefs.SetString(gnStat.GunName + "_Skin", "NON");
            }
        }
    }

    #region Store API's 

    public void ConsumeGrenade() {

        int grenadesLeft = GetGrenadeCount();
        // Clamps at zero: 3 becomes 2, while 1, 0 or a missing key (read as 0) all store 0.
        grenadesLeft -= 1;

        if (grenadesLeft > 0) {
            PlayerPrefs.SetInt("GrenadeCount", grenadesLeft);

        }
        else {
            PlayerPrefs.SetInt("GrenadeCount", 0);
        }
    }

    public int GetGrenadeCount() {

        return PlayerPrefs.GetInt("GrenadeCount");
    }

    public float GetGunTime(string GunName) {

        return PlayerPrefs.GetFloat(GunName + "_Time");
    }

    public int GetSkinPrice(string GunName) {

        int skinCost = 0;

        foreach (GunStats gnStat in AllGunsStat) {

            if (gnStat.GunName.Equals(GunName)) {

                // The last matching entry wins; an unknown name returns 0.
                skinCost = gnStat.GunSkinPrice;
            }
        }

        return skinCost;
    }
    #endregion

    #region
    public void OpenRewardVideoCallBack() {

        if (ref_GunStoreUI == null) {
            ref_GunStoreUI = FindObjectOfType<GunStoreUICnotroller>();
        }

        ref_GunStoreUI.OpenEarnedCash();

    }

    #endregion
}
