using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Rates the cleared level from its total score and saves the best stars and score.
/// </summary>
public class ShowStars : MonoBehaviour
{
    public List<GameObject> stars = new List<GameObject>();

    /// <summary>
    /// A clear is one star; reaching the level's two- or three-star benchmark gives two or three.
    /// Invoked by name one second after the level ends, after ShowRank has set totalScore.
    /// </summary>
    public void DoShowStars()
    {
        LevelManager lm = LevelManager.instance;
        Level level = lm.levelsData.levels[LevelManager.current_level];

        int starCount = 1;
        if (lm.totalScore >= level.threeStarBenchMark)
        {
            starCount = 3;
        }
        else if (lm.totalScore >= level.twoStarBenchMark)
        {
            starCount = 2;
        }

        string starsKeyName = "level" + LevelManager.current_level + "stars";
        string scoreKeyName = "level" + LevelManager.current_level + "score";
        PlayerPrefs.SetInt(starsKeyName, Mathf.Max(PlayerPrefs.GetInt(starsKeyName), starCount));
        PlayerPrefs.SetInt(scoreKeyName, Mathf.Max(PlayerPrefs.GetInt(scoreKeyName), lm.totalScore));

        for (int i = 0; i < stars.Count; i++)
        {
            stars[i].SetActive(i < starCount);
        }
    }
}
