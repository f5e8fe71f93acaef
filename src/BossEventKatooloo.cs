/*
 * Scripts the Katooloo fight as one fixed timeline of ink pools and three bomb-and-smash waves.
 * Ink pools appear at 4, 9, 23, 28, 43 and 48 seconds. Each wave, at 10, 30 and 50 seconds, sets
 * coin odds to 100 with no fake coins and spawns two bombs lined up with two tentacles. Two or
 * three seconds later it triggers the tentacle smash. Loot odds drop back to 75/25 at 20 and 40
 * seconds, and OnDestroy does the same after the last wave.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class BossEventKatooloo : BossEventManager
{
    public GameObject inksanity;
    public Tentacle tentacleL1;
    public Tentacle tentacleL2;
    public Tentacle tentacleL3;
    public Tentacle tentacleL4;
    public Tentacle tentacleR1;
    public Tentacle tentacleR2;
    public Tentacle tentacleR3;
    public Tentacle tentacleR4;
    public TentacleSmash tentacle;

    /// <summary>
    /// Filled in Start with the eight inspector tentacles in a fixed left-then-right order;
    /// RandomTentacleSlam draws from it.
    /// </summary>
    List<Tentacle> tentacleList = new List<Tentacle>();

    // Use this for initialization
    void Start()
    {
        tentacleList.Add(tentacleL1);
        tentacleList.Add(tentacleL2);
        tentacleList.Add(tentacleL3);
        tentacleList.Add(tentacleL4);
        tentacleList.Add(tentacleR1);
        tentacleList.Add(tentacleR2);
        tentacleList.Add(tentacleR3);
        tentacleList.Add(tentacleR4);

        BossEvent evInk1 = new BossEvent(4.0f,
            delegate {
                // Each pool is a fresh copy of the ink prefab, switched on and then started
                // through its Katooloo_Ink component.
                GameObject inkPool = Instantiate(inksanity);
                inkPool.SetActive(true);
                inkPool.GetComponent<Katooloo_Ink>().DoActivatePool();
            });

        BossEvent evInk2 = new BossEvent(9.0f,
            delegate {
                GameObject inkPool = Instantiate(inksanity);
                inkPool.SetActive(true);
                inkPool.GetComponent<Katooloo_Ink>().DoActivatePool();
            });

        // Each wave is split into several events at the same time. The base class fires at most
        // one event per frame, so the odds change and then each bomb land on successive frames in
        // list order.
        BossEvent evBomb1 = new BossEvent(10.0f,
            delegate {
                LevelManager.instance.currentLevelData.coinSpawnChance = 100;
                LevelManager.instance.currentLevelData.fakeCoinSpawnChance = 0;
            });
        
        BossEvent evBomb1_1 = new BossEvent(10.0f,
            delegate {
                // Bomb position uses x 0, y -130 and the z of tentacle L2, read when the event
                // fires.
                LevelManager.instance.DoSpawnBomb(new Vector3(0, -130.0f, tentacleL2.transform.position.z));
            });

        BossEvent evBomb1_3 = new BossEvent(10.0f,
            delegate {
                LevelManager.instance.DoSpawnBomb(new Vector3(0, -130.0f, tentacleR4.transform.position.z));
            });

        // The smash follows the bombs by two seconds here; the second wave waits three (30 to 33).
        BossEvent evBomb1_2 = new BossEvent(12.0f,
            delegate {
                TentacleSmash();
            });

        // Undoes the wave's odds so normal loot resumes between waves.
        BossEvent evResetLoot1 = new BossEvent(20.0f,
            delegate {
                LevelManager.instance.currentLevelData.coinSpawnChance = 75;
                LevelManager.instance.currentLevelData.fakeCoinSpawnChance = 25;
                LevelManager.instance.currentLevelData.bombToChestRatio = 0;
            });
        
        BossEvent evInk3 = new BossEvent(23.0f,
            delegate {
                GameObject inkPool = Instantiate(inksanity);
                inkPool.SetActive(true);
                inkPool.GetComponent<Katooloo_Ink>().DoActivatePool();
            });

        BossEvent evInk4 = new BossEvent(28.0f,
            delegate {
                GameObject inkPool = Instantiate(inksanity);
                inkPool.SetActive(true);
                inkPool.GetComponent<Katooloo_Ink>().DoActivatePool();
            });

        BossEvent evBomb2 = new BossEvent(30.0f,
            delegate {
                LevelManager.instance.currentLevelData.coinSpawnChance = 100;
                LevelManager.instance.currentLevelData.fakeCoinSpawnChance = 0;
            });

        BossEvent evBomb2_1 = new BossEvent(30.0f,
            delegate {
                LevelManager.instance.DoSpawnBomb(new Vector3(0, -130.0f, tentacleL1.transform.position.z));
            });

        BossEvent evBomb2_3 = new BossEvent(30.0f,
            delegate {
                LevelManager.instance.DoSpawnBomb(new Vector3(0, -130.0f, tentacleR3.transform.position.z));
            });

        BossEvent evBomb2_2 = new BossEvent(33.0f,
            delegate {
                TentacleSmash();
            });

        BossEvent evResetLoot2 = new BossEvent(40.0f,
            delegate {
                LevelManager.instance.currentLevelData.coinSpawnChance = 75;
                LevelManager.instance.currentLevelData.fakeCoinSpawnChance = 25;
                LevelManager.instance.currentLevelData.bombToChestRatio = 0;
            });

        BossEvent evInk5 = new BossEvent(43.0f,
            delegate {
                GameObject inkPool = Instantiate(inksanity);
                inkPool.SetActive(true);
                inkPool.GetComponent<Katooloo_Ink>().DoActivatePool();
            });

        BossEvent evInk6 = new BossEvent(48.0f,
            delegate {
                GameObject inkPool = Instantiate(inksanity);
                inkPool.SetActive(true);
                inkPool.GetComponent<Katooloo_Ink>().DoActivatePool();
            });

        BossEvent evBomb3 = new BossEvent(50.0f,
            delegate {
                LevelManager.instance.currentLevelData.coinSpawnChance = 100;
                LevelManager.instance.currentLevelData.fakeCoinSpawnChance = 0;
                
            });

        BossEvent evBomb3_1 = new BossEvent(50.0f,
            delegate {
                LevelManager.instance.DoSpawnBomb(new Vector3(0, -130.0f, tentacleR2.transform.position.z));
            });

        BossEvent evBomb3_3 = new BossEvent(50.0f,
            delegate {
                LevelManager.instance.DoSpawnBomb(new Vector3(0, -130.0f, tentacleL3.transform.position.z));
            });

        BossEvent evBomb3_2 = new BossEvent(52.0f,
            delegate {
                TentacleSmash();
            });

        // Events are added in ascending time order. The base class only checks the next entry, so
        // an out-of-order time would hold back every later event.
        events.Add(evInk1);
        events.Add(evInk2);
        events.Add(evBomb1);
        events.Add(evBomb1_1);
        events.Add(evBomb1_3);
        events.Add(evBomb1_2);
        events.Add(evResetLoot1);
        events.Add(evInk3);
        events.Add(evInk4);
        events.Add(evBomb2);
        events.Add(evBomb2_1);
        events.Add(evBomb2_3);
        events.Add(evBomb2_2);
        events.Add(evResetLoot2);
        events.Add(evInk5);
        events.Add(evInk6);
        events.Add(evBomb3);
        events.Add(evBomb3_1);
        events.Add(evBomb3_3);
        events.Add(evBomb3_2);

        // The smash tentacle is moved under the object tagged "canvasbg" at its origin and unit
        // scale.
        tentacle.transform.SetParent(GameObject.FindGameObjectWithTag("canvasbg").transform);
        tentacle.transform.localPosition = Vector3.zero;
        tentacle.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Picks tentacleCount distinct tentacles by redrawing random slots until enough are found, so
    /// tentacleCount must not exceed the list's eight entries or the loop never ends. The chosen
    /// tentacles activate two seconds apart: with 3, at 0, 2 and 4 seconds.
    /// </summary>
    void RandomTentacleSlam(int tentacleCount)
    {
        List<Tentacle> selectedTentacles = new List<Tentacle>();
        while (selectedTentacles.Count < tentacleCount)
        {
            int randomSlot = Random.Range(0, tentacleList.Count);
            if (selectedTentacles.Contains(tentacleList[randomSlot]) == false)
            {
                selectedTentacles.Add(tentacleList[randomSlot]);
            }
        }
        for (int i = 0; i < selectedTentacles.Count; i++)
        {
            selectedTentacles[i].Invoke("DoActivate", i * 2);
        }
    }
    void TentacleSmash()
    {
        tentacle.DoActivate();
    }

    void OnDestroy()
    {
        // Sets the same 75/25/0 odds as the reset events, covering the end of the fight after the
        // third wave, which has no reset of its own.
        LevelManager.instance.currentLevelData.coinSpawnChance = 75;
        LevelManager.instance.currentLevelData.fakeCoinSpawnChance = 25;
        LevelManager.instance.currentLevelData.bombToChestRatio = 0;
    }
}
