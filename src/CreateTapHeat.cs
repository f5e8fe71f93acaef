/*
 * Adds heat to the volcano stage while the mouse or primary touch presses on terrain. A new press
 * adds 5 heat and restarts the interval. Holding adds 10 more each heatInterval seconds, so a 2.5
 * second hold with the default interval adds 5, 10 and 10, a total of 25. Presses over UI, on
 * other objects or with heat-ignoring gloves add nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreateTapHeat : MonoBehaviour
{
    public GameObject tapHeatPrefab;

    public float heatInterval = 1f;
    private float heatLerp;
    private bool isHeating;

    void Start()
    {
    }

    void Update()
    {
        if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(0))
            return;
        
        RaycastHit hit;
        // Unlike the tap scripts, this follows Input.mousePosition, so it reacts to the mouse or
        // the primary touch only.
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        var mayTrigger = false;
        // Raycast reports only the nearest hit, so anything in front of the terrain blocks the
        // heat.
        if (Physics.Raycast(ray, out hit))
        {
            if (hit.transform.tag != "terrain")
            {
                return;
            }
            mayTrigger = true;

            if (GloveManager.instance && GloveManager.instance.ignoreHeat)
            {
                mayTrigger = false;
            }
        }
        
        

        // With no volcano event, or with no ray hit at all, mayTrigger stays false and heatLerp
        // keeps its last value.
        if (StageEvent_Volcano.instance && mayTrigger)
        {
            if (Input.GetMouseButtonDown(0))
            {                

                heatLerp = 0;
                StageEvent_Volcano.instance.DoAddHeatMeter(5);
            }
            else if (Input.GetMouseButton(0))
            {
                heatLerp += Time.deltaTime;
                if(heatLerp >= heatInterval)
                {
                    heatLerp = 0f;
                    StageEvent_Volcano.instance.DoAddHeatMeter(10);
                }                
            }
        }        
    }
}
