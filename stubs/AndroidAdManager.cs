// Stand-in for the Android ads and analytics bridge (interstitials, banners, analytics events): prints each call.
using System;
using UnityEngine;

/// <summary>
/// Made at first use; no scene object holds it.
/// </summary>
public class AndroidAdManager
{
    public enum TDEventType { TD_OtherEvent }

    public enum OPPOID { ENTER_SKILLSETINGS_AD, EXIT_SKILLSETINGS_AD }

    private static AndroidAdManager instance;

    public static AndroidAdManager Instance
    {
        get
        {
            if (instance == null)
                instance = new AndroidAdManager();
            return instance;
        }
    }

    /// <summary>
    /// A rewarded ad is always available.
    /// </summary>
    public bool showAdCoin()
    {
        return true;
    }

    /// <summary>
    /// No banner is shown.
    /// </summary>
    public bool ShowBanner()
    {
        return false;
    }

    public void TDonEvent(TDEventType type, string label)
    {
        Debug.Log("Ads: event " + type + " " + label);
    }

    public void SendOPPOID(int id)
    {
        Debug.Log("Ads: OPPO id " + id);
    }

    public void SendOPPOID(OPPOID id)
    {
        Debug.Log("Ads: OPPO id " + id);
    }

    public void ShowToast(string text)
    {
        Debug.Log("Ads: toast " + text);
    }

    /// <summary>
    /// The ad counts as watched at once: onComplete runs, onFail never does.
    /// </summary>
    public void ShowInterstitialAd(Action onComplete, Action onFail)
    {
        Debug.Log("Ads: interstitial shown");
        if (onComplete != null)
            onComplete();
    }

    public void Show2NInterstitialAd()
    {
        Debug.Log("Ads: 2N interstitial shown");
    }
}
