/*
 * Wraps Unity Ads' rewarded video placement. The constructor initializes the Advertisement SDK if
 * it is not already running and caches whether the placement is ready. ShowRewardedAd plays the
 * video with OnAdResult as its callback, which logs the outcome to analytics, calls the matching
 * callback and then refreshes readiness for the next showing.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using Velrilix.Library.Analog.Events;

/// <summary>
/// Shows Unity Ads' rewarded video and reports its outcome to the callbacks it was created with.
/// </summary>
public class AdsController
{
    private const string GAME_ID = "YOUR_UNITY_ADS_GAME_ID";
    private const string REWARDED_PLACEMENT_ID = "rewardedVideo";

    private Action onComplete;
    private Action onSkipped;
    private Action onFailed;

    /// <summary>
    /// Cached readiness; IsAdReady is only as fresh as the last CheckForReadyAds call.
    /// </summary>
    private bool adReady;

    public AdsController(Action onComplete, Action onSkipped, Action onFailed)
    {
        this.onComplete = onComplete;
        this.onSkipped = onSkipped;
        this.onFailed = onFailed;

        if (!Advertisement.isInitialized)
        {
            // The second argument turns on test mode when the game runs in the editor.
            Advertisement.Initialize(GAME_ID, Application.isEditor);
        }

        CheckForReadyAds();
    }

    public bool IsAdReady
    {
        get { return adReady; }
    }

    public void CheckForReadyAds()
    {
        adReady = Advertisement.IsReady(REWARDED_PLACEMENT_ID);
    }

    public void ShowRewardedAd()
    {
        // The start is logged before Show, whether or not the placement is ready.
        AnalyticsController.LogAdStart();

        ShowOptions options = new ShowOptions();
        options.resultCallback = OnAdResult;
        Advertisement.Show(REWARDED_PLACEMENT_ID, options);
    }

    private void OnAdResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                AnalyticsController.LogAdResponse(AdResponse.Status.Finished);
                // Callbacks may be null, and a null callback is skipped.
                if (onComplete != null) onComplete();
                break;
            case ShowResult.Skipped:
                AnalyticsController.LogAdResponse(AdResponse.Status.Skipped);
                if (onSkipped != null) onSkipped();
                break;
            case ShowResult.Failed:
                AnalyticsController.LogAdResponse(AdResponse.Status.Failed);
                if (onFailed != null) onFailed();
                break;
        }

        CheckForReadyAds();
    }
}
