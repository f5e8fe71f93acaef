using UnityEngine;

/// <summary>
/// One level's settings, an entry of LevelData. The defaults are the values LevelManager and the
/// bosses fall back to; prefabs and sprites are assigned by the host.
/// </summary>
[System.Serializable]
public class Level
{
    public float duration = 30;
    public int targetGold = 100;
    public float spawnInterval = 1;
    public int coinSpawnChance = 80;
    public int fakeCoinSpawnChance = 20;
    public int bombToChestRatio = 25;
    public float twoStarBenchMark;
    public float threeStarBenchMark;
    public string monsterName;
    public string bgmName;

    public Sprite monsterSprite;
    public Sprite worldBackground;
    public Sprite worldForeground;

    public GameObject coinPrefab;
    public GameObject fakeCoinPrefab;
    public GameObject bombPrefab;
    public GameObject chestPrefab;
    public GameObject tapEffectPrefab;
    public GameObject stageEventPrefab;
}
