using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in is one static world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game's scenes the way the example does, for the tests.</summary>
static class Play
{
    /// <summary>A new install with the game scene loaded at the level, before its first frame.</summary>
    public static LevelManager Load(int level)
    {
        Scenes.Install();
        LevelManager.current_level = level;
        SceneManager.LoadScene(Scenes.Game);
        return LevelManager.instance;
    }

    /// <summary>Loads the level and plays its intro and countdown until the clock runs, with no
    /// tutorial showing (the tutorials already seen).</summary>
    public static LevelManager Running(int level)
    {
        var lm = Load(level);
        foreach (var name in new[] { "howtoplay", "craze", "coin", "gem", "fakecoin", "chest", "deathchest", "labchest", "chestsea", "chestvolcano", "coinvv", "coinll", "bomb", "slime", "slimecoin", "force", "heat" })
        {
            PlayerPrefs.SetInt("tutorial" + name, 1);
        }
        for (var i = 0; i < 600 && lm.state != LevelManager.State.RUNNING; i++)
        {
            Host.Frame();
        }
        Assert.Equal(LevelManager.State.RUNNING, lm.state);
        return lm;
    }

    /// <summary>A loot of the prefab, landed on the board at the point and ready to be tapped.</summary>
    public static T Spawn<T>(GameObject prefab, float x = 540, float y = 800) where T : Component
    {
        var go = Object.Instantiate(prefab);
        go.transform.position = new Vector3(x, y, 0);
        go.transform.SetParent(LevelManager.instance.spawnPool);
        var loot = go.GetComponent<Loot>();
        if (loot)
        {
            LevelManager.instance.loots.Add(loot);
        }
        return go.GetComponent<T>();
    }

    /// <summary>Frames until the condition holds (at most the given seconds of real time).</summary>
    public static void Until(System.Func<bool> condition, float seconds = 120)
    {
        for (var t = 0f; t < seconds && !condition(); t += 1f / 60f)
        {
            Host.Frame();
        }
        Assert.True(condition());
    }

    public static T Find<T>() where T : Object => Object.FindObjectOfType<T>();
    public static T[] FindAll<T>() where T : Object => Object.FindObjectsOfType<T>();
}
