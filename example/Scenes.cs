/*
 * Builds in code the scenes and prefabs that the game's components expect to find. Install
 * registers four scene names, reads three JSON files into data objects, makes the shared prefabs
 * and writes them into every level record, then hooks scene loading so each named scene gets its
 * objects built at load. Each scene builder creates the camera, the loading screen and sound
 * manager, a canvas, and the managers and interface objects, filling the components' public fields
 * directly. The data fields are static and filled by Install, so Install has to run before any
 * scene loads or any prefab is made. Small helpers give every object the same form of name,
 * parent, local position, animator and collider.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part: Unity would load the game's scenes and prefabs from engine assets, so here they
/// are built in code, with blank placeholder art, when a scene loads. The screen is 1080 x 1920; one
/// world unit is one pixel and the camera looks along +z, so a thing at (x, y) is touched at (x, y).
/// </summary>
public static class Scenes
{
    /// <summary>
    /// These names are both the build list and the keys that pick a builder when a scene loads; a
    /// scene under any other name gets nothing built.
    /// </summary>
    public const string MainMenu = "1_MAINMENU";
    public const string LevelSelectScene = "2a_LEVELSELECT";
    public const string Game = "5a_GAME";
    public const string TreasureRoom = "6_FF_TREASUREROOM";

    /// <summary>
    /// Filled by Install and read later by MakePrefabs and the scene builders; they stay null until
    /// Install runs.
    /// </summary>
    public static LevelData levelData;
    public static MonsterData monsterData;
    public static GloveData gloveData;

    /// <summary>
    /// Each name becomes an inactive child object and a Tutorial entry, in this order, in every
    /// scene that calls Tutorials.
    /// </summary>
    static readonly string[] tutorialNames =
    {
        "howtoplay", "craze", "coin", "gem", "fakecoin", "chest", "chestdd", "C.Chest", "L.Chest", "P.Chest", "Hot Coin",
        "Rad Coin", "bomb", "slime", "slimecoin", "force", "heat", "tutorials", "monsterpedia", "gloves", "stars",
    };
    static readonly string[] sfxNames = { "victory", "countdown", "tick", "hit", "burst", "slime" };
    /// <summary>
    /// Besides the music clips, these names also label the background particle sets in the game
    /// scene.
    /// </summary>
    static readonly string[] bgmNames = { "opening", "world1", "world2", "world3", "world4", "final" };

    /// <summary>
    /// A new install: clears the engine, loads the data assets and makes the prefabs, and builds each
    /// scene when it loads.
    /// </summary>
    public static void Install()
    {
        Engine.Reset();
        Engine.BuildScenes = new List<string> { MainMenu, LevelSelectScene, Game, TreasureRoom };
        // The data loads before MakePrefabs, which writes prefabs and sprites into every level
        // record of levelData.
        levelData = Load<LevelData>("LevelData.json");
        monsterData = Load<MonsterData>("MonsterData.json");
        gloveData = Load<GloveData>("GloveData.json");
        MakePrefabs();
        // Each scene is built inside the load callback, so its objects exist only after
        // SceneManager.LoadScene has loaded it.
        SceneManager.sceneLoaded += delegate (Scene scene, LoadSceneMode mode)
        {
            switch (scene.name)
            {
                case MainMenu: BuildMainMenu(); break;
                case LevelSelectScene: BuildLevelSelect(); break;
                case Game: BuildGame(); break;
                case TreasureRoom: BuildTreasureRoom(); break;
            }
        };
    }

    static T Load<T>(string file) where T : ScriptableObject, new()
    {
        var asset = ScriptableObject.CreateInstance<T>();
        // The file is read from the application's base directory; File.ReadAllText throws if it is
        // missing, and fields absent from the JSON keep the values CreateInstance gave them.
        JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, file)), asset);
        return asset;
    }

    // ---- building blocks ----------------------------------------------------------------------

    public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, bool active = true, bool ui = false)
    {
        var go = new GameObject(name);
        // Deactivating happens before any caller adds components to the object.
        if (!active)
        {
            go.SetActive(false);
        }
        if (ui)
        {
            // Added before parenting, so interface objects carry a RectTransform in place of a
            // plain Transform.
            go.AddComponent<RectTransform>();
        }
        if (parent != null)
        {
            // SetParent with false keeps local values, so x, y and z below are local to the
            // parent: Obj("Gold", canvas, 540, 1850) sits at canvas local (540, 1850), and the
            // canvas itself is at z -100.
            go.transform.SetParent(parent, false);
        }
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static GameObject Obj(string name, GameObject parent, float x = 0, float y = 0, float z = 0, bool active = true, bool ui = false) =>
        Obj(name, parent.transform, x, y, z, active, ui);

    /// <summary>An Animator whose clips have the given names and lengths (states without a clip last one second).</summary>
    static Animator Anim(GameObject go, params (string name, float length)[] clips)
    {
        var animator = go.AddComponent<Animator>();
        var list = new List<AnimationClip>();
        foreach (var (name, length) in clips)
        {
            // Only the clips' names and lengths are set; the controller holds a bare clip list
            // with no states or transitions.
            list.Add(new AnimationClip { name = name, length = length });
        }
        animator.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = list.ToArray() };
        return animator;
    }

    static Text Label(GameObject go) => go.AddComponent<Text>();

    static T Box<T>(GameObject go, float width, float height, float depth = 20) where T : Collider
    {
        var collider = go.AddComponent<T>();
        // Only the box types get a size; any other collider type comes back unsized. A
        // BoxCollider2D takes width and height and ignores depth.
        if (collider is BoxCollider box)
        {
            box.size = new Vector3(width, height, depth);
        }
        if (collider is BoxCollider2D box2D)
        {
            box2D.size = new Vector2(width, height);
        }
        return collider;
    }

    static ParticleSystem Particle(GameObject go) => go.AddComponent<ParticleSystem>();

    // ---- what every scene holds ---------------------------------------------------------------

    static void Camera()
    {
        // The cast picks the Transform overload of Obj, since a bare null would match both
        // overloads. At z -1000 the camera is behind every object built here.
        var camera = Obj("Main Camera", (Transform)null, 0, 0, -1000);
        // Camera.main finds the camera by this tag, and the player code aims its raycasts through
        // it.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<Shake>();
    }

    /// <summary>The loading screen and the sound manager; copies in later scenes remove themselves.</summary>
    static void Persistent()
    {
        // The loading and fade objects start inactive.
        var loading = Obj("LoadingScreen");
        var screen = loading.AddComponent<GUILoadingScreen>();
        screen.loadingAnim = Anim(Obj("Loading", loading, active: false));
        screen.fadeAnim = Anim(Obj("Fade", loading, active: false));
        // The fades play while the game is paused.
        screen.fadeAnim.updateMode = AnimatorUpdateMode.UnscaledTime;

        var sound = Obj("SoundManager");
        var manager = sound.AddComponent<SoundManager>();
        // Two AudioSources on one object; the first becomes the music source and the second the
        // sound-effect source.
        manager.bgmSource = sound.AddComponent<AudioSource>();
        manager.sfxSource = sound.AddComponent<AudioSource>();
        foreach (var clip in bgmNames)
        {
            manager.bgmList.Add(new AudioClip { name = clip });
        }
        foreach (var clip in sfxNames)
        {
            manager.sfxList.Add(new AudioClip { name = clip });
        }
    }

    static GameObject Canvas()
    {
        // At z -100 the canvas is in front of world objects at z 0 and behind the camera at -1000.
        var canvas = Obj("Canvas", (Transform)null, 0, 0, -100, ui: true);
        canvas.tag = "canvas";
        canvas.AddComponent<Canvas>();
        return canvas;
    }

    static TutorialManager Tutorials(GameObject canvas)
    {
        var go = Obj("Tutorials", canvas, ui: true);
        // An animator with no clips, so its states last one second.
        Anim(go);
        var manager = go.AddComponent<TutorialManager>();
        // The background is a sibling of the tutorials on the canvas, while each tutorial object
        // is a child of the Tutorials object.
        manager.background = Obj("TutorialBackground", canvas, active: false, ui: true);
        foreach (var name in tutorialNames)
        {
            manager.tutorialList.Add(new Tutorial { tutorialName = name, tutorialObject = Obj(name, go, active: false) });
        }
        return manager;
    }

    // ---- scenes ---------------------------------------------------------------------------------

    static void BuildMainMenu()
    {
        Camera();
        Persistent();
        var canvas = Canvas();
        var background = Obj("Background", canvas);
        var menu = Obj("MainMenu", canvas).AddComponent<MainMenu_Start>();
        menu.Background = background;
        menu.options = Obj("Options", canvas, active: false).AddComponent<MainMenu_Options>();
        // Options and credits hold a reference back to the menu.
        menu.options.mainMenu = menu;
        menu.credits = Obj("Credits", canvas, active: false).AddComponent<MainMenu_Credits>();
        menu.credits.mainMenu = menu;
    }

    static void BuildLevelSelect()
    {
        Camera();
        Persistent();
        Obj("UserInputManager").AddComponent<UserInputManager>();
        Obj("SaveLoadManager").AddComponent<SaveLoadManager>().gloveData = gloveData;
        var canvas = Canvas();
        Tutorials(canvas);
        var confirm = Obj("Confirmation", canvas).AddComponent<PanelConfirmation>();
        confirm.panel = Obj("Panel", confirm.gameObject, active: false);
        confirm.title = Label(Obj("Title", confirm.panel));
        confirm.subtitle = Label(Obj("Subtitle", confirm.panel));

        var worlds = Obj("Worlds", canvas);
        // One world per started block of ten levels: with 41 levels this makes five worlds, the
        // fifth holding only level index 40, because the inner loop also stops at the level count.
        for (var world = 0; world * 10 < levelData.levels.Count; world++)
        {
            var worldObject = Obj("World" + (world + 1), worlds);
            var levelNames = new List<string>();
            for (var level = 0; level < 10 && world * 10 + level < levelData.levels.Count; level++)
            {
                levelNames.Add(levelData.levels[world * 10 + level].monsterName);
                // Each icon gets its button, a lock marker, a number label and three stars that
                // start hidden.
                var icon = Obj("Level" + (level + 1), worldObject).AddComponent<LevelSelectIcon>();
                icon.levelButton = icon.gameObject.AddComponent<Button>();
                icon.lockedIcon = Obj("Locked", icon.gameObject);
                icon.numberIcon = Label(Obj("Number", icon.gameObject));
                icon.starsImage = Obj("Stars", icon.gameObject).AddComponent<LevelSelectStars>();
                for (var star = 0; star < 3; star++)
                {
                    icon.starsImage.stars.Add(Obj("Star" + (star + 1), icon.starsImage.gameObject, active: false));
                }
            }
            // A scene wakes its objects in no set order: here a world's icons wake before it.
            worldObject.AddComponent<LevelSelect>().levelNames.AddRange(levelNames);
        }

        Obj("TutorialsButton", canvas).AddComponent<Button>().gameObject.AddComponent<LevelSelect_Tutorials>();
        Obj("MonsterpediaButton", canvas).AddComponent<Button>().gameObject.AddComponent<LevelSelect_Monsterpedia>();
        Obj("InventoryButton", canvas).AddComponent<Button>().gameObject.AddComponent<LevelSelect_Inventory>();
    }

    static void BuildTreasureRoom()
    {
        Camera();
        Persistent();
        Obj("SaveLoadManager").AddComponent<SaveLoadManager>().gloveData = gloveData;
        Obj("BonusManager").AddComponent<BonusManager>();
        var canvas = Canvas();
        // The last level record picks the DD ending; with 41 levels that is index 40, and every
        // other level uses the FF ending.
        var isLastLevel = LevelManager.current_level == levelData.levels.Count - 1;
        var cutscene = Obj(isLastLevel ? "EndCutscene" : "TreasureCutscene", canvas);
        Anim(cutscene);
        // Background, auto-scroll text and black start hidden, and the text panel starts shown;
        // the end-cutscene messages that Host sends then drive them.
        var background = Obj("Background", cutscene, active: false);
        var textPanel = Obj("TextPanel", cutscene);
        var autoText = Obj("AutoText", cutscene, active: false, ui: true);
        autoText.AddComponent<AutoScrollLongText>();
        var black = Obj("Black", cutscene, active: false);
        if (isLastLevel)
        {
            // Both branches wire the same four objects; only the component type differs.
            var end = cutscene.AddComponent<Cutscene_DD_End>();
            (end.background, end.textPanel, end.autoText, end.black) = (background, textPanel, autoText, black);
        }
        else
        {
            var end = cutscene.AddComponent<Cutscene_FF_End>();
            (end.background, end.textPanel, end.autoText, end.black) = (background, textPanel, autoText, black);
        }
    }

    static void BuildGame()
    {
        Camera();
        Persistent();
        // 1 << 2 is 4, and ~4 sets every layer bit except bit 2, so input raycasts skip layer 2,
        // the layer given to slime pools, and reach the loot under them.
        Obj("UserInputManager").AddComponent<UserInputManager>().threeDLayer = ~(1 << 2);
        Obj("SaveLoadManager").AddComponent<SaveLoadManager>().gloveData = gloveData;
        Obj("GloveManager").AddComponent<GloveManager>();
        Obj("UnityAdsManager").AddComponent<UnityAdsManager>();

        var particles = Obj("BackgroundParticles").AddComponent<BackgroundParticlesManager>();
        foreach (var name in bgmNames)
        {
            // One particle set per music name, named after it.
            particles.particleSets.Add(Obj(name, particles.gameObject));
        }

        // Board centre (540, 800) with a 900 x 900 box spans x 90 to 990 and y 350 to 1250, the
        // area touches hit as terrain.
        var board = Obj("Board", (Transform)null, 540, 800);
        board.tag = "terrain";
        Box<BoxCollider>(board, 900, 900, 0);
        var bounds = board.AddComponent<GameBoardBounds>();

        // The monster starts hidden at (540, 1500), above the board.
        var monster = Obj("Monster", (Transform)null, 540, 1500, active: false);
        monster.AddComponent<SpriteRenderer>();
        Anim(monster, ("MONSTER_COINS", 0.5f));
        var monsterBody = monster.AddComponent<MonsterAnimation>();

        var canvas = Canvas();
        var foreground = Obj("WorldForeground", canvas, ui: true).AddComponent<Image>();
        Obj("CanvasBG", canvas, ui: true).tag = "canvasbg";
        // Canvas local (540, 960) is the centre of the 1080 x 1920 screen, so the full-screen
        // slime below covers every touch point.
        var sabotage = Obj("Sabotage", canvas, 540, 960, -50, ui: true);
        sabotage.tag = "sabotage";
        sabotage.AddComponent<ShakeSingle>();
        var heatSabotage = SlimeSabotage(sabotage.transform);

        var dryads = Obj("DryadManager").AddComponent<DryadManager>();
        dryads.dryad = Obj("Dryad", canvas, active: false);

        // The gold label and the gold bar both sit at (540, 1850), with the clock just below them
        // at y 1780.
        var goldDisplay = Label(Obj("Gold", canvas, 540, 1850));
        var clock = Obj("DoomClock", canvas, 540, 1780);
        Anim(clock);
        var timeDisplay = Label(Obj("Time", clock));

        var hud = Obj("HUD", canvas).AddComponent<HUDAnimations>();
        // The countdown clip lasts 3 s and the monster intro 2 s.
        hud.Countdown = Anim(Obj("Countdown", hud.gameObject, active: false), ("COUNTDOWN", 3));
        hud.monsterIntro = Anim(Obj("MonsterIntro", hud.gameObject, active: false), ("MONSTER_INTRO", 2));
        hud.monsterIntroName = Label(Obj("MonsterName", hud.monsterIntro.gameObject));
        hud.winPanel = Obj("Win", hud.gameObject, active: false);
        hud.bossWinPanel = Obj("BossWin", hud.gameObject, active: false);
        hud.losePanel = Obj("Lose", hud.gameObject, active: false);

        var rank = Obj("Rank", canvas).AddComponent<ShowRank>();
        // The results panel starts hidden and holds the four score labels.
        rank.resultsPanel = Obj("Results", rank.gameObject, active: false);
        Label(Obj("TimeScore", rank.resultsPanel)).gameObject.AddComponent<TextShowCurrentTimeScore>();
        Label(Obj("CrazeScore", rank.resultsPanel)).gameObject.AddComponent<TextShowCurrentCrazeScore>();
        Label(Obj("TotalScore", rank.resultsPanel)).gameObject.AddComponent<TextShowCurrentTotalScore>();
        Label(Obj("Coins", rank.resultsPanel)).gameObject.AddComponent<TextShowCurrentCoins>();
        var stars = Obj("Stars", canvas).AddComponent<ShowStars>();
        for (var i = 0; i < 3; i++)
        {
            // Three star objects, all hidden at first.
            stars.stars.Add(Obj("Star" + (i + 1), stars.gameObject, active: false));
        }

        var combo = Obj("Combo", canvas).AddComponent<ComboManager>();
        combo.ComboDisplay = Obj("ComboDisplay", combo.gameObject);
        combo.comboSprite = Obj("ComboSprite", combo.ComboDisplay);
        // The break and max sprites start hidden while the combo sprite shows.
        combo.breakSprite = Obj("BreakSprite", combo.ComboDisplay, active: false);
        combo.maxSprite = Obj("MaxSprite", combo.ComboDisplay, active: false);
        combo.ComboText = Label(Obj("ComboText", combo.ComboDisplay));
        combo.lootCraze = Anim(Obj("LootCraze", combo.gameObject, active: false));
        combo.comboAnnouncement = Anim(Obj("Announcement", combo.gameObject));

        var goldBar = Obj("GoldBar", canvas, 540, 1850);
        Anim(goldBar, ("GOLDBAR_PICKUP", 0.3f));
        var bar = goldBar.AddComponent<GUIGoldBar>();
        bar.baggedParticle = Particle(Obj("Bagged", goldBar));
        bar.bombedParticle = Particle(Obj("Bombed", goldBar));
        // PickCoin is an inactive template that moves toward the gold bar's transform.
        var pickCoin = Obj("PickCoin", canvas, active: false, ui: true);
        pickCoin.AddComponent<LerpToTransform2D>().target = goldBar.transform;
        bar.pickCoinAnimationPrefab = pickCoin;

        var flash = Obj("Flash", canvas, ui: true).AddComponent<Flash>();
        flash.image = flash.gameObject.AddComponent<Image>();
        // A clear colour makes the flash invisible until something changes it.
        flash.image.color = Color.clear;

        Tutorials(canvas);

        // LevelManager is made after everything it points to, and it gets all of its references
        // here.
        var levels = Obj("LevelManager").AddComponent<LevelManager>();
        levels.levelsData = levelData;
        levels.monsterData = monsterData;
        levels.MonsterBody = monsterBody;
        levels.spawnPool = Obj("SpawnPool").transform;
        levels.worldBackground = Obj("WorldBackground").AddComponent<SpriteRenderer>();
        levels.worldForeground = foreground;
        levels.pauseButton = Obj("PauseButton", canvas, 1000, 1850);
        levels.quitConfirmationPanel = Obj("QuitConfirmation", canvas, active: false);
        levels.bounds = bounds;
        levels.GoldDisplay = goldDisplay;
        levels.TimeDisplay = timeDisplay;
        levels.animations = hud;
        levels.showRank = rank;
        levels.showStar = stars;
        // The slime sabotage from SlimeSabotage is the only entry this builder puts in
        // sabotageList.
        levels.sabotageList.Add(heatSabotage);
        levels.victoryFade = Obj("VictoryFade", canvas, active: false);
    }

    /// <summary>Slime over the whole screen, worn down by taps.</summary>
    static SabotageSlimeBomb SlimeSabotage(Transform parent)
    {
        // The slime starts hidden, and its 1080 x 1920 box covers the whole screen. The game scene
        // and the Slime King boss each build their own.
        var go = Obj("SlimeSabotage", parent, active: false, ui: true);
        Anim(go);
        Box<BoxCollider2D>(go, 1080, 1920);
        var slime = go.AddComponent<SabotageSlimeBomb>();
        slime.saboType = Sabotage.SabotageType.SlimeBomb;
        return slime;
    }

    // ---- prefabs --------------------------------------------------------------------------------

    public static GameObject coin, fakeCoin, gem, hotCoin, radCoin, chestPlain;

    /// <summary>
    /// Order matters here: coin and gem exist before the chests read them through reflection, the
    /// plain chest before DeathDD uses it as the jackpot, and the volcano and bombs before
    /// DemonQueen takes them.
    /// </summary>
    static void MakePrefabs()
    {
        coin = Coin<CoinNew>("Coin", CoinNew.Type.REAL, 1);
        fakeCoin = Coin<CoinNew>("FakeCoin", CoinNew.Type.FAKE, 1);
        // A gem is a real coin worth 5; the radioactive coin is worth -1.
        gem = Coin<CoinNew>("Gem", CoinNew.Type.REAL, 5);
        hotCoin = Coin<Coin_Hot>("HotCoin", CoinNew.Type.FAKE, 1);
        hotCoin.GetComponent<Coin_Hot>().fire = Obj("Fire", hotCoin);
        radCoin = Coin<Coin_Rad>("RadCoin", CoinNew.Type.FAKE, -1);
        // One bomb per world, indexed by world number; index 3, the lava rock, is also the Demon
        // Queen's cave-in bomb.
        var bombs = new[] { Loot<Bomb>("Bomb"), Loot<Bomb_SeaMine>("SeaMine"), Loot<Bomb_LabBomb>("LabBomb"), Loot<Bomb_LavaRock>("LavaRock"), Loot<Bomb_DeathLootSpirit>("LootSpirit") };
        chestPlain = Chest<Chest>("Chest");
        var chests = new[] { chestPlain, Chest<Chest_SeaChest>("SeaChest"), Chest<Chest_LabChest>("LabChest"), Chest<Chest_VolcanoChest>("VolcanoChest"), Chest<Chest_DeathChest>("DeathChest") };

        var tapDust = Engine.NewPrefab("TapDust");
        tapDust.AddComponent<CreateTapDust>().tapDustPrefab = Effect("Dust");
        var tapForce = Engine.NewPrefab("TapForce");
        var force = tapForce.AddComponent<CreateTapForce>();
        force.tapPrefab = Effect("Shockwave");
        force.explosionRadius = 200;
        var tapHeat = Engine.NewPrefab("TapHeat");
        tapHeat.AddComponent<CreateTapHeat>().tapHeatPrefab = Effect("Heat");
        var volcano = Volcano();
        var bosses = new Dictionary<int, GameObject>
        {
            { 9, SlimeKing() }, { 19, Katooloo() }, { 29, Jane() }, { 39, DemonQueen(volcano, bombs[3]) }, { 40, DeathDD() },
        };

        // World is i / 10. For i = 35 this is world 3: hot fake coin, lava rock, volcano chest,
        // heat tap and the volcano event. For i = 40 it is world 4: plain fake coin, loot spirit,
        // death chest, dust tap and the DeathDD boss. The bomb and chest arrays hold five entries,
        // so a level index of 50 or more throws.
        for (var i = 0; i < levelData.levels.Count; i++)
        {
            var level = levelData.levels[i];
            var world = i / 10;
            // Sprites are named blanks; background and foreground share the level's music name.
            level.monsterSprite = new Sprite { name = level.monsterName };
            level.worldBackground = new Sprite { name = level.bgmName };
            level.worldForeground = new Sprite { name = level.bgmName };
            level.coinPrefab = coin;
            level.fakeCoinPrefab = world == 2 ? radCoin : world == 3 ? hotCoin : fakeCoin;
            level.bombPrefab = bombs[world];
            level.chestPrefab = chests[world];
            level.tapEffectPrefab = world == 1 ? tapForce : world == 3 ? tapHeat : tapDust;
            // A boss index takes its boss event; other levels in world 3 take the volcano, and the
            // rest get none.
            level.stageEventPrefab = bosses.TryGetValue(i, out var boss) ? boss : world == 3 ? volcano : null;
        }
    }

    static GameObject Effect(string name)
    {
        var effect = Engine.NewPrefab(name);
        Particle(effect);
        return effect;
    }

    static GameObject Loot<T>(string name) where T : Loot
    {
        var go = Engine.NewPrefab(name);
        // Every loot prefab carries the same clip set, including the COIN_PICK and SeaChest clip
        // names that Host checks for.
        Anim(go, ("COIN_PICK", 0.3f), ("LOOT_DESPAWN", 0.3f), ("CHEST_SHAKE", 0.2f), ("SeaChest_Tap", 0.2f), ("SeaChest_Release", 0.3f));
        Box<BoxCollider>(go, 100, 100);
        go.AddComponent<Rigidbody>();
        Obj("Mesh", go).AddComponent<MeshRenderer>();
        // The loot component is added last, after its animator, collider, body and mesh child
        // exist.
        go.AddComponent<T>();
        return go;
    }

    static GameObject Coin<T>(string name, CoinNew.Type type, int value) where T : CoinNew
    {
        var go = Loot<T>(name);
        // The coin tag and the AudioSource go on coins only, not on bombs or chests.
        go.tag = "coin";
        go.AddComponent<AudioSource>();
        var coinScript = go.GetComponent<T>();
        coinScript.type = type;
        coinScript.value = value;
        return go;
    }

    static GameObject Chest<T>(string name) where T : Loot
    {
        var go = Loot<T>(name);
        go.AddComponent<AnimEventSound>().sound1 = new AudioClip { name = "hit" };
        var renderer = go.GetComponentInChildren<MeshRenderer>(true);
        // Fields are matched by name, and any Texture field gets a blank texture named after it;
        // fields of a chest type that lacks these names stay untouched. The coin and gem statics
        // must already be set, or null is written.
        foreach (var field in typeof(T).GetFields())
        {
            if (field.Name == "coinPrefab") field.SetValue(go.GetComponent<T>(), coin);
            if (field.Name == "gemPrefab") field.SetValue(go.GetComponent<T>(), gem);
            if (field.Name == "myRenderer") field.SetValue(go.GetComponent<T>(), renderer);
            if (field.FieldType == typeof(Texture)) field.SetValue(go.GetComponent<T>(), new Texture { name = field.Name });
        }
        return go;
    }

    static GameObject Volcano()
    {
        var go = Engine.NewPrefab("StageEventVolcano");
        var meter = Obj("HeatMeter", go).AddComponent<HeatMeter>();
        meter.bar = (RectTransform)Obj("Bar", meter.gameObject, ui: true).transform;
        // The heat bar starts 400 x 40.
        meter.bar.sizeDelta = new Vector2(400, 40);
        go.AddComponent<StageEvent_Volcano>().heatMeter = meter;
        return go;
    }

    /// <summary>A pool that slides from the monster to the board and spoils the real coins it covers.</summary>
    static SlimePool Pool(GameObject parent)
    {
        var go = Obj("Pool", parent);
        // Layer 2 is the layer excluded from input raycasts in the game scene, so taps pass
        // through the pool.
        go.layer = 2;
        Box<BoxCollider>(go, 300, 300, 100);
        var pool = go.AddComponent<SlimePool>();
        // The pool starts disabled; Host sends DoCreatePool to a slime only after its pool has
        // been enabled.
        pool.enabled = false;
        pool.splashParticle = Particle(Obj("Splash", go));
        pool.contaminatedSlimeTexture = new Texture { name = "slimed" };
        return pool;
    }

    static GameObject SlimeKing()
    {
        var boss = Engine.NewPrefab("BossSlimeKing");
        var events = boss.AddComponent<BossEventSlimeKing>();

        var slime = Engine.NewPrefab("SlimeBig");
        // The 1 s SLIME_SPAWN clip is the one whose end Host waits for before sending
        // DoCreatePool.
        var anim = Anim(slime, ("SLIME_SPAWN", 1), ("SLIME_BUBBLE", 5), ("SLIME_BUBBLE_DESTROY", 0.5f));
        slime.AddComponent<Bounce>();
        var big = slime.AddComponent<Slimeking_Slime>();
        big.myAnim = anim;
        var bubble = Obj("Bubble", slime);
        bubble.AddComponent<MeshRenderer>();
        bubble.AddComponent<BounceColour>().myRenderer2 = bubble.AddComponent<SpriteRenderer>();
        Box<BoxCollider>(bubble, 200, 200);
        big.slimeBomb = bubble.AddComponent<SlimeBomb>();
        // The bubble's bomb starts disabled.
        big.slimeBomb.enabled = false;
        big.slimePool = Pool(slime);

        events.slimeBig = slime;
        // The boss's own slime sabotage is a child of the boss, separate from the one in the game
        // scene.
        events.slimeSabo = SlimeSabotage(boss.transform);
        return boss;
    }

    static GameObject Katooloo()
    {
        var boss = Engine.NewPrefab("BossKatooloo");
        var events = boss.AddComponent<BossEventKatooloo>();
        var ink = Engine.NewPrefab("Inksanity");
        var inkScript = ink.AddComponent<Katooloo_Ink>();
        // The ink reuses the SLIME_SPAWN clip name, so Host treats its spawn like the slime's.
        inkScript.myAnim = Anim(ink, ("SLIME_SPAWN", 1));
        inkScript.slimePool = Pool(ink);
        events.inksanity = ink;

        var tentacles = new Tentacle[8];
        for (var i = 0; i < 8; i++)
        {
            // The first four tentacles are on the left at x 0, the last four on the right at x
            // 1080, all at y 400, with z stepping 0, 10, 20, 30: i = 6 gives TentacleR3 at (1080,
            // 400, 20).
            var tentacle = Obj("Tentacle" + (i < 4 ? "L" : "R") + (i % 4 + 1), boss, i < 4 ? 0 : 1080, 400, i % 4 * 10);
            Anim(tentacle);
            tentacles[i] = tentacle.AddComponent<Tentacle>();
        }
        (events.tentacleL1, events.tentacleL2, events.tentacleL3, events.tentacleL4) = (tentacles[0], tentacles[1], tentacles[2], tentacles[3]);
        (events.tentacleR1, events.tentacleR2, events.tentacleR3, events.tentacleR4) = (tentacles[4], tentacles[5], tentacles[6], tentacles[7]);
        var smash = Obj("TentacleSmash", boss, active: false);
        // The smash sequence clip lasts 3 s, and its object starts hidden.
        smash.AddComponent<TentacleSmash>().myAnimator = Anim(smash, ("TENTACLESEQUENCE", 3));
        events.tentacle = smash.GetComponent<TentacleSmash>();
        return boss;
    }

    static GameObject Jane()
    {
        var boss = Engine.NewPrefab("BossJANE");
        var events = boss.AddComponent<BossEventJANE>();
        events.radPulse = Engine.NewPrefab("RadPulse");
        events.hackIntro = Obj("HackIntro", boss, active: false).AddComponent<HackIntro>();
        var hack = Obj("HackBackground", boss, active: false, ui: true);
        ((RectTransform)hack.transform).sizeDelta = new Vector2(1080, 1920);
        var skulls = hack.AddComponent<SabotageHackSkulls>();
        skulls.saboType = Sabotage.SabotageType.HackSkulls;
        skulls.myAnim = Anim(hack, ("HACKFRAME_DAMAGE", 0.3f));

        var skull = Engine.NewPrefab("HackSkull");
        skull.AddComponent<RectTransform>();
        Anim(skull);
        // Each skull takes taps through a 150 x 150 2D box.
        Box<BoxCollider2D>(skull, 150, 150);
        skull.AddComponent<HackSkull>();
        skulls.hackSkullPrefab = skull;
        events.hackBackground = skulls;
        return boss;
    }

    static GameObject DemonQueen(GameObject volcano, GameObject caveInBomb)
    {
        var boss = Engine.NewPrefab("BossDemonQueen");
        var events = boss.AddComponent<BossEventDemonQueen>();
        events.stageEventVolcano = volcano;
        events.caveInBombs = caveInBomb;
        var ritual = Obj("Ritual", boss, active: false, ui: true);
        Anim(ritual);
        var sabotage = ritual.AddComponent<SabotageRitual>();
        sabotage.saboType = Sabotage.SabotageType.Ritual;
        // The sigil template is an inactive child of the ritual, with a 150 x 150 box for taps.
        var sigil = Obj("Sigil", ritual, active: false);
        Anim(sigil);
        Box<BoxCollider>(sigil, 150, 150);
        sigil.AddComponent<RitualSigil>();
        sabotage.sigilPrefab = sigil;
        events.ritualBackground = sabotage;
        return boss;
    }

    static GameObject DeathDD()
    {
        var boss = Engine.NewPrefab("BossDeathDD");
        var events = boss.AddComponent<BossEventDeathDD>();
        events.radPulse = Engine.NewPrefab("RadPulse");
        var wheelObject = Obj("Wheel", boss, active: false, ui: true);
        Anim(wheelObject);
        var wheel = wheelObject.AddComponent<SabotageWheel>();
        wheel.saboType = Sabotage.SabotageType.Wheel;
        wheel.rotationTarget = Obj("Rotor", wheelObject).transform;
        wheel.rotationTarget2 = Obj("Pointer", wheelObject).transform;
        wheel.resultGUI = Obj("WheelResults", wheelObject, active: false).AddComponent<GUI_SabotageWheelResults>();
        foreach (var result in new[] { "Star", "Skull", "Coin", "Bomb" })
        {
            // Result panels are added in the same order as the segments: Star, Skull, Coin, Bomb.
            wheel.resultGUI.panels.Add(Obj(result, wheel.resultGUI.gameObject, active: false));
        }
        // The four 90-degree ranges run from -45 to 315 and cover the whole turn: Star around 0,
        // Skull 45 to 135, Coin 135 to 225, Bomb 225 to 315.
        wheel.segmentsList.Add(new WheelSegment { resultType = WheelSegment.WheelResult.Star, rotationMin = -45, rotationMax = 45 });
        wheel.segmentsList.Add(new WheelSegment { resultType = WheelSegment.WheelResult.Skull, rotationMin = 45, rotationMax = 135 });
        wheel.segmentsList.Add(new WheelSegment { resultType = WheelSegment.WheelResult.Coin, rotationMin = 135, rotationMax = 225 });
        wheel.segmentsList.Add(new WheelSegment { resultType = WheelSegment.WheelResult.Bomb, rotationMin = 225, rotationMax = 315 });
        wheel.explodeParticle = Effect("WheelBurst");
        wheel.gemPrefab = gem;
        // The jackpot is the plain chest prefab, so MakePrefabs has to make chestPlain before this
        // runs.
        wheel.chestJackpotPrefab = chestPlain;
        events.wheel = wheel;
        return boss;
    }
}
