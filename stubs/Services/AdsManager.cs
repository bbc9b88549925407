// Stand-in for the ad, in-app billing and analytics service (AdsManager): analytics, banners,
// interstitials and pop-ups only log; a purchase always answers unpaid; a rewarded video is
// reported as watched; scenes load through SceneManager.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// What a rewarded video grants.
/// </summary>
public enum RewardType
{
    Cash,
    InventoryItem
}

/// <summary>
/// How a rewarded video ended. Callers test success under either name, so both share one value.
/// </summary>
public enum RewardVideoResults
{
    RewardVideoShowSucceeded,
    Completed = RewardVideoShowSucceeded
}

/// <summary>
/// The ad, billing and analytics service.
/// </summary>
public class AdsManager : MonoBehaviour
{
    #region Instance
    private static AdsManager _instance;

    /// <summary>
    /// The service in the scene; when there is none, one is created and kept across scenes.
    /// </summary>
    public static AdsManager Instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType<AdsManager>();
            }
            if (!_instance)
            {
                _instance = new GameObject("AdsManager").AddComponent<AdsManager>();
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }
    #endregion

    /// <summary>
    /// The service's test mode; off.
    /// </summary>
    public bool TestMode;

    /// <summary>
    /// Raised with the result and the product id when a purchase ends.
    /// </summary>
    public event Action<bool, string> OnItemPurchased;

    /// <summary>
    /// Raised with the result, the reward type and the reward amount when a rewarded video ends.
    /// </summary>
    public event Action<RewardVideoResults, RewardType, int> OnRewardedVideoCallBack;

    private GameObject canvas;

    #region Analytics
    public void CustomEvent(string eventName)
    {
        Debug.Log("Analytics event: " + eventName);
    }

    public void SetEvent(string eventName)
    {
        Debug.Log("Analytics event: " + eventName);
    }

    public void SetEventWithParam(string eventName, string parameter, int value = 0)
    {
        Debug.Log("Analytics event: " + eventName + " / " + parameter + " = " + value);
    }

    public void SetScreenName(string screenName)
    {
        Debug.Log("Analytics screen: " + screenName);
    }
    #endregion

    #region Ads
    public void ShowBannerTop()
    {
        Debug.Log("Ads: banner at the top");
    }

    public void ShowRemoveAdsPopUp()
    {
        Debug.Log("Ads: remove-ads pop-up");
    }

    public void OnGameComplete()
    {
        Debug.Log("Ads: interstitial on game complete");
    }

    public void OnGameFail()
    {
        Debug.Log("Ads: interstitial on game fail");
    }

    public void OnGamePause()
    {
        Debug.Log("Ads: interstitial on game pause");
    }

    public void OnHomeButton()
    {
        Debug.Log("Ads: interstitial on home button");
    }

    public void OnReplayButton()
    {
        Debug.Log("Ads: interstitial on replay button");
    }

    /// <summary>
    /// Shows a rewarded video and reports it watched through OnRewardedVideoCallBack.
    /// </summary>
    public void ShowRewardedVideo(RewardType rewardType, int amount)
    {
        Debug.Log("Ads: rewarded video watched, reward " + rewardType + " " + amount);
        if (OnRewardedVideoCallBack != null)
        {
            OnRewardedVideoCallBack(RewardVideoResults.RewardVideoShowSucceeded, rewardType, amount);
        }
    }
    #endregion

    #region Purchases
    /// <summary>
    /// Starts a purchase; it always ends unpaid, reported through OnItemPurchased.
    /// </summary>
    public void PurchaseProduct(string sku)
    {
        Debug.Log("Billing: " + sku + " not paid");
        if (OnItemPurchased != null)
        {
            OnItemPurchased(false, sku);
        }
    }

    /// <summary>
    /// The store price of a product; "-- --" as no store price is known.
    /// </summary>
    public string GetLocalizedPrice(string sku)
    {
        return "-- --";
    }
    #endregion

    #region Scenes, canvas and pop-ups
    public void LoadScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }

    /// <summary>
    /// Keeps the canvas that full-screen and banner promotions are shown on.
    /// </summary>
    public void SetCanvas(GameObject canvas)
    {
        this.canvas = canvas;
    }

    public GameObject GetCanvas()
    {
        return canvas;
    }

    /// <summary>
    /// Shows a message pop-up; onClose would run when it is dismissed.
    /// </summary>
    public void ShowPopUp(string title, string heading, string positive, string negative, string detail, Action onClose)
    {
        Debug.Log("Pop-up " + title + ": " + heading + " - " + detail + " [" + positive + "] [" + negative + "]");
    }
    #endregion
}
