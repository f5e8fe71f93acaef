/*
 * Drives the demon queen fight on the base class's timeline. Cave-ins at 15 and 45 seconds drop a
 * burst of bombs from above the board. The ritual at 30 seconds stops regular loot spawning and
 * shows the sigil sabotage screen. The ritual ends when SabotageRitual calls DoClearRitual, which
 * restores the spawn interval read at the end of Start, applies the after-ritual loot odds and
 * calls ComboManager's DoActivateLootCraze.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class BossEventDemonQueen : BossEventManager
{
    public GameObject stageEventVolcano;
    public GameObject caveInBombs;
    public SabotageRitual ritualBackground;

    float startSpawnInterval;
    bool isRitual;
    /// <summary>
    /// Percent values copied into the level's coin, fake-coin and bomb-to-chest settings once the
    /// ritual is cleared.
    /// </summary>
    public int afterRitualAllCoinsChance = 50;
    public int afterRitualFakeCoinChance = 50;
    public int afterRitualBombToChestChance = 50;

    // Use this for initialization
    void Start()
    {
        BossEvent evCaveIn1 = new BossEvent(15.0f,
            delegate {
                ActivateCaveIn();
            });
        BossEvent evRitual = new BossEvent(30.0f,
            delegate {
                DoActivateRitual();
            });
        BossEvent evCaveIn2 = new BossEvent(45.0f,
            delegate {
                ActivateCaveIn();
            });

        events.Add(evCaveIn1);
        events.Add(evRitual);
        events.Add(evCaveIn2);

        Instantiate(stageEventVolcano);
        ritualBackground.bossEvent = this;
        // The ritual screen is hung under the object tagged "sabotage", 100 units below its origin
        // and at unit scale.
        ritualBackground.transform.SetParent(GameObject.FindGameObjectWithTag("sabotage").transform);
        ritualBackground.transform.localPosition = new Vector3(0.0f, -100.0f, 0.0f);
        ritualBackground.transform.localScale = Vector3.one;
        startSpawnInterval = LevelManager.instance.currentLevelData.spawnInterval;
    }

    void ActivateCaveIn()
    {
        // Cave-ins are skipped while the ritual runs, so the 45-second one is lost if the ritual
        // is still active then. The flag is checked only here, so bombs already queued by Invoke
        // still land.
        if (isRitual)
        {
            return;
        }

        Shake.instance.DoShake(2.0f, 50.0f);
        for (int i = 0; i < 10; i++)
        {
            // Ten bombs, one every 0.2 seconds, from 0 to 1.8 seconds after the shake starts.
            Invoke("SpawnBombFromCeiling", i * 0.2f);
        }
    }

    void SpawnBombFromCeiling()
    {
        // A random point on the board raised 500 units, from which the bomb drops once gravity is
        // switched on below.
        Vector3 targetPos = GameBoardBounds.instance.GetRandomPosition() + new Vector3(0.0f, 500.0f, 0.0f);

        GameObject bombLoot = Instantiate(caveInBombs);
        bombLoot.SetActive(true);
        bombLoot.transform.position = targetPos;

        Rigidbody rb = bombLoot.GetComponent<Rigidbody>();
        rb.useGravity = true;
        rb.isKinematic = false;
        rb.constraints = RigidbodyConstraints.None;

        ConstantForce anotherRB = bombLoot.GetComponent<ConstantForce>();

        if (anotherRB)
        {
            anotherRB.enabled = true;
        }
    }

    void DoActivateRitual()
    {
        ritualBackground.gameObject.SetActive(true);
        // A very long interval stops regular loot spawning for the ritual; DoClearRitual puts back
        // the value saved in Start.
        LevelManager.instance.currentLevelData.spawnInterval = 999.0f;
        LevelManager.instance.DoDespawnAllLoots();
        isRitual = true;
    }

    public void DoClearRitual()
    {
        LevelManager.instance.currentLevelData.spawnInterval = startSpawnInterval;
        LevelManager.instance.currentLevelData.coinSpawnChance = afterRitualAllCoinsChance;
        LevelManager.instance.currentLevelData.fakeCoinSpawnChance = afterRitualFakeCoinChance;
        LevelManager.instance.currentLevelData.bombToChestRatio = afterRitualBombToChestChance;
        isRitual = false;
        ComboManager.instance.DoActivateLootCraze();
    }

    void OnDestroy()
    {
        // Restores the saved interval and fixed loot odds, so leaving the fight mid-ritual does
        // not leave spawning stalled.
        LevelManager.instance.currentLevelData.spawnInterval = startSpawnInterval;
        LevelManager.instance.currentLevelData.coinSpawnChance = 80;
        LevelManager.instance.currentLevelData.fakeCoinSpawnChance = 20;
        LevelManager.instance.currentLevelData.bombToChestRatio = 25;
    }
}
