/*
 * A lab chest that the player taps to break. While canTap is set, LateUpdate shows the one-time
 * tutorial and cycles the chest's texture: blank, then red or green at random, then blank again.
 * DoMouseDown only does damage while the chest shows green. A tap in any other state despawns the
 * chest with no reward. When health runs out, BreakChest scatters coins and possibly a gem with an
 * explosion force from the chest's position.
 */
using UnityEngine;
using UnityEngine.UI;

public class Chest_LabChest : Loot
{
    AnimEventSound animSound;
    public GameObject coinPrefab;
    public GameObject gemPrefab;
    /// <summary>
    /// Compared against a draw of 0 to 9 in BreakChest, so each point is a ten percent gem chance
    /// and 10 makes the gem certain.
    /// </summary>
    [Range(0, 10)]
    public int gemSpawnChance;

    public int health = 10;

    public int minCoinSpawn = 5;
    public int maxCoinSpawn = 10;
    public float explosionForce = 2f;
    public float explosionRadius = 2f;

    public MeshRenderer myRenderer;
    public Texture nullTexture;
    public Texture redTexture;
    public Texture greenTexture;
    /// <summary>
    /// Drives the cycle in LateUpdate: None lasts nullDuration, then Red or Green lasts
    /// colourDuration, then back to None.
    /// </summary>
    enum ColourState { None, Red, Green }
    private ColourState currentColourState;
    private bool isGreen;
    public float nullDuration = 0.5f;
    public float colourDuration = 0.5f;
    /// <summary>
    /// A single timer shared by all three states; it is zeroed on every state change, so each phase
    /// is timed from its own start.
    /// </summary>
    private float lastLightTime;   

    // Use this for initialization
    void Start ()
    {
        animSound = GetComponent<AnimEventSound>();
    }	

    
    // Update is called once per frame
    void LateUpdate ()
    {
        // The colour cycle and tutorial only run while the chest accepts taps, so the light
        // freezes in whatever state it had when canTap went false.
        if (canTap)
        {
            // The PlayerPrefs flag is set before activating, so the tutorial fires once across
            // sessions.
            if (PlayerPrefs.GetInt("tutoriallabchest") == 0)
            {
                PlayerPrefs.SetInt("tutoriallabchest", 1);
                TutorialManager.instance.DoActivate("C.Chest");
            }     

            switch (currentColourState)
            {
                case ColourState.None:
                    lastLightTime += Time.deltaTime;
                    if (lastLightTime >= nullDuration)
                    {
                        lastLightTime = 0f;
                        SoundManager.instance.DoPlaySFX("tick");

                        // The integer Random.Range excludes its upper bound, so this yields 0 or
                        // 1, an even split between red and green.
                        var rand = UnityEngine.Random.Range(0, 2);
                        if(rand == 0)
                        {
                            myRenderer.material.mainTexture = redTexture;
                            currentColourState = ColourState.Red;
                        }
                        else
                        {
                            myRenderer.material.mainTexture = greenTexture;
                            currentColourState = ColourState.Green;
                        }
                    }
                    break;

                case ColourState.Red:
                    lastLightTime += Time.deltaTime;
                    if (lastLightTime >= colourDuration)
                    {
                        lastLightTime = 0f;
                        myRenderer.material.mainTexture = nullTexture;
                        currentColourState = ColourState.None;
                    }
                    break;

                case ColourState.Green:
                    lastLightTime += Time.deltaTime;
                    if (lastLightTime >= colourDuration)
                    {
                        lastLightTime = 0f;
                        myRenderer.material.mainTexture = nullTexture;
                        currentColourState = ColourState.None;
                    }
                    break;
            }            
        }        
    }

    // On tap down
    public override bool DoMouseDown()
    {
        // The base check decides whether this tap is accepted at all; a rejected tap leaves health
        // and colour untouched.
        if(!base.DoMouseDown())
        {
            return false;
        }

        // A tap on red or on blank ends the chest at once: its collider is switched off so no
        // further taps land, and it is despawned without BreakChest, so nothing drops.
        if(currentColourState != ColourState.Green)
        {
            GetComponent<Collider>().enabled = false;
            DoDespawn();
            return true;
        }

        // Only green taps reach here. With the default health of 10, the tenth green tap breaks
        // the chest.
        health--;

        if (health <= 0)
        {
            GetComponent<Collider>().enabled = false;
            BreakChest();
            DoDestroy();
        }
        else
        {
            // Restarting at normalized time 0 replays the shake from its start even if the
            // previous shake is still running.
            myAnimator.Play("CHEST_SHAKE", -1, 0f);
            if (animSound)
            {
                animSound.PlaySound1();
            }
        }

        return true;
    }

    // When can tap again
    void OnTapRecover()
    {
        // Restores canTap, which LateUpdate checks before it resumes the colour cycle.
        canTap = true;
    }

    void BreakChest()
    {
        // The integer Random.Range excludes its maximum, so the +1 makes maxCoinSpawn reachable:
        // the defaults give 5 to 10 coins.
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

        // Draws 0 to 9 and spawns on <, so gemSpawnChance 3 spawns a gem on 0, 1 or 2, which is 30
        // percent.
        var randomChance = Random.Range(0, 10);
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
