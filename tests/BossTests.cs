/*
 * Drives the boss events of several levels. Each test starts a level with Play.Running, moves it
 * by writing the level manager's current_time and then stepping host frames or runs of seconds. It
 * asserts on the objects spawned, on the level data's odds and spawn interval, and on the
 * sabotage, craze and input flags, so the frame counts and clock values are part of what is
 * checked. The helpers set the clock, build touches at objects' positions, count skulls not yet
 * flagged for destruction, and bring the JANE hack or the wheel to a known open state.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BossTests
{
    /// <summary>
    /// Writes the clock once, then runs the given number of host frames. Events due together fire
    /// one per frame (see BossEventsDueTogetherFireInListOrderOnePerFrame), so callers ask for
    /// several frames when more than one event is due.
    /// </summary>
    static void At(LevelManager lm, float time, int frames = 1)
    {
        lm.current_time = time;
        for (var i = 0; i < frames; i++)
        {
            Host.Frame();
        }
    }

    /// <summary>
    /// One touch per sigil at its world position, all in the same phase, so a whole set can be fed
    /// into one host frame.
    /// </summary>
    static Touch[] Touches(RitualSigil[] sigils, TouchPhase phase) =>
        sigils.Select(s => Engine.TouchAt(s.transform.position, phase)).ToArray();

    [Fact]
    public void SlimeKingPoolSpoilsCoveredCoinsAndTimedOutBubbleSlimesTheScreenUntilTapped()
    {
        var lm = Play.Running(9);
        // Saved so the test can check that the interval comes back after the slime sabotage is
        // cleared.
        var interval = lm.currentLevelData.spawnInterval;
        At(lm, 10);
        var slime = Play.Find<Slimeking_Slime>();
        Assert.True(slime.slimePool.enabled);
        // One second of play before the pool's position is read for placing the coins.
        Host.Run(1);
        var pool = slime.slimePool.transform.position;
        var covered = Play.Spawn<CoinNew>(Scenes.coin, pool.x, pool.y);
        // Puts the second coin 300 units to the side of the pool, to the left when the right would
        // pass 990: with the pool at x 800, 1100 is past 990, so the coin goes to 500.
        var clear = Play.Spawn<CoinNew>(Scenes.coin, pool.x + 300 > 990 ? pool.x - 300 : pool.x + 300, pool.y);
        // One frame lets the pool turn the covered coin fake while the other coin stays real.
        Host.Frame();
        Assert.Equal(CoinNew.Type.FAKE, covered.type);
        Assert.Equal(CoinNew.Type.REAL, clear.type);
        // A destroyed Object counts as false, so this waits up to 5 for the slime to be removed.
        Play.Until(() => !slime, 5);

        // After nine frames at 45 the level is not yet sabotaged; the bubble must time out first,
        // and Until allows 5 for that.
        At(lm, 45, 9);
        Assert.False(lm.isSabotaged);
        Play.Until(() => lm.isSabotaged, 5);
        Assert.False(UserInputManager.instance.canInput);
        // While the screen is slimed, input is off and the spawn interval is held at 999.
        Assert.Equal(999, lm.currentLevelData.spawnInterval);
        // Ten taps at screen point (540, 960) clear the slime, and then input and the saved
        // interval come back.
        for (var i = 0; i < 10; i++)
        {
            Host.Tap(new Vector3(540, 960));
        }
        Assert.False(lm.isSabotaged);
        Assert.True(UserInputManager.instance.canInput);
        Assert.Equal(interval, lm.currentLevelData.spawnInterval);
    }

    [Fact]
    public void KatoolooSpawnsInkPoolsThrowsBombsAndSmashes()
    {
        var lm = Play.Running(19);
        At(lm, 4);
        // One ink pool exists at 4; four frames at 10 then give two sea mines, and the first one
        // checked is not loot.
        Assert.Single(Play.FindAll<Katooloo_Ink>());
        At(lm, 10, 4);
        var bombs = Play.FindAll<Bomb_SeaMine>();
        Assert.Equal(2, bombs.Length);
        Assert.DoesNotContain(bombs[0], lm.loots);
        var smash = Play.Find<BossEventKatooloo>().tentacle;
        // The smash tentacle stays inactive until the clock reaches 12.
        Assert.False(smash.gameObject.activeSelf);
        At(lm, 12);
        Assert.True(smash.gameObject.activeSelf);
    }

    /// <summary>
    /// A tapped skull can still be found while its animator's destroy bool is set; only skulls
    /// without that flag count as live.
    /// </summary>
    static HackSkull[] LiveSkulls() => Play.FindAll<HackSkull>().Where(s => !s.GetComponent<Animator>().GetBool("destroy")).ToArray();

    static SabotageHackSkulls StartHack(LevelManager lm)
    {
        // Two frames at 30, then a coin, then the clock is written back to 30 before one
        // Engine.Step so that step sees the hack's start time.
        At(lm, 30, 2);
        var coin = Play.Spawn<CoinNew>(Scenes.coin);
        var jane = Play.Find<BossEventJANE>();
        lm.current_time = 30;
        Engine.Step();
        Assert.True(jane.hackIntro.gameObject.activeSelf);
        // While the intro shows, the coin already present can no longer be tapped and the spawn
        // interval is held at 999.
        Assert.False(coin.canTap);
        Assert.Equal(999, lm.currentLevelData.spawnInterval);
        // Firing the pending animation events ends the intro; one more frame brings three live
        // skulls.
        Host.SendAnimationEvents();
        Assert.False(jane.hackIntro.gameObject.activeSelf);
        Host.Frame();
        Assert.Equal(3, LiveSkulls().Length);
        return jane.hackBackground;
    }

    [Fact]
    public void JaneHackEndsWhenTargetSkullsAreTappedWithAfterHackOddsAndCraze()
    {
        var lm = Play.Running(29);
        var interval = lm.currentLevelData.spawnInterval;
        var hack = StartHack(lm);
        // Each tap hits the first live skull; a tapped skull leaves LiveSkulls, so the next tap
        // lands on another one.
        for (var i = 0; i < hack.targetSkulls; i++)
        {
            Host.Tap(LiveSkulls()[0].transform.position);
        }
        // One frame after the last tap the hack hides, every skull is gone, the three odds are 50,
        // craze mode is on and the interval is half the saved one.
        Host.Frame();
        Assert.False(hack.gameObject.activeSelf);
        Assert.Empty(Play.FindAll<HackSkull>());
        Assert.Equal(50, lm.currentLevelData.coinSpawnChance);
        Assert.Equal(50, lm.currentLevelData.fakeCoinSpawnChance);
        Assert.Equal(50, lm.currentLevelData.bombToChestRatio);
        Assert.True(lm.isCrazeMode);
        Assert.Equal(interval / 2, lm.currentLevelData.spawnInterval);
    }

    [Fact]
    public void JaneDyingSkullTappedAgainCountsOnceAndEarlyHideDoesNotThrow()
    {
        var lm = Play.Running(29);
        var hack = StartHack(lm);
        var skull = LiveSkulls()[0].transform.position;
        // Began, Ended, then Began again on the same spot. The second touch meets a skull that is
        // already dying, which must count only once, and three live skulls remain after the frame.
        Engine.Step(1f / 60f, Engine.TouchAt(skull, TouchPhase.Began));
        Engine.Step(1f / 60f, Engine.TouchAt(skull, TouchPhase.Ended));
        Engine.Step(1f / 60f, Engine.TouchAt(skull, TouchPhase.Began));
        Host.Frame();
        Assert.Equal(3, LiveSkulls().Length);
        // Hiding the hack through OnDeactivated before its target is reached must leave it
        // inactive without throwing and still apply the odds of 50.
        hack.SendMessage("OnDeactivated");
        Assert.False(hack.gameObject.activeSelf);
        Assert.Equal(50, lm.currentLevelData.coinSpawnChance);
    }

    [Fact]
    public void DemonQueenCaveInDropsBombsAndHeldSigilsClearTheRitual()
    {
        var lm = Play.Running(39);
        var interval = lm.currentLevelData.spawnInterval;
        lm.currentLevelData.coinSpawnChance = 100;
        At(lm, 15);
        Host.Run(2);
        // Only lava rocks outside lm.loots are counted, so the ten are the cave-in's drop and not
        // ordinary loot.
        Assert.Equal(10, Play.FindAll<Bomb_LavaRock>().Count(b => !lm.loots.Contains(b)));

        At(lm, 30);
        Assert.Equal(999, lm.currentLevelData.spawnInterval);
        var ritual = Play.Find<SabotageRitual>();
        // Rounds have 3, 4 and 5 live sigils. With all but the first held, the ritual state is
        // round minus 3; a new Began on the first while the rest stay Stationary raises it to
        // round minus 2, so round 4 goes from 1 to 2. Ending every touch closes the round.
        foreach (var round in new[] { 3, 4, 5 })
        {
            var sigils = Play.FindAll<RitualSigil>().Where(s => !s.GetComponent<Animator>().GetBool("destroy")).ToArray();
            Assert.Equal(round, sigils.Length);
            Host.Frame(Touches(sigils.Skip(1).ToArray(), TouchPhase.Began));
            Assert.Equal(round - 3, ritual.myAnim.GetInteger("state"));
            Host.Frame(Touches(sigils.Skip(1).ToArray(), TouchPhase.Stationary).Append(Engine.TouchAt(sigils[0].transform.position, TouchPhase.Began)).ToArray());
            Assert.Equal(round - 2, ritual.myAnim.GetInteger("state"));
            Host.Frame(Touches(sigils, TouchPhase.Ended));
        }
        Assert.Equal(50, lm.currentLevelData.coinSpawnChance);
        Assert.Equal(50, lm.currentLevelData.fakeCoinSpawnChance);
        Assert.Equal(50, lm.currentLevelData.bombToChestRatio);
        Assert.True(lm.isCrazeMode);
        Assert.Equal(interval / 2, lm.currentLevelData.spawnInterval);
    }

    static SabotageWheel OpenWheel(LevelManager lm)
    {
        // Four frames at 30 open the wheel, which sabotages the level and sets timeScale to 0.
        At(lm, 30, 4);
        Assert.True(lm.isSabotaged);
        Assert.Equal(0, Time.timeScale);
        return Play.Find<SabotageWheel>();
    }

    [Fact]
    public void DeathDDWheelSpinsStopsInThreeLegsAppliesItsSegmentAndClearsOnHide()
    {
        var lm = Play.Running(40);
        var data = lm.currentLevelData;
        // The three odds before the wheel, checked again once its result wears off.
        var odds = (data.coinSpawnChance, data.fakeCoinSpawnChance, data.bombToChestRatio);
        var wheel = OpenWheel(lm);
        // The clock while the wheel is up, which must be unchanged when the spin ends.
        var held = lm.current_time;
        wheel.DoClickWheel();
        Host.Run(1);
        // A second click, one second after the first, leaves the wheel in SpinMinimum.
        wheel.DoClickWheel();
        Assert.Equal(SabotageWheel.SpinState.SpinMinimum, wheel.currentSpinState);
        Host.Run(1.1f);
        // Where the spin clip left the rotor: 45 + 225 of stopping lands in Bomb.
        wheel.rotationTarget.localEulerAngles = new Vector3(0, 0, 45);
        // After 1.1 more seconds a click moves to Stop1; Stop2 follows about 1.05 later and Stop3
        // a second after that.
        wheel.DoClickWheel();
        Assert.Equal(SabotageWheel.SpinState.Stop1, wheel.currentSpinState);
        Host.Run(1.05f);
        Assert.Equal(SabotageWheel.SpinState.Stop2, wheel.currentSpinState);
        Host.Run(1);
        Assert.Equal(SabotageWheel.SpinState.Stop3, wheel.currentSpinState);
        Play.Until(() => wheel.currentSpinState == SabotageWheel.SpinState.End, 3);
        // Checked to two decimal places. The active panel's index is the WheelResult value, and
        // the wheel's bomb odds are copied into the level data.
        Assert.Equal(270, wheel.rotationTarget.localEulerAngles.z, 2);
        Assert.True(wheel.resultGUI.panels[(int)WheelSegment.WheelResult.Bomb].activeSelf);
        Assert.Equal((wheel.bombResultAllCoinsChance, wheel.bombResultFakeCoinChance, wheel.bombResultBombToChestChance), (data.coinSpawnChance, data.fakeCoinSpawnChance, data.bombToChestRatio));
        Assert.Equal(held, lm.current_time);

        // When the sabotage ends, timeScale is back to 1, the wheel is hidden and input returns.
        Play.Until(() => !lm.isSabotaged, 3);
        Assert.Equal(1, Time.timeScale);
        Assert.False(wheel.gameObject.activeSelf);
        Assert.True(UserInputManager.instance.canInput);
        // The bomb-to-chest ratio still holds 14.5 seconds later, and all three odds are back to
        // the saved values one second after that.
        Host.Run(14.5f);
        Assert.Equal(wheel.bombResultBombToChestChance, data.bombToChestRatio);
        Host.Run(1);
        Assert.Equal(odds, (data.coinSpawnChance, data.fakeCoinSpawnChance, data.bombToChestRatio));

        // After the wheel is opened again through DoActivateSabotage, one click must bring it to
        // SpinMinimum.
        lm.DoActivateSabotage(wheel);
        wheel.DoClickWheel();
        Assert.Equal(SabotageWheel.SpinState.SpinMinimum, wheel.currentSpinState);
    }

    [Fact]
    public void BossEventsDueTogetherFireInListOrderOnePerFrame()
    {
        var lm = Play.Running(19);
        // Two frames at 9 give two ink pools.
        At(lm, 9, 2);
        Assert.Equal(2, Play.FindAll<Katooloo_Ink>().Length);
        At(lm, 10);
        // At 10 the first due event only changes the odds to 100 and 0; no sea mine exists yet.
        Assert.Equal((100, 0), (lm.currentLevelData.coinSpawnChance, lm.currentLevelData.fakeCoinSpawnChance));
        Assert.Empty(Play.FindAll<Bomb_SeaMine>());
        // Each further frame adds one mine, so the two mines are told apart by the frame they came
        // in.
        Host.Frame();
        var first = Assert.Single(Play.FindAll<Bomb_SeaMine>());
        Host.Frame();
        var second = Play.FindAll<Bomb_SeaMine>().Single(b => b != first);
        Host.Run(1.1f);
        var katooloo = Play.Find<BossEventKatooloo>();
        // After 1.1 seconds each mine's depth matches the tentacle that threw it, L2 for the first
        // and R4 for the second, which fixes the order of the events.
        Assert.Equal(katooloo.tentacleL2.transform.position.z, first.transform.position.z);
        Assert.Equal(katooloo.tentacleR4.transform.position.z, second.transform.position.z);
    }

    [Theory]
    [InlineData(350, WheelSegment.WheelResult.Star)]
    [InlineData(10, WheelSegment.WheelResult.Star)]
    [InlineData(45, WheelSegment.WheelResult.Star)]
    [InlineData(90, WheelSegment.WheelResult.Skull)]
    public void WheelSegmentIsTheOneHoldingTheAngleAcrossZero(float angle, WheelSegment.WheelResult result)
    {
        var wheel = OpenWheel(Play.Running(40));
        // Stopping the wheel at a given angle through the cheat must show exactly one panel: 350,
        // 10 and 45 fall in Star, the segment that spans zero, and 90 falls in Skull.
        wheel.DoStopSpinCheat(angle);
        // Collects the indices of the active panels among the first four and expects only the
        // result's index.
        Assert.Equal(new[] { (int)result }, Enumerable.Range(0, 4).Where(i => wheel.resultGUI.panels[i].activeSelf));
    }
}
