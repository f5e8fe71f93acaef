/*
 * Turns each new touch on terrain into a shockwave. A particle is placed at the hit point, and
 * unless force-ignoring gloves are worn, every Loot rigidbody within explosionRadius gets an
 * explosion force. LateUpdate shows the force tutorial once, on the first frame the level is
 * running.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreateTapForce : MonoBehaviour
{
    public GameObject tapPrefab;
    public float explosionForce = 2f;
    public float explosionRadius = 2f;

    void Start()
    {

    }

    void Update()
    {
        foreach (Touch touch in Input.touches)
        {
            if (touch.phase == TouchPhase.Began)
            {
                Vector3 v3 = touch.rawPosition;
                RaycastHit[] hits;
                // UI is not filtered here, so touches over interface elements still raycast into
                // the scene.
                Ray ray = Camera.main.ScreenPointToRay(v3);
                Debug.DrawRay(ray.origin, ray.direction, Color.yellow);
                hits = Physics.RaycastAll(ray, 9999f);
                // There is no early exit, so every terrain-tagged collider on the ray gets its own
                // shockwave.
                foreach (RaycastHit hit in hits)
                {
                    if (hit.transform.tag == "terrain")
                    {
                        // Particle
                        GameObject shockwave = (GameObject)Instantiate(tapPrefab);
                        shockwave.SetActive(true);
                        shockwave.transform.position = hit.point;

                        var mayTrigger = true;
                        // Gloves remove only the push; the particle still appears.
                        if (GloveManager.instance && GloveManager.instance.ignoreForce)
                        {
                            mayTrigger = false;                            
                        }

                        if (mayTrigger)
                        {
                            Collider[] objects = Physics.OverlapSphere(shockwave.transform.position, explosionRadius);
                            foreach (Collider col in objects)
                            {
                                // Only objects with a Loot component on the collider's own
                                // transform are pushed, so terrain and scenery are left alone.
                                if (!col.transform.GetComponent<Loot>())
                                {
                                    continue;
                                }

                                // The Rigidbody is looked up on the collider's own object; a
                                // collider on a child of the body is skipped.
                                Rigidbody rb = col.transform.GetComponent<Rigidbody>();
                                if (rb != null)
                                {
                                    rb.AddExplosionForce(explosionForce, shockwave.transform.position, explosionRadius);
                                }
                            }
                        }                       

                        // The destroy delay is the particle system's duration plus one second, so
                        // the effect can finish before removal.
                        Destroy(shockwave, shockwave.GetComponent<ParticleSystem>().main.duration + 1);
                    }
                }
            }
        }
    }

    void LateUpdate()
    {   
        if(LevelManager.instance.state == LevelManager.State.RUNNING)
        {
            if (PlayerPrefs.GetInt("tutorialforce") == 0)
            {
                PlayerPrefs.SetInt("tutorialforce", 1);
                TutorialManager.instance.DoActivate("force");
            }
        }        
    }
}
