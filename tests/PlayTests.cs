/*
 * Checks in-level play. Quiet starts a level through Play.Running, sets the spawn interval to 50
 * and destroys the loot already on the board, so each test places its own loot with Play.Spawn at
 * chosen points and taps or holds it. Tests then read gold, combo, heat, spawn interval and saved
 * PlayerPrefs, and Break supplies the gesture each chest type needs so that gestures are shared
 * across tests.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests
{
    static readonly Vector3 Mid = new Vector3(540, 800);

    /// <summary>
    /// The interval of 50 is the value that tests later expect restored after loot craze or the
    /// slime.
    /// </summary>
    static LevelManager Quiet(int level)
    {
        var lm = Play.Running(level);
        lm.currentLevelData.spawnInterval = 50;
        // Looping over a copy keeps the loop valid if destroying a loot removes it from lm.loots.
        foreach (var loot in lm.loots.ToArray())
        {
            loot.DoDestroy();
        }
        Host.Frame();
        return lm;
    }

    static GameObject ChestOf(int level) => Scenes.levelData.levels[level].chestPrefab;

    static int Combo => ComboManager.instance.GetCurrentCombo();

    static void Tap(Component c) => Host.Tap(c.transform.position);

    static void Taps(Component c, int n)
    {
        for (var i = 0; i < n; i++)
        {
            Tap(c);
        }
    }

    static void Pick(GameObject coin, float x) => Tap(Play.Spawn<CoinNew>(coin, x));

    /// <summary>
    /// Sends Began, then one Stationary frame per 1/60 second for the given time (about 96 frames
    /// for 1.6 seconds), then Ended, all at the component's position.
    /// </summary>
    static void Hold(Component c, float seconds)
    {
        var p = c.transform.position;
        Host.Frame(Engine.TouchAt(p, TouchPhase.Began));
        for (var t = 0f; t < seconds; t += 1f / 60f)
        {
            Host.Frame(Engine.TouchAt(p, TouchPhase.Stationary));
        }
        Host.Frame(Engine.TouchAt(p, TouchPhase.Ended));
    }

    /// <summary>
    /// Returns the name of the texture on the child mesh's material, or null when there is none;
    /// the lab chest's light is read through it.
    /// </summary>
    static string Lit(Loot chest) => chest.GetComponentInChildren<MeshRenderer>().material.mainTexture?.name;

    static ParticleSystem[] Effects(string name) => Play.FindAll<ParticleSystem>().Where(p => p.name == name + "(Clone)").ToArray();

    static int Count(string name) => Play.FindAll<CoinNew>().Count(c => c.name == name + "(Clone)");

    /// <summary>
    /// Plain chests take 10 taps, sea chests a 1.6 second hold, and volcano chests 4 taps and then
    /// the hold. Every other type takes ten taps, each waiting for the "greenTexture" light, and a
    /// death chest first takes 6 plain taps. If the light never turns green, Until fails the test.
    /// </summary>
    static void Break(Loot chest)
    {
        switch (chest)
        {
            case Chest _: Taps(chest, 10); break;
            case Chest_SeaChest _: Hold(chest, 1.6f); break;
            case Chest_VolcanoChest _: Taps(chest, 4); Hold(chest, 1.6f); break;
            default:
                if (chest is Chest_DeathChest)
                {
                    Taps(chest, 6);
                }
                for (var i = 0; i < 10; i++)
                {
                    Play.Until(() => Lit(chest) == "greenTexture");
                    Tap(chest);
                }
                break;
        }
    }

    [Fact]
    public void TimeRunningOutLosesWithoutSavingProgress()
    {
        var lm = Quiet(0);
        lm.DoActivateSabotage();
        // Level 0's time limit is assumed to be 30 seconds here, so the loss is expected within
        // one second.
        lm.current_time = 29.9f;
        Play.Until(() => lm.state == LevelManager.State.LOSE, 1);
        Assert.Equal("00:00:00", lm.TimeDisplay.text);
        Assert.False(UserInputManager.instance.canInput);
        Host.Frame();
        Assert.Equal(LevelManager.State.END2, lm.state);
        Assert.True(lm.animations.losePanel.activeSelf);
        Assert.False(lm.animations.winPanel.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("level0stars"));
        // A loss must save nothing new: level0stars reads 0 and no score, next-level or
        // maxlevelcleared key exists.
        Assert.False(PlayerPrefs.HasKey("level0score") || PlayerPrefs.HasKey("level1stars") || PlayerPrefs.HasKey("maxlevelcleared"));
    }

    [Fact]
    public void RealPicksAddValueTimesComboToTheGold()
    {
        var lm = Quiet(0);
        var first = Play.Spawn<CoinNew>(Scenes.coin, 300);
        var second = Play.Spawn<CoinNew>(Scenes.coin, 700);
        (first.value, second.value) = (3, 5);
        Tap(first);
        Tap(second);
        Assert.Equal(2, Combo);
        Assert.Equal(13, lm.current_gold);
        Assert.Equal("0013 / 0100", lm.GoldDisplay.text);
    }

    [Fact]
    public void FakePickBreaksTheComboAndGivesNoGold()
    {
        // Two real coins give 1 + 2 = 3; the fake resets the combo to 0 and keeps the gold. The
        // break display is gone after 1.1 seconds, and the next coin starts at combo 1, giving 4.
        var lm = Quiet(0);
        Pick(Scenes.coin, 300);
        Pick(Scenes.coin, 400);
        Pick(Scenes.fakeCoin, 500);
        Assert.Equal((0, 3), (Combo, lm.current_gold));
        Assert.True(ComboManager.instance.breakSprite.activeSelf && ComboManager.instance.ComboDisplay.activeSelf);
        Host.Run(1.1f);
        Assert.False(ComboManager.instance.ComboDisplay.activeSelf);
        Pick(Scenes.coin, 700);
        Assert.Equal(4, lm.current_gold);
    }

    [Fact]
    public void HotPickHeatsTheVolcanoAndACooledCoinIsReal()
    {
        // On the volcano level, a hot coin adds 80 heat and no gold, and it does not vibrate while
        // "vibrate" is 0. Once hotDuration has passed the coin is real without fire, and picking
        // it gives 1 gold with the heat back at 0. With ignoreHeat, a hot coin counts as real at
        // combo 2, giving 3.
        var lm = Quiet(30);
        PlayerPrefs.SetInt("vibrate", 0);
        var vibrations = Handheld.vibrations;
        var heat = StageEvent_Volcano.instance.heatMeter;
        var hot = Play.Spawn<Coin_Hot>(Scenes.hotCoin, 300, 1320);
        var cooled = Play.Spawn<Coin_Hot>(Scenes.hotCoin, 700, 1320);
        Tap(hot);
        Assert.Equal((80f, 0), (heat.heatPercent, lm.current_gold));
        Assert.Equal(vibrations, Handheld.vibrations);
        Host.Run(cooled.hotDuration);
        Assert.Equal(CoinNew.Type.REAL, cooled.type);
        Assert.False(cooled.fire.activeSelf);
        Tap(cooled);
        Assert.Equal((0f, 1), (heat.heatPercent, lm.current_gold));
        GloveManager.instance.ignoreHeat = true;
        Tap(Play.Spawn<Coin_Hot>(Scenes.hotCoin, 500, 1320));
        Assert.Equal((0f, 2, 3), (heat.heatPercent, Combo, lm.current_gold));
    }

    [Fact]
    public void RadPickBreaksTheComboUntilTheCoinDecaysToOneGold()
    {
        var lm = Quiet(20);
        var rad = Play.Spawn<Coin_Rad>(Scenes.radCoin, 300);
        var decayed = Play.Spawn<Coin_Rad>(Scenes.radCoin, 700);
        decayed.value = 7;
        Pick(Scenes.coin, 500);
        Tap(rad);
        Assert.Equal((0, 1), (Combo, lm.current_gold));
        Host.Run(decayed.radDuration);
        Assert.Equal((CoinNew.Type.REAL, 1), (decayed.type, decayed.value));
        Tap(decayed);
        Assert.Equal(2, lm.current_gold);
    }

    [Fact]
    public void MaxComboStartsLootCrazeAndABreakEndsIt()
    {
        // With maxCombo at 3, three picks start craze, which halves the spawn interval from 50 to
        // 25; a fake coin ends it and restores 50.
        var lm = Quiet(0);
        var craze = ComboManager.instance.lootCraze;
        ComboManager.instance.maxCombo = 3;
        foreach (var x in new[] { 200, 400, 600 })
        {
            Pick(Scenes.coin, x);
        }
        Assert.True(lm.isCrazeMode);
        Assert.Equal(25, lm.currentLevelData.spawnInterval);
        Assert.True(craze.gameObject.activeSelf && craze.GetBool("show"));
        Pick(Scenes.fakeCoin, 800);
        Assert.False(lm.isCrazeMode);
        Assert.Equal(50, lm.currentLevelData.spawnInterval);
        Assert.False(craze.GetBool("show"));
    }

    [Theory]
    [InlineData(0, 5, 10)]
    [InlineData(10, 1, 5)]
    [InlineData(20, 5, 10)]
    [InlineData(30, 3, 8)]
    [InlineData(40, 5, 10)]
    public void EachChestBreaksIntoCoinsUnderItsOwnGesture(int level, int min, int max)
    {
        Quiet(0);
        var chest = Play.Spawn<Loot>(ChestOf(level));
        Break(chest);
        Assert.False(chest);
        Assert.InRange(Count("Coin"), min, max);
    }

    [Fact]
    public void ChestsWithstandTheWrongGesture()
    {
        Quiet(0);
        var sea = Play.Spawn<Chest_SeaChest>(ChestOf(10), 200);
        var volcano = Play.Spawn<Chest_VolcanoChest>(ChestOf(30), 400);
        var lab = Play.Spawn<Chest_LabChest>(ChestOf(20), 600);
        var death = Play.Spawn<Chest_DeathChest>(ChestOf(40), 800);
        Hold(sea, 1);
        Host.Run(0.5f);
        Hold(sea, 1);
        Taps(volcano, 3);
        Hold(volcano, 2);
        Taps(death, 7);
        Play.Until(() => Lit(lab) == "redTexture");
        Tap(lab);
        Host.Run(1);
        Assert.True(sea && volcano);
        Assert.Equal(10, death.health);
        Assert.False(lab);
        Assert.Empty(Play.FindAll<CoinNew>());
    }

    [Fact]
    public void TappedBombBreaksTheComboAndGoes()
    {
        var lm = Quiet(0);
        Pick(Scenes.coin, 300);
        var bomb = Play.Spawn<Bomb>(lm.currentLevelData.bombPrefab, 700);
        Tap(bomb);
        Assert.Equal((0, 1), (Combo, lm.current_gold));
        Assert.True(GUIGoldBar.instance.bombedParticle.isPlaying);
        Assert.DoesNotContain<Loot>(bomb, lm.loots);
        Assert.False(bomb);
    }

    [Fact]
    public void TapOnTerrainRaisesDust()
    {
        Quiet(0);
        Host.Tap(new Vector3(300, 600));
        Host.Tap(new Vector3(540, 1700));
        Assert.Equal(new Vector2(300, 600), (Vector2)Assert.Single(Effects("Dust")).transform.position);
    }

    [Fact]
    public void TapOnTerrainInWorldTwoSendsAShortShockwave()
    {
        Quiet(10);
        Play.Spawn<Loot>(ChestOf(10));
        Host.Tap(new Vector3(640, 800));
        Assert.Equal(new Vector2(640, 800), (Vector2)Assert.Single(Effects("Shockwave")).transform.position);
        Assert.Empty(Effects("Dust"));
        Host.Run(2.1f);
        Assert.Empty(Effects("Shockwave"));
    }

    [Fact]
    public void TerrainHeatSabotagesUntilTheSlimeIsTappedAway()
    {
        var lm = Quiet(30);
        var heat = StageEvent_Volcano.instance.heatMeter;
        var coin = Play.Spawn<CoinNew>(Scenes.coin, 540, 1700);
        Host.Tap(Mid);
        Assert.Equal(5, heat.heatPercent);
        for (var i = 0; i < 19; i++)
        {
            Host.Tap(Mid);
        }
        Assert.True(lm.isSabotaged);
        Assert.False(UserInputManager.instance.canInput);
        Assert.Equal(999, lm.currentLevelData.spawnInterval);
        Tap(coin);
        Assert.Equal(0, lm.current_gold);
        heat.heatPercent = 50;
        for (var i = 0; i < 9; i++)
        {
            Host.Tap(Mid);
        }
        Assert.Equal(50, heat.heatPercent);
        Assert.False(lm.isSabotaged);
        Assert.True(UserInputManager.instance.canInput);
        Assert.Equal(50, lm.currentLevelData.spawnInterval);
    }

    [Fact]
    public void ClearScoresTimeCrazeAndGoldIntoStarsAndSavesTheBest()
    {
        var lm = Quiet(0);
        PlayerPrefs.SetInt("level0stars", 1);
        PlayerPrefs.SetInt("level0score", 50);
        var coin = Play.Spawn<CoinNew>(Scenes.coin);
        coin.value = 100;
        (lm.current_time, lm.crazeDuration) = (23.5f, 4.9f);
        Tap(coin);
        Play.Until(() => lm.state == LevelManager.State.END2);
        Host.Run(1.5f);
        Assert.Equal((6, 4, 110), (lm.timeScore, lm.crazeScore, lm.totalScore));
        Assert.True(lm.showRank.resultsPanel.activeSelf);
        Assert.Equal(new[] { true, true, false }, lm.showStar.stars.Select(s => s.activeSelf));
        Assert.Equal((2, 110), (PlayerPrefs.GetInt("level0stars"), PlayerPrefs.GetInt("level0score")));
        Assert.Equal(10, lm.DoGetScoreToNextStar());
    }

    [Fact]
    public void ClockShowsMinutesSecondsAndHundredthsLeft()
    {
        var lm = Play.Load(0);
        PlayerPrefs.SetInt("tutorialhowtoplay", 1);
        lm.levelsData.levels[0].duration = 100;
        Host.Frame();
        Assert.Equal("01:40:00", lm.TimeDisplay.text);
        Play.Until(() => lm.state == LevelManager.State.RUNNING);
        lm.DoPauseGame();
        lm.current_time = 24.5f;
        Host.Frame();
        Assert.Equal("01:15:50", lm.TimeDisplay.text);
    }

    [Theory]
    [InlineData(100, 0, 0, 0, 0, 8, 0)]
    [InlineData(100, 100, 0, 0, 0, 0, 8)]
    [InlineData(0, 0, 100, 3, 0, 5, 0)]
    [InlineData(0, 0, 0, 0, 3, 5, 0)]
    public void SpawnsFollowTheOddsAndCapBombsAndChests(int coins, int fakes, int bombRatio, int bomb, int chest, int real, int fake)
    {
        var lm = Quiet(0);
        var level = lm.currentLevelData;
        (level.coinSpawnChance, level.fakeCoinSpawnChance, level.bombToChestRatio, level.spawnInterval) = (coins, fakes, bombRatio, 0.01f);
        for (var i = 0; i < 8; i++)
        {
            Host.Frame();
        }
        var kinds = lm.loots.Select(l => l is Bomb ? 0 : l is Chest ? 1 : ((CoinNew)l).type == CoinNew.Type.REAL ? 2 : 3).ToList();
        Assert.Equal(new[] { bomb, chest, real, fake }, Enumerable.Range(0, 4).Select(k => kinds.Count(x => x == k)));
    }

    [Theory]
    [InlineData(0, 0, 0)]
    [InlineData(0, 10, 20)]
    [InlineData(30, 0, 0)]
    [InlineData(10, 0, 0)]
    [InlineData(10, 100, 20)]
    public void GemChanceZeroNeverGivesAGemAndFullAlwaysDoes(int level, int chance, int gems)
    {
        var lm = Quiet(0);
        lm.time_limit = 999;
        for (var i = 0; i < 20; i++)
        {
            var chest = Play.Spawn<Loot>(ChestOf(level), 100 + i % 9 * 110, 400 + i / 9 * 110);
            chest.GetType().GetField("gemSpawnChance").SetValue(chest, chance);
            Break(chest);
        }
        Assert.Equal(gems, Count("Gem"));
    }
}
