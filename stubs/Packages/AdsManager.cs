// Stand-in for the ads, billing and analytics package's AdsManager: purchases always answer unpaid,
// rewarded videos finish at once unless rewardedVideoAvailable is off.
using UnityEngine;

public class AdsManager : MonoBehaviour
{
    static AdsManager _instance;

    public static AdsManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<AdsManager>();
            }
            return _instance;
        }
    }

    // A property, so a run can turn it off: call AdsManager AdsManager.set_rewardedVideoAvailable False
    public bool rewardedVideoAvailable { get; set; } = true;
    // What was last asked for, for the host to read.
    public string lastEvent;
    public bool rateUsShown, removeAdsShown;

    public event System.Action<bool, string> OnItemPurchased;
    public event System.Action<RewardVideoResults, RewardType, int> OnRewardedVideoCallBack;

    void Awake()
    {
        _instance = this;
    }

    // No billing here: every purchase answers unpaid.
    public void PurchaseProduct(string productID)
    {
        Debug.Log("AdsManager: purchase " + productID + " not paid");
        if (OnItemPurchased != null)
        {
            OnItemPurchased(false, productID);
        }
    }

    public bool HasRewardedVideo()
    {
        return rewardedVideoAvailable;
    }

    // The video "plays" at once: Finished with the reward asked for, or Failed when none is available.
    public void ShowRewardedVideo(RewardType rewardType, int value)
    {
        RewardVideoResults result = rewardedVideoAvailable ? RewardVideoResults.Finished : RewardVideoResults.Failed;
        Debug.Log("AdsManager: rewarded video " + rewardType + " " + value + " " + result);
        if (OnRewardedVideoCallBack != null)
        {
            OnRewardedVideoCallBack(result, rewardType, value);
        }
    }

    public void SetCanvas(GameObject canvas)
    {
        Debug.Log("AdsManager: canvas " + (canvas != null ? canvas.name : "none"));
    }

    public void ShowRateUsPopUp()
    {
        rateUsShown = true;
        Debug.Log("AdsManager: rate us popup");
    }

    public void ShowRemoveAdsPopUp()
    {
        removeAdsShown = true;
        Debug.Log("AdsManager: remove ads popup");
    }

    public void SetEvent(string eventName)
    {
        lastEvent = eventName;
        Debug.Log("AdsManager: event " + eventName);
    }
}

public enum RewardType
{
    Health,
    Armor,
    Grenades,
    Cash_GunStore,
    Cash,
    UnlockTemp,
    Damage,
    Range,
    Ammo,
    Skin,
}

public enum RewardVideoResults
{
    Finished,
    Skipped,
    Failed,
}
