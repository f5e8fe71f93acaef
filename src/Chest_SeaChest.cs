/*
 * A sea chest that breaks when held rather than tapped. DoMouseDown starts the hold animation.
 * Each DoHold call adds the frame time to a counter and breaks the chest once the counter reaches
 * healthDuration. DoMouseUp picks a tap or release animation from how long the press lasted,
 * clears the counter and blocks input until OnTapRecover sets canTap again. Breaking spawns coins
 * and possibly a gem, pushed out from the chest.
 */
using UnityEngine;
using UnityEngine.UI;

public class Chest_SeaChest : Loot
{
    public GameObject coinPrefab;
    public GameObject gemPrefab;

    public float healthDuration = 1.5f;
    /// <summary>
    /// Seconds of the current hold; it is cleared on every release, so progress never carries over
    /// between presses.
    /// </summary>
    private float currentHealthDuration;

    public int minCoinSpawn = 1;
    public int maxCoinSpawn = 5;
    public float explosionForce = 2f;
    public float explosionRadius = 2f;

    [Range(0, 100)]
    public int gemSpawnChance = 50;

    // Use this for initialization
    void Start ()
    {		
	}

    void LateUpdate ()
    {
        if(canTap)
        {
            if (PlayerPrefs.GetInt("tutorialchestsea") == 0)
            {
                PlayerPrefs.SetInt("tutorialchestsea", 1);
                TutorialManager.instance.DoActivate("L.Chest");
            }
        }
    }        

    public override bool DoMouseDown()
    {
        // The input and canTap checks are done here directly, instead of through the base
        // DoMouseDown.
        if(!UserInputManager.instance.canInput)
        {
            return false;
        }

        if (!canTap)
        {
            return false;
        }

        myAnimator.Play("SeaChest_Hold", -1, 0f);

        return true;
    }

    public override bool DoHold()
    {
        if (!UserInputManager.instance.canInput)
        {
            return false;
        }

        if (!canTap)
        {
            return false;
        }

        // Time.deltaTime is added once per DoHold call, so this counts seconds held only if DoHold
        // is called once per frame.
        currentHealthDuration += Time.deltaTime;
        if(currentHealthDuration >= healthDuration)
        {
            // The collider is turned off first so that no further hold or release reaches a chest
            // that is being destroyed.
            GetComponent<Collider>().enabled = false;
            BreakChest();
            DoDestroy();
        }

        return true;
    }

    public override bool DoMouseUp()
    {
        if(!base.DoMouseUp())
        {
            return false;
        }
        // Each release locks the chest until OnTapRecover runs, so a new press is refused by the
        // canTap checks until then.
        canTap = false;

        // With the default 1.5 seconds the cut is 0.5: a press shorter than 0.5 seconds plays the
        // tap animation, and a longer one plays the release animation.
        if (currentHealthDuration < healthDuration / 3)
        {
            myAnimator.Play("SeaChest_Tap", -1, 0f);
        }
        else
        {
            myAnimator.Play("SeaChest_Release", -1, 0f);
        }
        currentHealthDuration = 0f;

        return true;
    }

    void OnTapRecover()
    {
        canTap = true;
    }

    // Break the chest
    void BreakChest()
    {
        // The +1 makes the maximum inclusive, so the defaults give 1 to 5 coins.
        var spawnAmount = UnityEngine.Random.Range(minCoinSpawn, maxCoinSpawn + 1);
        for (var i = 0; i < spawnAmount; i++)
        {
            // Create the treasure
            GameObject coinClone = (GameObject)Instantiate(coinPrefab);
            coinClone.transform.position = this.transform.position;
            coinClone.transform.SetParent(LevelManager.instance.spawnPool);
            Rigidbody rb = coinClone.GetComponentInChildren<Rigidbody>();
            rb.AddExplosionForce(explosionForce, this.transform.position, explosionRadius);
        }

        // Draws 0 to 99 and spawns on <, so the chance is gemSpawnChance in 100.
        var randomChance = Random.Range(0, 100);
        if (randomChance < gemSpawnChance)
        {
            // Create the treasure
            GameObject gemClone = (GameObject)Instantiate(gemPrefab);
            gemClone.transform.position = this.transform.position;
            gemClone.transform.SetParent(LevelManager.instance.spawnPool);
            Rigidbody rb = gemClone.GetComponentInChildren<Rigidbody>();
            rb.AddExplosionForce(explosionForce, this.transform.position, explosionRadius);
        }
    }
}
