/*
 * A tappable loot chest. Each tap that the base Loot.DoMouseDown accepts costs one health and
 * plays a shake animation and sound. At zero health the chest bursts into a random number of
 * coins, maybe a gem, and destroys itself. The first frame canTap is true, it also shows a
 * one-time chest tutorial.
 */
using UnityEngine;

public class Chest : Loot {
    public int health = 10;
    public int minCoinSpawn = 5;
    public int maxCoinSpawn = 10;
    public GameObject coinPrefab;
    public GameObject gemPrefab;
    [Range(0, 10)]
    public int gemSpawnChance = 0;
    public float explosionForce = 2;
    public float explosionRadius = 2;

    private AnimEventSound animSound;

    void Start() {
        animSound = GetComponent<AnimEventSound>();
    }

    void LateUpdate() {
        // The flag is stored in PlayerPrefs, so the tutorial fires only while the stored value is
        // still 0, even across sessions.
        if (canTap && PlayerPrefs.GetInt("tutorialchest") == 0) {
            PlayerPrefs.SetInt("tutorialchest", 1);
            TutorialManager.instance.DoActivate("chest");
        }
    }

    public override bool DoMouseDown() {
        // A rejected tap costs no health and reports false to the caller.
        if (base.DoMouseDown() == false) {
            return false;
        }
        health--;
        if (health <= 0) {
            // The constant force is removed and the collider is disabled before the loot spawns,
            // so the breaking chest stops being pushed and cannot receive further clicks.
            ConstantForce cf = GetComponent<ConstantForce>();
            if (cf) {
                Destroy(cf);
            }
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
        return true;
    }

    private void BreakChest() {
        // The integer Random.Range excludes its maximum, so the +1 makes maxCoinSpawn reachable.
        // With 5 and 10 the chest drops 5 to 10 coins.
        int coinSpawned = UnityEngine.Random.Range(minCoinSpawn, maxCoinSpawn + 1);
        for (int i = 0; i < coinSpawned; i++) {
            GameObject coinClone = Instantiate(coinPrefab);
            coinClone.transform.position = transform.position;
            coinClone.transform.SetParent(LevelManager.instance.spawnPool);
            
            Rigidbody coinClone_rb = coinClone.GetComponentInChildren<Rigidbody>();
            coinClone_rb.AddExplosionForce(explosionForce, transform.position, explosionRadius);
        }
        // gemAdder is 0 to 9, so gemSpawnChance counts tenths. A value of 3 gives a gem 30% of the
        // time, 0 never gives one and 10 always does.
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
