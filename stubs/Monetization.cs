// Stand-in for Unity Ads (UnityEngine.Monetization), a service that is not rebuilt: once initialised an
// ad placement is always ready, and showing it calls back at once as finished.
namespace UnityEngine.Monetization
{
    public enum ShowResult { Failed, Skipped, Finished }

    public delegate void ShowAdFinishCallback(ShowResult result);

    public class PlacementContent { }

    public class ShowAdPlacementContent : PlacementContent
    {
        public void Show(ShowAdFinishCallback finishCallback)
        {
            Monetization.adsShown++;
            finishCallback?.Invoke(ShowResult.Finished);
        }
    }

    public static class Monetization
    {
        public static string gameId { get; private set; }
        /// <summary>How many ads were shown in this run.</summary>
        public static int adsShown;
        public static void Initialize(string id, bool testMode) { gameId = id; }
        public static bool IsReady(string placementId) => gameId != null;
        public static PlacementContent GetPlacementContent(string placementId) => gameId != null ? new ShowAdPlacementContent() : null;
    }
}
