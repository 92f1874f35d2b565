using System;
using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// Full-screen ad shown between plays (every fifth retry, and on leaving for the title). An ad is
/// requested at once and again after each showing.
/// </summary>
public class InterstitialExitAds : MonoBehaviour
{
    private static InterstitialExitAds _instance;

    /// <summary>
    /// Finds one in the scene or makes one that is kept across scenes, so callers never get null.
    /// </summary>
    public static InterstitialExitAds Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<InterstitialExitAds>();
                if (!_instance)
                {
                    GameObject obj = new GameObject(typeof(InterstitialExitAds).ToString());
                    _instance = obj.AddComponent<InterstitialExitAds>();
                    DontDestroyOnLoad(obj);
                }
            }
            return _instance;
        }
    }

    // Google's sample interstitial unit.
    const string AD_UNIT_ID = "ca-app-pub-3940256099942544/1033173712";

    InterstitialAd m_interstitial;

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        RequestAd();
    }

    void OnDestroy()
    {
        if (m_interstitial != null)
        {
            m_interstitial.Destroy();
            m_interstitial = null;
        }
    }

    void RequestAd()
    {
        // An interstitial shows once, so each request makes a new one.
        if (m_interstitial != null)
        {
            m_interstitial.Destroy();
        }
        m_interstitial = new InterstitialAd(AD_UNIT_ID);
        m_interstitial.OnAdClosed += HandleClosed;
        m_interstitial.LoadAd(new AdRequest.Builder().Build());
    }

    /// <summary>
    /// Shows the loaded ad; with none loaded nothing shows and a new one is asked for.
    /// </summary>
    public void Show()
    {
        if (m_interstitial != null && m_interstitial.IsLoaded())
        {
            m_interstitial.Show();
        }
        else
        {
            RequestAd();
        }
    }

    void HandleClosed(object sender, EventArgs args)
    {
        RequestAd();
    }
}
