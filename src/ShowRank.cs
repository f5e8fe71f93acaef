using UnityEngine;

/// <summary>
/// Works out the level's scores at the end and shows the results panel.
/// </summary>
public class ShowRank : MonoBehaviour
{
    public GameObject resultsPanel;

    /// <summary>
    /// timeScore is the whole seconds left, crazeScore the whole seconds spent in craze, and
    /// totalScore the gold plus both.
    /// </summary>
    public void DoShowRank()
    {
        LevelManager lm = LevelManager.instance;
        lm.timeScore = Mathf.Max(0, (int)(lm.time_limit - lm.current_time));
        lm.crazeScore = (int)lm.crazeDuration;
        lm.totalScore = lm.current_gold + lm.timeScore + lm.crazeScore;

        resultsPanel.SetActive(true);
    }
}
