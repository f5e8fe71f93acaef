/*
 * Shows a video ad through the Monetization API. Start stores the single instance and initializes
 * the service. DoShowAd starts a coroutine that waits for the placement to be ready and then shows
 * it. The finish callback sets the time scale back to 1 and re-enables input on UserInputManager.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Monetization;

public class UnityAdsManager : MonoBehaviour
{
    public static UnityAdsManager instance;
    public bool showAds = true;
    public bool fakeAds = true;
    public string placementId = "video";
    string gameID = "GAME_ID_PLACEHOLDER";

    void Start()
    {
        instance = this;
        // fakeAds is passed as the test-mode flag, so leaving it true requests test ads.
        Monetization.Initialize(gameID, fakeAds);
    }

    void Update()
    {

    }

    public void DoShowAd()
    {
        // With showAds off, no ad is shown and AdFinished never runs, so time scale and input stay
        // as they are.
        if (!showAds) { return; }

        StartCoroutine(ShowAdWhenReady());
    }

    IEnumerator ShowAdWhenReady()
    {
        // Polls every quarter of a real second, as play is paused for the ad, and keeps waiting
        // until the placement reports ready.
        while (!Monetization.IsReady(placementId))
        {
            yield return new WaitForSecondsRealtime(0.25f);
        }

        ShowAdPlacementContent ad = null;
        // The cast gives null if the placement holds some other content type. In that case nothing
        // is shown and AdFinished is not called.
        ad = Monetization.GetPlacementContent(placementId) as ShowAdPlacementContent;

        if (ad != null)
        {
            ad.Show(AdFinished);
        }

    }

    void AdFinished(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
        }
        else if (result == ShowResult.Skipped)
        {
            Debug.LogWarning("The player skipped the video - DO NOT REWARD!");
        }
        else if (result == ShowResult.Failed)
        {
            Debug.LogError("Video failed to show");
        }

        // This runs for every result, including a failed show.
        Time.timeScale = 1;
        UserInputManager.instance.canInput = true;
    }
}
