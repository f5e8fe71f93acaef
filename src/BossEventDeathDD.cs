using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Boss script that fires radiation pulses while rad is on and, at 30 s, opens the prize wheel
/// sabotage. The wheel's results change the odds here for a number of seconds.
/// </summary>
public class BossEventDeathDD : BossEventManager
{
    public SabotageWheel wheel;
    public GameObject radPulse;

    bool isRadEnabled = true;
    Transform monster;

    // Use this for initialization
    void Start()
    {
        monster = LevelManager.instance.MonsterBody.transform;

        BossEvent evRadPulse1 = new BossEvent(10.0f,
            delegate {
                SpawnRadPulse();
            });

        BossEvent evRadPulse2 = new BossEvent(20.0f,
            delegate {
                SpawnRadPulse();
            });

        BossEvent evWheel = new BossEvent(30.0f,
            delegate {
                LevelManager.instance.DoActivateSabotage(wheel);
            });

        BossEvent evRadPulse3 = new BossEvent(40.0f,
            delegate {
                SpawnRadPulse();
            });

        BossEvent evRadPulse4 = new BossEvent(50.0f,
            delegate {
                SpawnRadPulse();
            });

        events.Add(evRadPulse1);
        events.Add(evRadPulse2);
        events.Add(evWheel);
        events.Add(evRadPulse3);
        events.Add(evRadPulse4);

        wheel.bossEvent = this;
        wheel.transform.SetParent(GameObject.FindGameObjectWithTag("sabotage").transform);
        wheel.transform.localPosition = Vector3.zero;
        wheel.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// A pulse that falls due while rad is off is skipped, not delayed.
    /// </summary>
    void SpawnRadPulse()
    {
        if (!isRadEnabled)
        {
            return;
        }

        GameObject pulse = Instantiate(radPulse);
        pulse.SetActive(true);
        pulse.transform.position = monster.position;
    }

    public void DoSetCoinSpawnChance(int value, float seconds)
    {
        Level level = LevelManager.instance.currentLevelData;
        StartCoroutine(SetForSeconds(v => level.coinSpawnChance = v, level.coinSpawnChance, value, seconds));
    }

    public void DoSetFakeCoinSpawnChance(int value, float seconds)
    {
        Level level = LevelManager.instance.currentLevelData;
        StartCoroutine(SetForSeconds(v => level.fakeCoinSpawnChance = v, level.fakeCoinSpawnChance, value, seconds));
    }

    public void DoSetBombToChestChance(int value, float seconds)
    {
        Level level = LevelManager.instance.currentLevelData;
        StartCoroutine(SetForSeconds(v => level.bombToChestRatio = v, level.bombToChestRatio, value, seconds));
    }

    public void DoEnableRad(bool enable, float seconds)
    {
        StartCoroutine(EnableRad(enable, seconds));
    }

    // The waits are in game time, which the wheel holds at zero until DoClearSabo, so the seconds
    // count from the end of the sabotage.
    IEnumerator SetForSeconds(System.Action<int> setOdds, int oldValue, int value, float seconds)
    {
        setOdds(value);
        yield return new WaitForSeconds(seconds);
        setOdds(oldValue);
    }

    IEnumerator EnableRad(bool enable, float seconds)
    {
        bool oldValue = isRadEnabled;
        isRadEnabled = enable;
        yield return new WaitForSeconds(seconds);
        isRadEnabled = oldValue;
    }

    /// <summary>
    /// Called by the wheel once its hide clip ends.
    /// </summary>
    public void DoClearSabo()
    {
        Time.timeScale = 1;
        wheel.gameObject.SetActive(false);
        LevelManager.instance.DoDeactivateSabotage();
    }

    /// <summary>
    /// Resets the odds for the next level, whatever the wheel left them at.
    /// </summary>
    void OnDestroy()
    {
        LevelManager.instance.currentLevelData.coinSpawnChance = 80;
        LevelManager.instance.currentLevelData.fakeCoinSpawnChance = 20;
        LevelManager.instance.currentLevelData.bombToChestRatio = 25;
    }
}
