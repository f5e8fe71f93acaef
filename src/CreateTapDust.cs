/*
 * Spawns a dust particle where a new touch lands on terrain. Touches over UI are skipped. The
 * particle is destroyed a second after its system's duration.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreateTapDust : MonoBehaviour
{
    public GameObject tapDustPrefab;
    
    void Start()
    {
    }

    void Update()
    {
        // Checks pointer id 0, the first touch; if it is over UI, no touch gets dust this frame.
        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(0))
            return;


        foreach (Touch touch in Input.touches)
        {
            if (touch.phase == TouchPhase.Began)
            {
                Vector3 v3 = touch.rawPosition;
                RaycastHit[] hits;
                Ray ray = Camera.main.ScreenPointToRay(v3);
                Debug.DrawRay(ray.origin, ray.direction, Color.yellow);
                // RaycastAll returns every collider along the ray, in no guaranteed order.
                hits = Physics.RaycastAll(ray, 9999f);
                foreach (RaycastHit hit in hits)
                {
                    if (hit.transform.tag == "terrain")
                    {
                        // Particle
                        GameObject particle = (GameObject)Instantiate(tapDustPrefab);
                        particle.SetActive(true);
                        particle.transform.position = hit.point;
                        Destroy(particle, particle.GetComponent<ParticleSystem>().main.duration + 1);

                        // Returning here ends the whole Update, so at most one dust particle is
                        // made per frame even with several new touches.
                        return;
                    }
                }
            }
        }
    }
}
