/*
 * Runs the game's menus and scene changes: tutorial queueing, the loading screen, menu panels,
 * level-select unlocking and confirmation, pause, restart and next level, the dryad's ad, the
 * treasure-room endings, and cutscene dialogue. Most tests start from a fresh Scenes.Install and a
 * loaded scene, or from Play.Running, which marks the listed tutorials as seen and runs frames
 * until the level clock starts. PlayerPrefs and the manager singletons are shared state, so a test
 * that needs saved progress sets it before loading the scene it checks. Tests run one at a time
 * because Play.cs turns off xunit parallelization for the static engine world.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Ads = UnityEngine.Monetization.Monetization;

public class FlowTests
{
    /// <summary>
    /// Opens the scene on a fresh install; a test that must seed PlayerPrefs between the two steps
    /// makes the calls itself instead.
    /// </summary>
    static void Open(string scene)
    {
        Scenes.Install();
        SceneManager.LoadScene(scene);
    }

    static string Active => SceneManager.GetActiveScene().name;

    /// <summary>
    /// Callers pass the name without spaces, such as "fakecoin", because lookup by name does not
    /// ignore spaces (the test at 64 expects null for "hotcoin").
    /// </summary>
    static bool Shown(string tutorial) => TutorialManager.instance.DoGetTutorialByName(tutorial).tutorialObject.activeSelf;

    /// <summary>
    /// A coin worth 100000 is expected to cover any level's gold quota, so one tap wins; Until then
    /// runs frames to END2 within its default 120 seconds, and 1.5 more seconds run before the
    /// caller reads the result.
    /// </summary>
    static void Win(LevelManager lm)
    {
        var coin = Play.Spawn<CoinNew>(Scenes.coin);
        coin.value = 100000;
        Host.Tap(coin.transform.position);
        Play.Until(() => lm.state == LevelManager.State.END2);
        Host.Run(1.5f);
    }

    [Fact]
    public void TutorialsPauseAndQueueUntilTheLastIsClosed()
    {
        Open(Scenes.LevelSelectScene);
        var tm = TutorialManager.instance;
        tm.DoActivate("coin");
        // An unknown name must not take a queue slot, so the first DoDeactivate goes straight from
        // "coin" to "bomb".
        tm.DoActivate("no such tutorial");
        tm.DoActivate("bomb");
        Assert.True(tm.isActive && tm.background.activeSelf && Shown("coin") && !Shown("bomb"));
        Assert.Equal(0, Time.timeScale);
        Assert.False(UserInputManager.instance.canInput);

        tm.DoDeactivate();
        Assert.True(tm.isActive && Shown("bomb") && !Shown("coin"));
        Assert.Equal(0, Time.timeScale);

        tm.DoDeactivate();
        Assert.False(tm.isActive || tm.background.activeSelf || Shown("bomb"));
        Assert.Equal(1, Time.timeScale);
        Assert.True(UserInputManager.instance.canInput);
    }

    [Fact]
    public void TutorialNamesIgnoreCaseAndOnlyActivateIgnoresSpaces()
    {
        Open(Scenes.LevelSelectScene);
        var tm = TutorialManager.instance;
        tm.DoActivate("no such tutorial");
        Assert.False(tm.isActive);
        Assert.Equal(1, Time.timeScale);

        tm.DoActivate("Fake Coin");
        Assert.True(tm.isActive && Shown("fakecoin"));
        Assert.Equal("Hot Coin", tm.DoGetTutorialByName("HOT COIN").tutorialName);
        Assert.Null(tm.DoGetTutorialByName("hotcoin"));
    }

    [Fact]
    public void LoadingScreenCoversTheLoadThenFadesOutAndSurvivesIt()
    {
        Open(Scenes.MainMenu);
        var screen = GUILoadingScreen.instance;
        Play.Find<MainMenu_Start>().GoToLevelSelect();
        Assert.Equal(0, Time.timeScale);
        Assert.True(screen.isLoading && screen.fadeAnim.gameObject.activeSelf);

        Host.Run(0.5f);
        Assert.Equal(Scenes.MainMenu, Active);
        Play.Until(() => Active == Scenes.LevelSelectScene, 3);
        Play.Until(() => !screen.fadeAnim.gameObject.activeSelf, 3);
        Assert.Equal(1, Time.timeScale);
        Assert.False(screen.loadingAnim.gameObject.activeSelf);
        Assert.Same(screen, GUILoadingScreen.instance);
        Assert.Single(Play.FindAll<GUILoadingScreen>());
    }

    [Fact]
    public void OptionsAndCreditsGoBackToTheMenuWithItsBackground()
    {
        Open(Scenes.MainMenu);
        var menu = Play.Find<MainMenu_Start>();
        Host.Frame();
        foreach (var panel in new MainMenu_Options[] { menu.options, menu.credits })
        {
            if (panel == menu.options) menu.OPTIONS(); else menu.CREDITS();
            Assert.True(panel.gameObject.activeSelf);
            Assert.False(menu.gameObject.activeSelf);
            // The test hides the background itself, so the check after DoBack shows that DoBack
            // turns it back on.
            menu.Background.SetActive(false);

            panel.DoBack();
            Assert.False(panel.gameObject.activeSelf);
            Assert.True(menu.gameObject.activeSelf && menu.Background.activeSelf);
        }
        Assert.Equal(1, PlayerPrefs.GetInt("intro"));
    }

    /// <summary>
    /// Levels are indexed as world * 10 + level, so world 1 level 2 is icon 12; Single fails if no
    /// icon, or more than one, has that index.
    /// </summary>
    static LevelSelectIcon Icon(int world, int level) =>
        Play.FindAll<LevelSelectIcon>().Single(i => i.realLevelIndex == world * 10 + level);

    static int StarsShown(LevelSelectIcon icon) => icon.starsImage.stars.Count(s => s.activeSelf);

    [Fact]
    public void LevelSelectUnlocksLevelsWithAStarsKeyAndShowsTheirStars()
    {
        Scenes.Install();
        // The key goes in after the install and before the load, which is why this test does not
        // call Open.
        PlayerPrefs.SetInt("level12stars", 2);
        SceneManager.LoadScene(Scenes.LevelSelectScene);

        var first = Icon(0, 0);
        Assert.True(first.levelButton.interactable && first.starsImage.gameObject.activeSelf);
        Assert.False(first.lockedIcon.activeSelf);
        Assert.Equal(0, StarsShown(first));
        var locked = Icon(0, 1);
        Assert.False(locked.levelButton.interactable || locked.numberIcon.gameObject.activeSelf || locked.starsImage.gameObject.activeSelf);
        Assert.True(locked.lockedIcon.activeSelf);
        var third = Icon(1, 2);
        Assert.True(third.levelButton.interactable);
        Assert.Equal("3", third.numberIcon.text);
        Assert.Equal(2, StarsShown(third));
        Assert.Equal(2, Play.FindAll<LevelSelectIcon>().Count(i => i.levelButton.interactable));
    }

    [Fact]
    public void ChoosingALevelAsksFirstAndYesLoadsIt()
    {
        Open(Scenes.LevelSelectScene);
        var select = Play.FindAll<LevelSelect>().Single(s => s.worldNumber == 1);
        var confirm = PanelConfirmation.instance;
        select.DoSelectLevel(Icon(1, 2));
        Assert.True(confirm.panel.activeSelf);
        Assert.Equal("Level 2-3", confirm.title.text);
        Assert.Equal(Scenes.levelData.levels[12].monsterName, confirm.subtitle.text);

        confirm.DoNo();
        Assert.False(confirm.panel.activeSelf || GUILoadingScreen.instance.isLoading);
        Host.Run(2);
        Assert.Equal(Scenes.LevelSelectScene, Active);

        select.DoSelectLevel(Icon(1, 2));
        confirm.DoYes();
        Play.Until(() => Active == Scenes.Game, 3);
        // One frame runs in the new scene before LevelManager.instance and its level data are
        // read.
        Host.Frame();
        Assert.Equal(12, LevelManager.current_level);
        Assert.Equal(Scenes.levelData.levels[12].monsterName, LevelManager.instance.currentLevelData.monsterName);
    }

    [Fact]
    public void FeatureButtonsUnlockWithTheirClearsAndShowTheirTutorialOnce()
    {
        var keys = new[] { "clearlevel2", "clearlevel4", "clearlevel10" };
        var tutorials = new[] { "tutorials", "monsterpedia", "gloves" };
        Scenes.Install();
        // The bound includes keys.Length so that pass 0, with no keys set, checks that nothing
        // opens and no tutorial is active.
        for (var n = 0; n <= keys.Length; n++)
        {
            if (n > 0) PlayerPrefs.SetInt(keys[n - 1], 1);
            SceneManager.LoadScene(Scenes.LevelSelectScene);
            Host.Frame();
            var buttons = new Component[] { Play.Find<LevelSelect_Tutorials>(), Play.Find<LevelSelect_Monsterpedia>(), Play.Find<LevelSelect_Inventory>() };
            for (var i = 0; i < keys.Length; i++)
            {
                Assert.Equal(i < n, buttons[i].GetComponent<Button>().interactable);
                Assert.Equal(i == n - 1, Shown(tutorials[i]));
            }
            Assert.Equal(n > 0, TutorialManager.instance.isActive);
        }
    }

    [Fact]
    public void PauseStopsTheClockAndInputUntilResumed()
    {
        var lm = Play.Running(0);
        lm.DoPauseGame();
        var clock = lm.current_time;
        Host.Run(1);
        Assert.Equal(clock, lm.current_time);
        Assert.True(lm.quitConfirmationPanel.activeSelf);
        Assert.False(UserInputManager.instance.canInput);

        lm.DoResumeGame();
        Host.Run(1);
        Assert.True(lm.current_time > clock);
        Assert.False(lm.quitConfirmationPanel.activeSelf);
        Assert.True(UserInputManager.instance.canInput);
    }

    [Fact]
    public void RestartReloadsTheLevelAndNextLoadsTheFollowingOne()
    {
        var lm = Play.Running(1);
        // The ad count is kept so the test can show that a restart plays no ad.
        var ads = Ads.adsShown;
        lm.DoRestartLevel();
        // The wait needs both a new LevelManager and a time scale back at 1, so the reload has
        // finished.
        Play.Until(() => LevelManager.instance != lm && Time.timeScale == 1, 5);
        Assert.Equal(1, LevelManager.current_level);
        Assert.Equal(ads, Ads.adsShown);

        lm = LevelManager.instance;
        lm.DoGoNextLevel();
        Play.Until(() => LevelManager.instance != lm, 5);
        Host.Frame();
        Assert.Equal(2, LevelManager.current_level);
        Assert.Equal(Scenes.levelData.levels[2].monsterName, LevelManager.instance.currentLevelData.monsterName);
    }

    [Fact]
    public void LeavingAfterTheDryadShowsTheOwedAdOnce()
    {
        var lm = Play.Running(0);
        // Spawning the dryad owes an ad; leaving the level must clear the debt and count exactly
        // one more ad by the time level select runs at full speed.
        DryadManager.instance.DoSpawnDryad(100);
        Assert.True(DryadManager.instance.willPlayAd);
        var ads = Ads.adsShown;
        var gameId = Ads.gameId;
        // Ads are initialized with a null game id while leaving, and the saved id is restored
        // after DoGoToLevelSelect.
        Ads.Initialize(null, true);

        lm.DoGoToLevelSelect();
        Assert.False(DryadManager.instance.willPlayAd);
        Ads.Initialize(gameId, true);
        Play.Until(() => Active == Scenes.LevelSelectScene && Time.timeScale == 1, 5);
        Assert.Equal(ads + 1, Ads.adsShown);
    }

    [Fact]
    public void FirstBossClearGoesThroughTheTreasureRoomWhichAwardsTheGlove()
    {
        var lm = Play.Running(9);
        Win(lm);
        Assert.True(PlayerPrefs.GetInt("maxlevelcleared") < 10);

        lm.DoGoNextLevel();
        Play.Until(() => Active == Scenes.TreasureRoom, 5);
        Assert.NotNull(Play.Find<Cutscene_FF_End>());
        Play.Until(() => Active == Scenes.LevelSelectScene, 60);
        Assert.Equal(1, PlayerPrefs.GetInt("glove1"));
        Assert.Equal(10, PlayerPrefs.GetInt("maxlevelcleared"));
        Assert.True(PlayerPrefs.HasKey("level10stars"));
    }

    [Fact]
    public void ClearingTheLastLevelPlaysTheEndAndQuits()
    {
        // The last level's index is the count minus one; for example, 40 levels give index 39.
        var last = Scenes.levelData.levels.Count - 1;
        var lm = Play.Running(last);
        Win(lm);
        lm.DoGoNextLevel();
        Play.Until(() => Active == Scenes.TreasureRoom, 5);
        Assert.NotNull(Play.Find<Cutscene_DD_End>());
        Assert.False(Application.hasQuit);
        Play.Until(() => Application.hasQuit, 60);
        // The glove just before the last one in the glove list is expected to be awarded, so with
        // 5 gloves the key is "glove3".
        Assert.Equal(1, PlayerPrefs.GetInt("glove" + (Scenes.gloveData.gloves.Count - 2)));
    }

    [Fact]
    public void DialogueTypesOnRealTimeWhilePausedAndTheClicksFinishThenResume()
    {
        Scenes.Install();
        var go = new GameObject("Cutscene");
        var anim = go.AddComponent<Animator>();
        var cutscene = go.AddComponent<Cutscene>();
        cutscene.myAnim = anim;
        cutscene.text = go.AddComponent<Text>();
        cutscene.autoStartDialogue = true;
        cutscene.cutsceneInfo.Add(new CutsceneInfo { dialogue = "Hello there" });
        cutscene.cutsceneInfo.Add(new CutsceneInfo { dialogue = "Bye" });

        for (var i = 0; i < 3; i++) Engine.Step(0.1f);
        Assert.Equal("Hel", cutscene.text.text);
        Assert.Equal(0, Time.timeScale);
        Assert.False(anim.enabled);

        // The first click finishes the line and keeps time stopped; the second clears the text and
        // restores the time scale and the animator.
        cutscene.DoClickNext();
        Assert.Equal("Hello there", cutscene.text.text);
        Assert.Equal(0, Time.timeScale);
        cutscene.DoClickNext();
        Assert.Equal("", cutscene.text.text);
        Assert.Equal(1, Time.timeScale);
        Assert.True(anim.enabled);

        cutscene.DoShowNextDialogue();
        Engine.Step(0.1f);
        Assert.Equal("B", cutscene.text.text);
    }
}
