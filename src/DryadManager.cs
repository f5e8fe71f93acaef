using UnityEngine;

/// <summary>
/// Shows the dryad by chance; once she has shown, an ad is owed when the player leaves the level.
/// </summary>
public class DryadManager : MonoBehaviour
{
    public static DryadManager instance;

    public GameObject dryad;

    [HideInInspector]
    public bool isDryadActive;

    [HideInInspector]
    public bool willPlayAd;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Rolls 1 to 100; a roll at or below chance shows the dryad, so 5 is a 5 percent chance.
    /// </summary>
    public void DoSpawnDryad(int chance)
    {
        if (Random.Range(0, 100) + 1 <= chance)
        {
            dryad.SetActive(true);
            isDryadActive = true;
            willPlayAd = true;
        }
    }

    /// <summary>
    /// Pauses play and input for the ad; UnityAdsManager.AdFinished puts both back.
    /// </summary>
    public void DoShowAd()
    {
        Time.timeScale = 0;
        UserInputManager.instance.canInput = false;
        willPlayAd = false;
        UnityAdsManager.instance.DoShowAd();
    }
}
