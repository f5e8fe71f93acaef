/*
 * Schedules the JANE fight: radiation pulses spawn at the monster at 10 and 20 seconds, and at 30
 * seconds the hack sabotage begins. The hack runs in three steps. DoActivateHack stops loot
 * spawning and shows the intro, then HackIntro calls DoEndHackIntro to swap in the skull screen.
 * When SabotageHackSkulls is deactivated it calls DoClearHack, which restores the spawn interval,
 * applies the after-hack odds and starts a loot craze.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class BossEventJANE : BossEventManager
{
    public GameObject radPulse;
    public HackIntro hackIntro;
    public SabotageHackSkulls hackBackground;
    
    float startSpawnInterval;
    [Range(0, 100)]
    public int afterHackAllCoinsChance = 50;    
    [Range(0, 100)]
    public int afterHackFakeCoinChance = 50;
    [Range(0, 100)]
    public int afterHackBombToChestChance = 50;

    // Use this for initialization
    void Start()
    {
        // The Transform is captured once, but its position is read when each pulse fires, so
        // pulses follow the monster's current position.
        Transform monster = LevelManager.instance.MonsterBody.transform;
        BossEvent evRadPulse1 = new BossEvent(10.0f,
            delegate {
                GameObject pulse = Instantiate(radPulse);
                pulse.SetActive(true);
                pulse.transform.position = monster.position;
            });

        BossEvent evRadPulse2 = new BossEvent(20.0f,
            delegate {
                GameObject pulse = Instantiate(radPulse);
                pulse.SetActive(true);
                pulse.transform.position = monster.position;
            });
        
        BossEvent evHack = new BossEvent(30.0f,
            delegate {
                DoActivateHack();
            });

        events.Add(evRadPulse1);
        events.Add(evRadPulse2);
        events.Add(evHack);

        // Both hack screens get a back-reference to this manager and are parented under the
        // "sabotage" object at its origin.
        hackIntro.bossEvent = this;
        hackIntro.transform.SetParent(GameObject.FindGameObjectWithTag("sabotage").transform);
        hackIntro.transform.localPosition = Vector3.zero;
        hackIntro.transform.localScale = Vector3.one;

        hackBackground.bossEvent = this;
        hackBackground.transform.SetParent(GameObject.FindGameObjectWithTag("sabotage").transform);
        hackBackground.transform.localPosition = Vector3.zero;
        hackBackground.transform.localScale = Vector3.one;
        startSpawnInterval = LevelManager.instance.currentLevelData.spawnInterval;
    }

    void DoActivateHack()
    {
        hackIntro.gameObject.SetActive(true);
        // Regular spawning stalls until DoClearHack restores the interval saved at the end of
        // Start.
        LevelManager.instance.currentLevelData.spawnInterval = 999.0f;
        LevelManager.instance.DoDespawnAllLoots();
    }

    public void DoEndHackIntro()
    {
        hackIntro.gameObject.SetActive(false);
        hackBackground.gameObject.SetActive(true);
    }

    public void DoClearHack()
    {
        LevelManager.instance.currentLevelData.spawnInterval = startSpawnInterval;
        LevelManager.instance.currentLevelData.coinSpawnChance = afterHackAllCoinsChance;
        LevelManager.instance.currentLevelData.fakeCoinSpawnChance = afterHackFakeCoinChance;
        LevelManager.instance.currentLevelData.bombToChestRatio = afterHackBombToChestChance;
        ComboManager.instance.DoActivateLootCraze();
    }

    void OnDestroy()
    {
        LevelManager.instance.currentLevelData.spawnInterval = startSpawnInterval;
        // Fixed odds rather than the after-hack fields; the interval returns to the value saved in
        // Start.
        LevelManager.instance.currentLevelData.coinSpawnChance = 100;
        LevelManager.instance.currentLevelData.fakeCoinSpawnChance = 10;
        LevelManager.instance.currentLevelData.bombToChestRatio = 0;
    }
}
