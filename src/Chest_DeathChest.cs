/*
 * A two-stage chest. In Normal each accepted tap lowers coverHealth, and at zero the chest blanks
 * its light texture and enters Breaking. After breakInvincibilityDuration it becomes Broken. Once
 * Broken, LateUpdate cycles a light: after nullDuration of blank it ticks and picks red or green
 * at even odds, holds that for colourDuration, then blanks again. A tap on green costs one health
 * and at zero spills coins and maybe a gem. A tap on red despawns the chest with no loot. Taps
 * during Breaking or a blank light change nothing here.
 */
using UnityEngine;

public class Chest_DeathChest : Loot {
    private enum ChestCoverState { Normal, Breaking, Broken }
    private ChestCoverState currentBreakState;
    public int coverHealth = 6;
    public int health = 10;
    public int minCoinSpawn = 5;
    public int maxCoinSpawn = 10;
    public GameObject coinPrefab;
    public GameObject gemPrefab;
    [Range(0, 10)]
    public int gemSpawnChance = 0;
    public float explosionForce = 2;
    public float explosionRadius = 2;
    public MeshRenderer myRenderer;
    public float breakInvincibilityDuration = 1;
    public float nullDuration = 0.5f;
    public float colourDuration = 0.5f;
    /// <summary>
    /// Seconds spent in Breaking. It only advances in LateUpdate while canTap is true.
    /// </summary>
    private float breakInvincibilityLerp;
    public Texture nullTexture;
    public Texture redTexture;
    public Texture greenTexture;

    private enum ColourState { None, Red, Green }
    private ColourState currentColourState;
    private bool isGreen;
    /// <summary>
    /// Seconds spent in the current light state. It is shared by all three colour states and reset
    /// to 0 at every transition.
    /// </summary>
    private float lastLightTime;

    private AnimEventSound animSound;

    void Start() {
        animSound = GetComponent<AnimEventSound>();
    }

    void LateUpdate() {
        // Every timer below sits inside this check, so the cover break and the light cycle pause
        // whenever canTap is false.
        if (canTap) {
            if (PlayerPrefs.GetInt("tutorialdeathchest") == 0) {
                PlayerPrefs.SetInt("tutorialdeathchest", 1);
                TutorialManager.instance.DoActivate("chestdd");
            }

            switch (currentBreakState) {
                case ChestCoverState.Normal:
                    break;
                case ChestCoverState.Breaking:
                    // With breakInvincibilityDuration 1 at 60 frames a second, the cover breaks
                    // about 60 frames after its last hit.
                    breakInvincibilityLerp += Time.deltaTime;
                    if (breakInvincibilityLerp >= breakInvincibilityDuration) {
                        BreakCover();
                    }
                    break;
                case ChestCoverState.Broken:
                    switch (currentColourState) {
                        case ColourState.None:
                            lastLightTime += Time.deltaTime;
                            // With the defaults of 0.5 s blank and 0.5 s lit, one full
                            // blank-then-colour cycle takes about one second.
                            if (lastLightTime >= nullDuration) {
                                lastLightTime = 0;
                                SoundManager.instance.DoPlaySFX("tick");
                                // The integer Range(0, 2) returns 0 or 1, so red and green are
                                // equally likely on each tick.
                                int newState = UnityEngine.Random.Range(0, 2);
                                if (newState == 0) {
                                    myRenderer.material.mainTexture = redTexture;
                                    currentColourState = ColourState.Red;
                                }
                                else {
                                    myRenderer.material.mainTexture = greenTexture;
                                    currentColourState = ColourState.Green;
                                }
                            }
                            break;
                        case ColourState.Red:
                            lastLightTime += Time.deltaTime;
                            if (lastLightTime >= colourDuration) {
                                lastLightTime = 0;
                                myRenderer.material.mainTexture = nullTexture;
                                currentColourState = ColourState.None;
                            }
                            break;
                        case ColourState.Green:
                            lastLightTime += Time.deltaTime;
                            if (lastLightTime >= colourDuration) {
                                lastLightTime = 0;
                                myRenderer.material.mainTexture = nullTexture;
                                currentColourState = ColourState.None;
                            }
                            break;
                    }
                    break;
            }
        }
    }

    public override bool DoMouseDown() {
        if (base.DoMouseDown() == false) {
            return false;
        }
        switch (currentBreakState) {
            case ChestCoverState.Normal:
                // Cover hits never touch health; health only falls on taps made while the light is
                // green.
                coverHealth--;
                if (coverHealth <= 0) {
                    currentBreakState = ChestCoverState.Breaking;
                    myAnimator.SetInteger("coverstate", 1);
                    // The light goes blank as Breaking starts. currentColourState is still None,
                    // so the first Broken cycle begins with a full nullDuration wait.
                    myRenderer.material.mainTexture = nullTexture;
                }
                else {
                    myAnimator.Play("CHEST_SHAKE", -1, 0);
                    if (animSound) {
                        animSound.PlaySound1();
                    }
                }
                break;
            case ChestCoverState.Broken:
                if (currentColourState == ColourState.Red) {
                    // The collider is disabled first so no further click reaches a chest that is
                    // being despawned. A red tap yields no loot at all.
                    GetComponent<Collider>().enabled = false;
                    DoDespawn();
                    return true;
                }
                else if (currentColourState == ColourState.Green) {
                    health--;
                    if (health <= 0) {
                        GetComponent<Collider>().enabled = false;
                        BreakChest();
                        DoDestroy();
                    }
                    else {
                        myAnimator.Play("CHEST_SHAKE", -1, 0);
                        if (animSound) {
                            animSound.PlaySound1();
                        }
                    }
                }
                break;
        }
        return true;
    }

    /// <summary>
    /// Sets canTap back to true, which also resumes the LateUpdate timers.
    /// </summary>
    void OnTapRecover() {
        canTap = true;
    }

    private void BreakCover() {
        currentBreakState = ChestCoverState.Broken;
    }

    private void BreakChest() {
        // Same drop rules as the plain chest: coins from minCoinSpawn to maxCoinSpawn inclusive,
        // and a gem when a 0 to 9 roll is below gemSpawnChance.
        int coinSpawned = UnityEngine.Random.Range(minCoinSpawn, maxCoinSpawn + 1);
        for (int i = 0; i < coinSpawned; i++) {
            GameObject coinClone = Instantiate(coinPrefab);
            coinClone.transform.position = transform.position;
            coinClone.transform.SetParent(LevelManager.instance.spawnPool);

            Rigidbody coinClone_rb = coinClone.GetComponentInChildren<Rigidbody>();
            coinClone_rb.AddExplosionForce(explosionForce, transform.position, explosionRadius);
        }
        int gemAdder = UnityEngine.Random.Range(0, 10);
        if (gemAdder < gemSpawnChance) {
            GameObject gemClone = Instantiate(gemPrefab);
            gemClone.transform.position = transform.position;
            gemClone.transform.SetParent(LevelManager.instance.spawnPool);

            Rigidbody gemClone_rb = gemClone.GetComponentInChildren<Rigidbody>();
            gemClone_rb.AddExplosionForce(explosionForce, transform.position, explosionRadius);
        }
    }
}
