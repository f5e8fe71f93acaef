using UnityEngine;

/// <summary>
/// Keeps the save keys that no single screen owns, and holds the glove data.
/// </summary>
public class SaveLoadManager : MonoBehaviour
{
    public static SaveLoadManager instance;

    public GloveData gloveData;

    void Awake()
    {
        instance = this;

        // A level is unlocked when its stars key exists, so the first level needs one from the
        // start.
        if (!PlayerPrefs.HasKey("level0stars"))
        {
            PlayerPrefs.SetInt("level0stars", 0);
        }
    }

    /// <summary>
    /// Marks the level's intro as seen, e.g. level 13 sets "world2level4firsttry".
    /// </summary>
    public void DoSaveLevelIntroCleared(int level)
    {
        PlayerPrefs.SetInt("world" + (level / 10 + 1) + "level" + (level % 10 + 1) + "firsttry", 1);
    }
}
