/*
 * Wins level 0 with exactly its quota: a coin worth 100 ends play at once, then no sound plays,
 * level 1 is unlocked with a zero-star entry, maxlevelcleared becomes 1 and level 0 gets at least
 * one star.
 */
using UnityEngine;
using Xunit;

public class LevelTests
{
    [Fact]
    public void RealPicksReachTheQuotaAndWinUnlocksTheNextLevel()
    {
        var lm = Play.Running(0);
        lm.current_time = lm.time_limit - 4;
        Host.Frame();
        var coin = Play.Spawn<CoinNew>(Scenes.coin);
        coin.value = 100;
        Host.Tap(coin.transform.position);
        Assert.Equal(LevelManager.State.WIN, lm.state);
        Play.Until(() => lm.state == LevelManager.State.END2);
        Host.Run(1.5f);
        var sfx = SoundManager.instance.sfxSource;
        // Clearing the last sound lets the null check show that nothing plays in the next two
        // seconds.
        sfx.lastPlayed = null;
        Host.Run(2);
        Assert.Null(sfx.lastPlayed);
        Assert.Equal(0, PlayerPrefs.GetInt("level1stars"));
        Assert.True(PlayerPrefs.HasKey("level1stars"));
        Assert.Equal(1, PlayerPrefs.GetInt("maxlevelcleared"));
        Assert.True(PlayerPrefs.GetInt("level0stars") >= 1);
    }
}
