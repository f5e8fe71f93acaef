/*
 * Schedules the Slime King fight: large slime pools at 10, 15, 19, 22, 26, 35, 39 and 42 seconds
 * and a loot frenzy at 30 seconds. At 45 seconds a slime is started in bomb mode together with
 * full coin odds. Each slime is given this manager, whose DoActivateSabo and DoDeactivateSabo hand
 * the slime sabotage screen to LevelManager and take it back. OnDestroy resets the loot odds when
 * the fight object goes away.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class BossEventSlimeKing : BossEventManager
{
    public GameObject slimeBig;
    public SabotageSlimeBomb slimeSabo;

    // Use this for initialization
    void Start()
    {
        #region slime events        

        BossEvent evSlimeBig1 = new BossEvent(10.0f,
            delegate {
                // Every pool is a new instance of the slimeBig prefab, activated before its
                // Slimeking_Slime component is started.
                GameObject pool = Instantiate(slimeBig);
                pool.SetActive(true);
                pool.GetComponent<Slimeking_Slime>().DoActivatePool(this);
            });

        BossEvent evSlimeBig2 = new BossEvent(15.0f,
            delegate {
                GameObject pool = Instantiate(slimeBig);
                pool.SetActive(true);
                pool.GetComponent<Slimeking_Slime>().DoActivatePool(this);
            });

        BossEvent evSlimeBig3 = new BossEvent(19.0f,
            delegate {
                GameObject pool = Instantiate(slimeBig);
                pool.SetActive(true);
                pool.GetComponent<Slimeking_Slime>().DoActivatePool(this);
            });

        BossEvent evSlimeBig4 = new BossEvent(22.0f,
            delegate {
                GameObject pool = Instantiate(slimeBig);
                pool.SetActive(true);
                pool.GetComponent<Slimeking_Slime>().DoActivatePool(this);
            });

        BossEvent evSlimeBig5 = new BossEvent(26.0f,
            delegate {
                GameObject pool = Instantiate(slimeBig);
                pool.SetActive(true);
                pool.GetComponent<Slimeking_Slime>().DoActivatePool(this);
            });

        // Raises coin odds to 75 and sets bomb-to-chest to 0; fake-coin odds are left as they are.
        BossEvent evLootFrenzy1 = new BossEvent(30.0f,
            delegate {
                LevelManager.instance.currentLevelData.coinSpawnChance = 75;
                LevelManager.instance.currentLevelData.bombToChestRatio = 0;
            });

        BossEvent evSlimeBig6 = new BossEvent(35.0f,
            delegate {
                GameObject pool = Instantiate(slimeBig);
                pool.SetActive(true);
                pool.GetComponent<Slimeking_Slime>().DoActivatePool(this);
            });

        BossEvent evSlimeBig7 = new BossEvent(39.0f,
            delegate {
                GameObject pool = Instantiate(slimeBig);
                pool.SetActive(true);
                pool.GetComponent<Slimeking_Slime>().DoActivatePool(this);
            });

        BossEvent evSlimeBig8 = new BossEvent(42.0f,
            delegate {
                GameObject pool = Instantiate(slimeBig);
                pool.SetActive(true);
                pool.GetComponent<Slimeking_Slime>().DoActivatePool(this);
            });

        BossEvent evBombAndSlime = new BossEvent(45.0f,
            delegate {
                GameObject pool = Instantiate(slimeBig);
                pool.SetActive(true);
                // The last event uses DoActivateBomb instead of DoActivatePool on the same prefab
                // and also sets coin odds to 100.
                pool.GetComponent<Slimeking_Slime>().DoActivateBomb(this);

                LevelManager.instance.currentLevelData.coinSpawnChance = 100;
            });

        #endregion

        events.Add(evSlimeBig1);
        events.Add(evSlimeBig2);
        events.Add(evSlimeBig3);
        events.Add(evSlimeBig4);
        events.Add(evSlimeBig5);
        events.Add(evLootFrenzy1);
        events.Add(evSlimeBig6);
        events.Add(evSlimeBig7);
        events.Add(evSlimeBig8);
        events.Add(evBombAndSlime);
        
        // The slime sabotage screen is placed under the "sabotage" object at its origin and unit
        // scale before any event can use it.
        slimeSabo.transform.SetParent(GameObject.FindGameObjectWithTag("sabotage").transform);
        slimeSabo.transform.localPosition = Vector3.zero;
        slimeSabo.transform.localScale = Vector3.one;
    }

    public void DoActivateSabo()
    {
        // LevelManager takes the screen to show; DoDeactivateSabo passes no argument.
        LevelManager.instance.DoActivateSabotage(slimeSabo);
    }

    public void DoDeactivateSabo()
    {
        LevelManager.instance.DoDeactivateSabotage();
    }

    void OnDestroy()
    {
        // This fight changes no spawn interval, so only the loot odds are reset here.
        LevelManager.instance.currentLevelData.coinSpawnChance = 100;
        LevelManager.instance.currentLevelData.fakeCoinSpawnChance = 20;
        LevelManager.instance.currentLevelData.bombToChestRatio = 0;
    }
}
