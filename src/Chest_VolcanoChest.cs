/*
 * A volcano chest that opens in two phases. While it is sealed, each accepted tap lowers
 * healthTap. The tap that brings it to zero plays the break animation, and the seal is lifted on
 * the following release. Once unsealed, the chest works like the sea chest: holding it for
 * healthHoldDuration seconds breaks it, and releasing early resets the hold. Breaking scatters
 * coins and possibly a gem. canTap is cleared on the final break and set again by OnTapRecover.
 */
using UnityEngine;
using UnityEngine.UI;

public class Chest_VolcanoChest : Loot
{
    AnimEventSound animSound;
    public GameObject coinPrefab;
    public GameObject gemPrefab;
    /// <summary>
    /// Checked against a draw of 0 to 9, so each point is ten percent.
    /// </summary>
    [Range(0, 10)]
    public int gemSpawnChance;

    /// <summary>
    /// Counts down by one per accepted sealed tap; with the default 4, the fourth tap reaches 0 and
    /// plays the break animation.
    /// </summary>
    public float healthTap = 4f;
    public float healthHoldDuration = 1.5f;
    private float currentHealthDuration;
    /// <summary>
    /// Flips to false only in DoMouseUp, after healthTap has reached zero.
    /// </summary>
    private bool isSealed = true;

    public int minCoinSpawn = 3;
    public int maxCoinSpawn = 8;
    public float explosionForce = 2f;
    public float explosionRadius = 2f;

    // Use this for initialization
    void Start ()
    {
        animSound = GetComponent<AnimEventSound>();
    }	
	
	// Update is called once per frame
	void LateUpdate ()
    {
        if (canTap)
        {          
            if (PlayerPrefs.GetInt("tutorialchestvolcano") == 0)
            {
                PlayerPrefs.SetInt("tutorialchestvolcano", 1);
                TutorialManager.instance.DoActivate("P.Chest");
            }
        }                
    }

    public override bool DoMouseDown()
    {
        if (!base.DoMouseDown())
        {
            return false;
        }

        // While sealed, tap
        if (isSealed)
        {
            // Further taps after zero keep lowering healthTap below zero and replay the break
            // animation, until the release unseals the chest.
            healthTap--;
            if(healthTap <= 0)
            {
                myAnimator.Play("CHEST_GEM_BREAK", -1, 0f);                
            }
            else
            {
                myAnimator.Play("CHEST_GEM_HIT", -1, 0f);
                if (animSound)
                {
                    animSound.PlaySound1();
                }
            }            

        }
        else
        {
            // The hold animation is only started when the chest accepts taps, since the base check
            // above may pass while canTap is false.
            if(canTap)
                myAnimator.Play("SeaChest_Hold", -1, 0f);
        }

        return true;
    }

    public override bool DoHold()
    {
        // Unlike the sea chest, the hold is gated by the base DoHold.
        if(!base.DoHold())
        {
            return false;
        }

        // Hold
        if (!isSealed)
        {
            currentHealthDuration += Time.deltaTime;
            if (currentHealthDuration >= healthHoldDuration)
            {
                GetComponent<Collider>().enabled = false;
                // canTap is cleared together with the collider so that nothing else reacts to the
                // chest while it is being destroyed.
                canTap = false;
                BreakChest();
                DoDestroy();
            }
        }

        return true;
    }

    public override bool DoMouseUp()
    {
        if(!base.DoMouseUp())
        {
            return false;
        }

        // Release
        if (!isSealed)
        {            
            // With the default 1.5 seconds, a hold shorter than 0.5 seconds plays the tap
            // animation and a longer one plays the release animation; either way the progress is
            // then reset.
            if (currentHealthDuration < healthHoldDuration / 3)
            {
                myAnimator.Play("SeaChest_Tap", -1, 0f);
            }
            else
            {
                myAnimator.Play("SeaChest_Release", -1, 0f);
            }
            currentHealthDuration = 0f;
        }
        else
        {
            // The unseal waits for the release, so the press that cracks the seal cannot start
            // counting hold time in the same gesture.
            if (healthTap <= 0)
            {
                isSealed = false;
            }
        }
        return true;
    }

    void OnTapRecover()
    {
        canTap = true;
    }

    void BreakChest()
    {
        // The +1 makes the maximum inclusive: the defaults give 3 to 8 coins.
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

        var randomChance = Random.Range(0, 10);
        // Draws 0 to 9 and spawns on <, so the chance is gemSpawnChance in 10.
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
