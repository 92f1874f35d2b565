using System;
using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// Rewarded video through AdMob; callers use DGSingleton&lt;AdMobScript&gt;.Instance.ShowRewardVideo.
/// An ad is requested at once and again after each showing, so one is usually ready.
/// </summary>
public class AdMobScript : DGSingleton<AdMobScript>
{
    // Google's sample rewarded-video unit.
    const string AD_UNIT_ID = "ca-app-pub-3940256099942544/5224354917";

    Action m_onRewarded;
    bool m_isRewarded;

    void Awake()
    {
        RewardBasedVideoAd.Instance.OnAdRewarded += HandleRewarded;
        RewardBasedVideoAd.Instance.OnAdClosed += HandleClosed;
        RequestAd();
    }

    void OnDestroy()
    {
        RewardBasedVideoAd.Instance.OnAdRewarded -= HandleRewarded;
        RewardBasedVideoAd.Instance.OnAdClosed -= HandleClosed;
    }

    void RequestAd()
    {
        RewardBasedVideoAd.Instance.LoadAd(new AdRequest.Builder().Build(), AD_UNIT_ID);
    }

    /// <summary>
    /// onRewarded runs when a video was watched to its reward and closed; onUnavailable runs at
    /// once when no video is loaded.
    /// </summary>
    public void ShowRewardVideo(Action onRewarded, Action onUnavailable)
    {
        if (!RewardBasedVideoAd.Instance.IsLoaded())
        {
            // Nothing to show now; one is asked for the next time.
            RequestAd();
            if (onUnavailable != null)
                onUnavailable();
            return;
        }

        m_onRewarded = onRewarded;
        m_isRewarded = false;
        RewardBasedVideoAd.Instance.Show();
    }

    void HandleRewarded(object sender, Reward reward)
    {
        m_isRewarded = true;
    }

    void HandleClosed(object sender, EventArgs args)
    {
        // The reward is granted once the video has closed, back in the game; closing early grants
        // nothing.
        Action onRewarded = m_onRewarded;
        m_onRewarded = null;
        bool isRewarded = m_isRewarded;
        m_isRewarded = false;

        RequestAd();
        if (isRewarded && onRewarded != null)
            onRewarded();
    }
}
