using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

/// <summary>
/// The start: plays one level on a new install as a player would, through the game's own classes,
/// and prints what the player sees. Its argument is the level's index, world * 10 + level (default 0,
/// level 1-1; bosses at 9, 19, 29, 39 and 40).
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Install();
        LevelManager.current_level = args.Length > 0 ? int.Parse(args[0]) : 0;
        SceneManager.LoadScene(Scenes.Game);
        var level = LevelManager.instance;
        var data = Scenes.levelData.levels[LevelManager.current_level];
        Console.WriteLine($"Level {LevelManager.current_level / 10 + 1}-{LevelManager.current_level % 10 + 1}: {data.monsterName}, {data.targetGold} gold in {data.duration} s");

        var shown = "";
        for (var frame = 0; frame < 60 * 300 && level.state != LevelManager.State.END2; frame++)
        {
            PlayOneMove(level);
            var seen = $"{level.TimeDisplay.text}  gold {level.GoldDisplay.text}  combo {ComboManager.instance.GetCurrentCombo()}  {level.state}";
            if (seen.Substring(0, 5) != shown.PadRight(5).Substring(0, 5) || !shown.EndsWith(level.state.ToString()))
            {
                Console.WriteLine(seen);
                shown = seen;
            }
        }
        Host.Run(1.5f);

        var won = level.current_gold >= level.gold_quota;
        var n = LevelManager.current_level;
        Console.WriteLine(won ? "WIN" : "LOSE");
        Console.WriteLine($"scores: time {level.timeScore}, craze {level.crazeScore}, total {level.totalScore}");
        Console.WriteLine($"stars: {PlayerPrefs.GetInt("level" + n + "stars")}, best score {PlayerPrefs.GetInt("level" + n + "score")}");
        foreach (var key in new[] { "level" + (n + 1) + "stars", "maxlevelcleared", "world" + (n / 10 + 1) + "level" + (n % 10 + 1) + "firsttry" })
        {
            Console.WriteLine($"  {key} = {(PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key).ToString() : "(none)")}");
        }
    }

    /// <summary>
    /// One frame of play: closes a tutorial, wears down a sabotage, or taps the first real coin that
    /// can be picked.
    /// </summary>
    static void PlayOneMove(LevelManager level)
    {
        if (TutorialManager.instance.isActive)
        {
            TutorialManager.instance.DoDeactivate();
        }
        var wheel = Object.FindObjectOfType<SabotageWheel>();
        if (wheel && (wheel.currentSpinState == SabotageWheel.SpinState.Ready || wheel.currentSpinState == SabotageWheel.SpinState.Spinning))
        {
            wheel.DoClickWheel();
        }
        var sigils = Object.FindObjectsOfType<RitualSigil>();
        var skull = Object.FindObjectsOfType<HackSkull>().FirstOrDefault(s => !s.GetComponent<Animator>().GetBool("destroy"));
        var coin = Object.FindObjectsOfType<CoinNew>().FirstOrDefault(c => c.canTap && c.type == CoinNew.Type.REAL && OnTop(c));
        if (sigils.Length > 0)
        {
            Host.Frame(sigils.Select(s => Engine.TouchAt(s.transform.position, TouchPhase.Began)).ToArray());
            Host.Frame(sigils.Select(s => Engine.TouchAt(s.transform.position, TouchPhase.Ended)).ToArray());
        }
        else if (skull)
        {
            Host.Tap(skull.transform.position);
        }
        else if (level.isSabotaged)
        {
            Host.Tap(new Vector3(540, 960));
        }
        else if (coin && level.state == LevelManager.State.RUNNING)
        {
            Host.Tap(coin.transform.position);
        }
        else
        {
            Host.Frame();
        }
    }

    /// <summary>True when a touch on the loot would reach it, not something lying over it.</summary>
    static bool OnTop(Loot loot)
    {
        var ray = Camera.main.ScreenPointToRay(loot.transform.position);
        return Physics.Raycast(ray, out var hit, 9999, UserInputManager.instance.threeDLayer) && hit.transform == loot.transform;
    }
}
