using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Treasure room after a boss's first clear. LevelManager did not raise "maxlevelcleared" for that
/// clear, so the glove, the progress and the next level are awarded here on leaving.
/// </summary>
public class BonusManager : MonoBehaviour
{
    public static BonusManager instance;

    bool isAwarded;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Bosses 9, 19, 29 and 39 give gloves 1 to 4; the last level gives the glove at
    /// gloves.Count - 2. These are the keys LevelManager.CheckIsBossStageFirstClear reads.
    /// </summary>
    void Award()
    {
        if (isAwarded)
        {
            return;
        }
        isAwarded = true;

        int level = LevelManager.current_level;
        int gloveIndex;
        if ((level - 9) % 10 == 0)
        {
            gloveIndex = level / 9;
        }
        else
        {
            gloveIndex = SaveLoadManager.instance.gloveData.gloves.Count - 2;
        }
        PlayerPrefs.SetInt("glove" + gloveIndex, 1);

        if (level + 1 > PlayerPrefs.GetInt("maxlevelcleared"))
        {
            PlayerPrefs.SetInt("maxlevelcleared", level + 1);
        }

        string nextStarsKeyName = "level" + (level + 1) + "stars";
        if (!PlayerPrefs.HasKey(nextStarsKeyName))
        {
            PlayerPrefs.SetInt(nextStarsKeyName, 0);
        }
    }

    public void DoQuit()
    {
        Award();
        GUILoadingScreen.instance.DoAddItemToLoad(() => {
            SceneManager.LoadScene("2a_LEVELSELECT");
        });
        GUILoadingScreen.instance.DoActivate();
    }

    public void DoEndDemo()
    {
        Award();
        Application.Quit();
    }
}
