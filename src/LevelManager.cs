/*
 * Runs one level of the game scene. Start loads the Level record for the static current_level.
 * BeginAnimation plays the optional intro and countdown, and Begin switches state to RUNNING.
 * While running, Update drives the clock, loot spawning and craze timing. IncrementGoldValue ends
 * the level in a win once gold meets the quota, and UpdateClock ends it in a loss when time runs
 * out. Sabotage and loot craze both rewrite the level's spawnInterval and later restore it from
 * startSpawnInterval, while progress, star and tutorial flags live in PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelManager : MonoBehaviour
{

    #region singleton
    /// <summary>
    /// Set in Awake, so each loaded game scene replaces it with its own manager.
    /// </summary>
    public static LevelManager instance = null;
    #endregion

    /// <summary>
    /// Drives the switch in Update: BEGINNING and END2 do nothing per frame, while LOSE and END
    /// each run once and then move to END2.
    /// </summary>
    [HideInInspector]
    public State state;

    public LevelData levelsData;
    public MonsterData monsterData;
    public MonsterAnimation MonsterBody;
    public Transform spawnPool;
    public SpriteRenderer worldBackground;
    public Image worldForeground;
    public GameObject pauseButton;
    public GameObject quitConfirmationPanel;

    public GameBoardBounds bounds;
    public Text GoldDisplay;
    public Text TimeDisplay;

    public HUDAnimations animations;
    public ShowRank showRank;
    public ShowStars showStar;

    [HideInInspector]
    public bool isSabotaged;

    /// <summary>
    /// DoActivateSabotage with no argument takes the first entry, so the list must not be empty
    /// then.
    /// </summary>
    public List<Sabotage> sabotageList = new List<Sabotage>();
    Sabotage currentSabotage;

    [HideInInspector]
    public bool isCrazeMode;

    public GameObject victoryFade;

    /// <summary>
    /// Both this and gold_quota are overwritten in Start from the level record, so their inspector
    /// values are not used.
    /// </summary>
    [HideInInspector]
    public float time_limit = 30.0f;

    [HideInInspector]
    public int gold_quota = 100;

    /// <summary>
    /// Scaled seconds since Begin; the remaining time is time_limit minus this.
    /// </summary>
    [HideInInspector]
    public float current_time;

    /// <summary>
    /// Every loot from SpawnLoot is added here; the bomb and chest limits count these entries, and
    /// a win despawns them all.
    /// </summary>
    [HideInInspector]
    public List<Loot> loots = new List<Loot>();

    /// <summary>
    /// Accumulates scaled seconds spent in craze mode during DoLogic and is not reset in this
    /// class.
    /// </summary>
    [HideInInspector]
    public float crazeDuration = 0.0f;

    /// <summary>
    /// Remaining seconds at which the once-per-second countdown sound starts.
    /// </summary>
    public float countdownStartTime = 5.0f;


    /// <summary>
    /// Seconds since the last spawn. Start seeds it with the full interval, so the first loot
    /// appears on the first running frame.
    /// </summary>
    float timer;

    [HideInInspector]
    public int current_gold = 0;

    [HideInInspector]
    public int timeScore;

    [HideInInspector]
    public int crazeScore;

    [HideInInspector]
    public int totalScore;

    /// <summary>
    /// Static, so it survives scene reloads; LevelSelect sets it and DoGoNextLevel advances it
    /// before reloading.
    /// </summary>
    public static int current_level;

    /// <summary>
    /// Real seconds the game stays frozen at timeScale 0 after a win, before it resumes at 0.3.
    /// </summary>
    public float victoryFreezeDuration = 3.0f;

    public static int currentWorldIndex;

    /// <summary>
    /// Maximum number of bombs, and of chests, counted in loots before SpawnLoot swaps in a plain
    /// coin.
    /// </summary>
    public int bombLimit = 3;
    public int chestLimit = 3;

    [HideInInspector]
    public Level currentLevelData;

    bool isCountingDown = false;

    /// <summary>
    /// Spawn interval saved before sabotage or craze changes it, and written back when either one
    /// ends.
    /// </summary>
    float startSpawnInterval;

    /// <summary>
    /// Limits the 30-second dryad check to at most once per level.
    /// </summary>
    bool checkedDryad;

    /// <summary>
    /// Unscaled time of the win, since scaled time stops when timeScale becomes 0.
    /// </summary>
    float freezeLastTime;

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start ()
    {
        // The level record must be loaded before BeginAnimation, which reads its monster name.
        currentLevelData = levelsData.DoGetLevelData(current_level);
        time_limit = currentLevelData.duration;
        gold_quota = currentLevelData.targetGold;
        startSpawnInterval = currentLevelData.spawnInterval;

        BeginAnimation();

        // Shows the full limit with zero hundredths; for example, 90 seconds gives "01:30:00".
        var minutes = (int)time_limit / 60;
        var seconds = (int)time_limit % 60;
        var ms = (int)((time_limit - seconds) * 100);
        string s_time = string.Format("{0}:{1}:{2}", minutes.ToString("D2"), seconds.ToString("D2"), "00");
        TimeDisplay.text = s_time;

        UpdateGoldDisplay();

        timer = currentLevelData.spawnInterval;

        SpriteRenderer sprRender = MonsterBody.GetComponent<SpriteRenderer>();
        sprRender.sprite = currentLevelData.monsterSprite;

        worldBackground.sprite = currentLevelData.worldBackground;
        worldForeground.sprite = currentLevelData.worldForeground;

        BackgroundParticlesManager.instance.DoActivateParticles(currentLevelData.bgmName);

        if (currentLevelData.tapEffectPrefab)
        {
            GameObject g = Instantiate(currentLevelData.tapEffectPrefab);
        }

        if (currentLevelData.stageEventPrefab)
        {
            GameObject g = Instantiate(currentLevelData.stageEventPrefab);
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        AnimationTasks.Update();

        switch (state)
        {
            case State.RUNNING:
                HandlePlayerInput();
                DoLogic();
                break;
            case State.WIN:
                // The WIN branch runs on every frame until the state changes, so these calls and
                // PlayerPrefs writes repeat each frame.
                SoundManager.instance.DoStopBGM(true);

                // Winning level index 1, 3 or 9 sets the flag that enables the tutorials,
                // monsterpedia or inventory button on the level select screen.
                if (current_level == 1)
                {
                    PlayerPrefs.SetInt("clearlevel2", 1);
                }
                if (current_level == 3)
                {
                    PlayerPrefs.SetInt("clearlevel4", 1);
                }
                if (current_level == 9)
                {
                    PlayerPrefs.SetInt("clearlevel10", 1);
                }

                // Progress is raised only when this is not a first boss clear. For example,
                // winning index 4 with maxlevelcleared at 3 stores 5.
                if (!CheckIsBossStageFirstClear())
                {
                    var maxLevelCleared = PlayerPrefs.GetInt("maxlevelcleared");
                    if (current_level + 1 > maxLevelCleared)
                    {
                        PlayerPrefs.SetInt("maxlevelcleared", current_level + 1);
                    }
                }

                // Once victoryFreezeDuration real seconds have passed since the freeze set in
                // IncrementGoldValue, the game resumes in slow motion.
                if (Time.unscaledTime - freezeLastTime >= victoryFreezeDuration)
                {
                    Time.timeScale = 0.3f;
                }
                break;
            case State.LOSE:
                // LOSE moves straight to END2, so the lose animation starts only once.
                pauseButton.SetActive(false);
                animations.PlayLose();
                state = State.END2;
                break;
            case State.END:
                // Undoes the win slow motion before the results screen.
                Time.timeScale = 1;
                pauseButton.SetActive(false);
                // The flag is true for levels 9, 19, 29 and 39 and for the last level index, the
                // same level test that CheckIsBossStageFirstClear uses.
                animations.PlayWin(current_level != 0 && (current_level-9)%10==0 || current_level==levelsData.levels.Count-1);
                CheckUnlockNewLevel();
                // Invoke counts scaled time, so with timeScale back at 1 the stars appear one
                // second later.
                showStar.Invoke("DoShowStars", 1);
                showRank.DoShowRank();

                state = State.END2;
                break;
            case State.END2:
                break;
        }
	}

    void Test()
    {
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            return;
        }

        if (Input.GetKeyDown(KeyCode.Z))
        {
            DryadManager.instance.DoSpawnDryad(100);
        }
    }

    /// <summary>
    /// For example, 45 gold against a quota of 100 shows "0045 / 0100".
    /// </summary>
    public void UpdateGoldDisplay()
    {
        string s_gold = string.Format("{0} / {1}", current_gold.ToString("D4"), gold_quota.ToString("D4"));
        GoldDisplay.text = s_gold;
    }

    /// <summary>
    /// Plays the monster intro only on the first try of indices 0, 3, 6 and 9 of each world, up to
    /// 40. The firsttry keys are read here but never written in this class.
    /// </summary>
    public void BeginAnimation()
    {
        bool playIntroAnim = false;
        bool fadeOutBGM = false;
        switch (current_level)
        {
            case 0:
                if (PlayerPrefs.GetInt("world1level1firsttry", 0) == 0)
                {
                    playIntroAnim = true;
                }
                break;
            case 3:
                if (PlayerPrefs.GetInt("world1level4firsttry", 0) == 0)
                {
                    playIntroAnim = true;
                }
                break;
            case 6:
                if (PlayerPrefs.GetInt("world1level7firsttry", 0) == 0)
                {
                    playIntroAnim = true;
                }
                break;
            case 9:
                if (PlayerPrefs.GetInt("world1level10firsttry", 0) == 0)
                {
                    playIntroAnim = true;
                    fadeOutBGM = true;
                }
                break;
            case 10:
                if (PlayerPrefs.GetInt("world2level1firsttry", 0) == 0)
                {
                    playIntroAnim = true;
                }
                break;
            case 13:
                if (PlayerPrefs.GetInt("world2level4firsttry", 0) == 0)
                {
                    playIntroAnim = true;
                }
                break;
            case 16:
                if (PlayerPrefs.GetInt("world2level7firsttry", 0) == 0)
                {
                    playIntroAnim = true;
                }
                break;
            case 19:
                if (PlayerPrefs.GetInt("world2level10firsttry", 0) == 0)
                {
                    playIntroAnim = true;
                    fadeOutBGM = true;
                }
                break;
            case 20:
                if (PlayerPrefs.GetInt("world3level1firsttry", 0) == 0)
                {
                    playIntroAnim = true;
                }
                break;
            case 23:
                if (PlayerPrefs.GetInt("world3level4firsttry", 0) == 0)
                {
                    playIntroAnim = true;
                }
                break;
            case 26:
                if (PlayerPrefs.GetInt("world3level7firsttry", 0) == 0)
                {
                    playIntroAnim = true;
                }
                break;
            case 29:
                if (PlayerPrefs.GetInt("world3level10firsttry", 0) == 0)
                {
                    playIntroAnim = true;
                    fadeOutBGM = true;
                }
                break;
            case 30:
                if (PlayerPrefs.GetInt("world4level1firsttry", 0) == 0)
                {
                    playIntroAnim = true;
                }
                break;
            case 33:
                if (PlayerPrefs.GetInt("world4level4firsttry", 0) == 0)
                {
                    playIntroAnim = true;
                }
                break;
            case 36:
                if (PlayerPrefs.GetInt("world4level7firsttry", 0) == 0)
                {
                    playIntroAnim = true;
                }
                break;
            case 39:
                if (PlayerPrefs.GetInt("world4level10firsttry", 0) == 0)
                {
                    playIntroAnim = true;
                    fadeOutBGM = true;
                }
                break;
            case 40:
                if (PlayerPrefs.GetInt("world5level1firsttry", 0) == 0)
                {
                    playIntroAnim = true;
                    fadeOutBGM = true;
                }
                break;
            default:
                break;
        }

        // With an intro, the countdown and the monster wait for the intro callback; otherwise they
        // start at once. Both paths end the countdown by calling Begin, and fadeOutBGM is set only
        // for 9, 19, 29, 39 and 40.
        if (playIntroAnim)
        {
            SoundManager.instance.DoStopBGM(false);
            animations.PlayMonsterIntro(currentLevelData.monsterName, delegate ()
            {
                animations.PlayCountDown(Begin);
                SoundManager.instance.DoStopBGM(fadeOutBGM);
                MonsterBody.gameObject.SetActive(true);
            });
        }
        else
        {
            animations.PlayCountDown(Begin);
            SoundManager.instance.DoStopBGM(false);
            MonsterBody.gameObject.SetActive(true);
        }

        // Marks this monster as met, under a key built from its index in monsterData.
        PlayerPrefs.SetInt("monster"+monsterData.DoGetMonsterIndex(currentLevelData.monsterName), 1);

        // BEGINNING keeps Update from running game logic until Begin sets RUNNING.
        state = State.BEGINNING;
    }

    public void Begin()
    {
        // Resets the elapsed time, so the clock counts down from the full limit.
        current_time = 0f;
        animations.Countdown.gameObject.SetActive(false);
        SaveLoadManager.instance.DoSaveLevelIntroCleared(current_level);
        SoundManager.instance.DoPlayBGM(currentLevelData.bgmName);
        state = State.RUNNING;

        // The first start of any level also opens the how-to-play tutorial, once per stored flag.
        if (PlayerPrefs.GetInt("tutorialhowtoplay") == 0)
        {
            PlayerPrefs.SetInt("tutorialhowtoplay", 1);
            TutorialManager.instance.DoActivate("howtoplay");
        }
    }

    /// <summary>
    /// Handles player action.
    /// </summary>
    void HandlePlayerInput()
    {
        // The right-click shortcut works only in the macOS editor.
        if (isSabotaged && Application.platform == RuntimePlatform.OSXEditor && Input.GetMouseButtonDown(1))
        {
            DoDeactivateSabotage();
        }

    }// HandlePlayerInput()

    /// <summary>
    /// Increments the gold value.
    /// </summary>
    /// <param name="value">Value.</param>
    public void IncrementGoldValue(int value)
    {
        // For example, 10 gold with a lootMultiplier of 2 adds 20.
        if (GloveManager.instance)
        {
            value *= GloveManager.instance.lootMultiplier;
        }

        current_gold += value;

        if (current_gold >= gold_quota)
        {
            state = State.WIN;
            UserInputManager.instance.canInput = false;
            // Stops the last-seconds countdown sound that CheckCountdown may have started.
            CancelInvoke("PlayCountdownSFX");

            // Freezing scaled time stops the clock, spawning and Invoke timers. The freeze length
            // is measured in unscaled time by the WIN branch of Update.
            Time.timeScale = 0;
            freezeLastTime = Time.unscaledTime;
            
            victoryFade.SetActive(true);

            SoundManager.instance.DoPlaySFX("victory");

            foreach (Loot l in loots)
            {
                // Switching to unscaled time lets the despawn animations play while timeScale is
                // 0.
                l.GetComponent<Animator>().updateMode = AnimatorUpdateMode.UnscaledTime;
                l.DoDespawn();
            }
        }
    }

    /// <summary>
    /// Updates the clock. 
    /// Sets the current, minute and seconds. 
    /// </summary>
    void UpdateClock()
    {
        // Uses scaled time, so a pause or the win freeze stops the clock.
        current_time += Time.deltaTime;
        var local_time = time_limit - current_time;

        // At 30 seconds left, one dryad spawns unless a dryad is already active; checkedDryad is
        // set either way, so this is checked only once.
        if (local_time <= 30)
        {
            if (!checkedDryad && !DryadManager.instance.isDryadActive)
            {
                DryadManager.instance.DoSpawnDryad(1);
            }
            checkedDryad = true;
        }
       
        // From 10 seconds left, the clock's parent Animator shows its warning state; the bool is
        // set again on every frame.
        if (local_time <= 10)
        {
            Animator doomClockAnim = TimeDisplay.GetComponentInParent<Animator>();
            doomClockAnim.SetBool("show", true);
        }

        // Running out of time ends sabotage and craze so spawn speed is restored; input stays off.
        if (local_time < 0)
        {
            local_time = 0;
            state = State.LOSE;

            DoDeactivateSabotage();
            DoDeactivateLootCraze();
            // After the sabotage ends, as that gives input back.
            UserInputManager.instance.canInput = false;
        }

        // Splits the remaining time into minutes, seconds and hundredths. For example, 75.5
        // seconds left gives 1, 15 and 50, shown as "01:15:50".
        var minutes = (int)local_time / 60;
        var seconds = (int)local_time % 60;
        var ms = (int)((local_time - (int)local_time) * 100);

        string s_time = string.Format("{0}:{1}:{2}", minutes.ToString("D2"), seconds.ToString("D2"), ms.ToString("D2"));
        TimeDisplay.text = s_time;

        CheckCountdown();
    }

    void CheckCountdown()
    {
        var time_left = time_limit - current_time;

        // InvokeRepeating fires at once and then every scaled second. With countdownStartTime at
        // 5, the sound plays at about 5, 4, 3, 2 and 1 seconds left, and isCountingDown stops it
        // being started twice.
        if (time_left <= countdownStartTime && !isCountingDown)
        {
            InvokeRepeating("PlayCountdownSFX", 0, 1);
            isCountingDown = true;
        }

        if (time_left <= 0)
        {
            CancelInvoke("PlayCountdownSFX");
        }
    }

    void PlayCountdownSFX()
    {
        SoundManager.instance.DoPlaySFX("countdown");
    }

    /// <summary>
    /// Clock Logic
    /// </summary>

    void DoLogic()
    {
        // The clock runs first, and SpawnLoot still runs on the frame the clock sets LOSE.
        UpdateClock();
        SpawnLoot();

        if (isCrazeMode)
        {
            crazeDuration += Time.deltaTime;
        }
    }

    void SpawnLoot()
    {
        // The interval is read on every frame, so sabotage (999) and craze (halved) take effect at
        // once.
        timer += Time.deltaTime;

        if (timer >= currentLevelData.spawnInterval)
        {
            timer = 0;

            MonsterBody.DoPlayAnimation("MONSTER_COINS");

            GameObject lootObject = null;

            // Integer Random.Range excludes its upper bound, so each roll is 1 to 100 and the
            // chances act as percentages. For example, a coinSpawnChance of 70 gives a real or
            // fake coin on rolls 1 to 70.
            int coinDice = UnityEngine.Random.Range(0, 100) + 1;

            if (coinDice <= currentLevelData.coinSpawnChance)
            {
                int fakeCoinDice = UnityEngine.Random.Range(0, 100) + 1;

                if (fakeCoinDice <= currentLevelData.fakeCoinSpawnChance)
                {
                    lootObject = Instantiate(currentLevelData.fakeCoinPrefab);
                }
                else
                {
                    lootObject = Instantiate(currentLevelData.coinPrefab);
                }
            }
            else
            {
                // A non-coin spawn is a bomb when the roll is at most bombToChestRatio, otherwise
                // a chest; either falls back to a plain coin once its limit is reached.
                int lootDice = UnityEngine.Random.Range(0, 100) + 1;

                if (lootDice <= currentLevelData.bombToChestRatio)
                {
                    if (CheckBombOverLimit())
                    {
                        lootObject = Instantiate(currentLevelData.coinPrefab);
                    }
                    else
                    {
                        lootObject = Instantiate(currentLevelData.bombPrefab);
                    }
                }
                else
                {
                    if (CheckChestOverLimit())
                    {
                        lootObject = Instantiate(currentLevelData.coinPrefab);
                    }
                    else
                    {
                        lootObject = Instantiate(currentLevelData.chestPrefab);
                    }
                }
            }

            // The loot starts at the monster and moves over one second to a random point inside
            // bounds.
            lootObject.transform.position = MonsterBody.transform.position;
            lootObject.transform.SetParent(spawnPool);

            var l = lootObject.GetComponentInChildren<Loot>();

            Vector3 targetPosition = bounds.GetRandomPosition();

            l.MoveTo(targetPosition, 1.0f);
            loots.Add(l);
        }
    }

    bool CheckBombOverLimit()
    {
        var count = 0;

        // Counts loots entries carrying any of the five bomb types and stops as soon as the count
        // reaches bombLimit. For example, with bombLimit 3 and three bombs listed, it returns
        // true.
        foreach (var loot in loots)
        {
            if (loot.GetComponent<Bomb>() || loot.GetComponent<Bomb_SeaMine>() || loot.GetComponent<Bomb_LabBomb>() 
                || loot.GetComponent<Bomb_LavaRock>() || loot.GetComponent<Bomb_DeathLootSpirit>())
            {
                count += 1;

                if (count >= bombLimit)
                {
                    return true;
                }
            }
        }

        return false;
    }

    bool CheckChestOverLimit()
    {
        var count = 0;

        // Same count as CheckBombOverLimit, but over the five chest types and chestLimit.
        foreach (var loot in loots)
        {
            if (loot.GetComponent<Chest>() || loot.GetComponent<Chest_SeaChest>() || loot.GetComponent<Chest_LabChest>()
                || loot.GetComponent<Chest_VolcanoChest>() || loot.GetComponent<Chest_DeathChest>())
            {
                count += 1;

                if (count >= chestLimit)
                {
                    return true;
                }
            }
        }

        return false;
    }


    /// <summary>
    /// True for level 9, 19, 29 or 39 whose glove key is still 0, where level/9 gives glove 1 to 4,
    /// or for the last level whose glove key uses index gloves.Count-2. Because &amp;&amp; binds
    /// tighter than ||, these are two alternatives.
    /// </summary>
    bool CheckIsBossStageFirstClear()
    {
        if (current_level != 0 && (current_level-9) % 10 == 0 && PlayerPrefs.GetInt("glove"+current_level/9) == 0
            || current_level == levelsData.levels.Count-1 && PlayerPrefs.GetInt("glove" + (SaveLoadManager.instance.gloveData.gloves.Count-2)) == 0)
        {
            return true;
        }
        return false;
    }

    public void DoSpawnBomb()
    {
        DoSpawnBomb(bounds.GetRandomPosition());
    }

    /// <summary>
    /// Bombs spawned here skip the bomb limit and are not added to loots, so neither the limit
    /// check nor the despawn on win sees them.
    /// </summary>
    public void DoSpawnBomb(Vector3 targetPosition)
    {
        MonsterBody.DoPlayAnimation("MONSTER_COINS");

        GameObject lootObject = Instantiate(currentLevelData.bombPrefab);

        lootObject.transform.position = MonsterBody.transform.position;
        lootObject.transform.SetParent(spawnPool);

        var l = lootObject.GetComponentInChildren<Loot>();
        l.MoveTo(targetPosition, 1.0f);
    }

    void CheckUnlockNewLevel()
    {
        // Creating the next level's stars key with 0 unlocks its icon on the level select, which
        // only tests that the key exists. For example, winning index 4 creates "level5stars"; an
        // existing value is left alone.
        if (current_level + 1 < levelsData.levels.Count)
        {
            string nextStarsKeyName = "level" + (current_level + 1) + "stars";
            if (!PlayerPrefs.HasKey(nextStarsKeyName))
            {
                PlayerPrefs.SetInt(nextStarsKeyName, 0);
            }
        }
    }
        
    void OnDestroy()
    {
        // This class turns UserInputManager's input flag off on win, loss, pause and sabotage, so
        // it is switched back on when the manager is destroyed.
        UserInputManager.instance.canInput = true;
        DoDeactivateLootCraze();
    }
    public void DoActivateSabotage(Sabotage.SabotageType targetSabotageType)
    {
        // Activates the first sabotage of the given type; if none matches, nothing happens.
        foreach(Sabotage sabotage in sabotageList)
        {
            if (sabotage.saboType == targetSabotageType)
            {
                DoActivateSabotage(sabotage);
                return;
            }
        }
    }

    public void DoActivateSabotage(Sabotage targetSabotage = null)
    {
        // Only one sabotage runs at a time, so a second call while one is active is ignored.
        if (isSabotaged)
        {
            return;
        }

        if (targetSabotage == null)
        {
            targetSabotage = sabotageList[0];
        }

        UserInputManager.instance.canInput = false;
        // Saves the current interval and sets it to 999 seconds, so no loot spawns while the
        // sabotage blocks input.
        startSpawnInterval = currentLevelData.spawnInterval;
        currentLevelData.spawnInterval = 999;
        currentSabotage = targetSabotage;
        targetSabotage.DoActivate();
        isSabotaged = true;
    }

    public void DoDeactivateSabotage()
    {
        // Does nothing when no sabotage is active, which UpdateClock relies on when time runs out.
        if (!isSabotaged)
        {
            return;
        }

        UserInputManager.instance.canInput = true;
        currentLevelData.spawnInterval = startSpawnInterval;
        isSabotaged = false;
        currentSabotage.DoDeactivate();
    }

    public void DoActivateLootCraze()
    {
        // Saves the interval, then halves it; for example, 2 seconds becomes 1.
        startSpawnInterval = currentLevelData.spawnInterval;
        currentLevelData.spawnInterval /= 2;
        isCrazeMode = true;

        if (PlayerPrefs.GetInt("tutorialcraze") == 0)
        {
            PlayerPrefs.SetInt("tutorialcraze", 1);
            TutorialManager.instance.DoActivate("craze");
        }
    }

    public void DoDeactivateLootCraze()
    {
        // Writes back the saved interval even when craze was never on; the value then comes from
        // Start or from the last sabotage.
        currentLevelData.spawnInterval = startSpawnInterval;
        isCrazeMode = false;
    }

    /// <summary>
    /// Same despawn as on a win, with animators switched to unscaled time so they still play while
    /// frozen.
    /// </summary>
    public void DoDespawnAllLoots()
    {
        foreach (Loot l in loots)
        {
            l.GetComponent<Animator>().updateMode = AnimatorUpdateMode.UnscaledTime;
            l.DoDespawn();
        }
    }

    public void DoPauseGame()
    {
        quitConfirmationPanel.SetActive(true);
        // A timeScale of 0 stops the clock, spawning and Invoke timers until DoResumeGame or
        // DoGoToLevelSelect sets it back to 1.
        Time.timeScale = 0;
        UserInputManager.instance.canInput = false;
    }

    public void DoResumeGame()
    {
        quitConfirmationPanel.SetActive(false);
        Time.timeScale = 1;
        UserInputManager.instance.canInput = true;
    }

    public void DoRestartLevel()
    {
        // Shows the ad before the reload when the dryad manager has flagged one.
        if (DryadManager.instance.willPlayAd)
        {
            DryadManager.instance.DoShowAd();
        }

        // The reload is queued on the loading screen and runs after DoActivate. Because
        // current_level is static, the same level loads again.
        GUILoadingScreen.instance.DoAddItemToLoad(delegate () { 
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        });
        GUILoadingScreen.instance.DoActivate();

    }

    public void DoGoNextLevel()
    {
        if (DryadManager.instance.willPlayAd)
        {
            DryadManager.instance.DoShowAd();
        }

        // A first boss clear goes to the treasure room without advancing current_level, and the
        // last level returns to level select. Any other level raises current_level and reloads the
        // scene with the next level.
        if (CheckIsBossStageFirstClear())
        {
            GUILoadingScreen.instance.DoAddItemToLoad(delegate () {
                SoundManager.instance.DoStopBGM(false);
                SceneManager.LoadScene("6_FF_TREASUREROOM");
            });
        }          
        else if (current_level == levelsData.levels.Count - 1)
        {
            GUILoadingScreen.instance.DoAddItemToLoad(delegate () {
                SceneManager.LoadScene("2a_LEVELSELECT");
                SoundManager.instance.DoPlayBGM("opening");
            });
        }
        else
        {
            current_level++;
            GUILoadingScreen.instance.DoAddItemToLoad(delegate () {
                SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
            });
        }

        GUILoadingScreen.instance.DoActivate();

    }

    public void DoGoToLevelSelect()
    {
        // Pausing and the win freeze leave timeScale at 0 or 0.3, and loading a scene does not
        // reset it.
        Time.timeScale = 1;
        if (DryadManager.instance.willPlayAd)
        {
            DryadManager.instance.DoShowAd();
        }

        // Without a loading screen, the level select scene loads directly.
        if (GUILoadingScreen.instance)
        {
            GUILoadingScreen.instance.DoAddItemToLoad(delegate () {
                SceneManager.LoadScene("2a_LEVELSELECT");
                SoundManager.instance.DoPlayBGM("opening");
            });
            GUILoadingScreen.instance.DoActivate();
        }
        else
        {
            SceneManager.LoadScene("2a_LEVELSELECT");
            SoundManager.instance.DoPlayBGM("opening");
        }
    }

    public int DoGetScoreToNextStar()
    {
        // Returns the score still needed for the next star, and 0 for 0 or 3 stars. For example,
        // one star, a two-star benchmark of 5000 and a saved score of 3200 give 1800.
        var stars = PlayerPrefs.GetInt("level" + current_level + "stars");
        if (stars == 0 || stars == 3)
        {
            return 0;
        }

        var score = PlayerPrefs.GetInt("level" + current_level + "score");

        if (stars == 1)
        {
            return (int)levelsData.levels[current_level].twoStarBenchMark - score;
        }
        if (stars == 2)
        {
            return (int)levelsData.levels[current_level].threeStarBenchMark - score;
        }

        Debug.LogWarning("Should not see this");
        return 0;
    }

    void OnApplicationFocus(bool focus)
    {
        // Losing focus during play opens the pause panel, unless a tutorial is showing.
        if (focus == false && state == State.RUNNING && !TutorialManager.instance.isActive)
        {
            DoPauseGame();
        }
    }

    /// <summary>
    /// BEGINNING lasts until the countdown ends and RUNNING during play. WIN holds the victory
    /// freeze, LOSE and END last one frame each, and END2 stays idle afterwards.
    /// </summary>
    public enum State
    {
        BEGINNING,
        RUNNING,
        WIN,
        LOSE,
        END,
        END2
    }

}
