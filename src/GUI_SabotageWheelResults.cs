using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the panel of the wheel's result. Panels are listed in WheelSegment.WheelResult order.
/// </summary>
public class GUI_SabotageWheelResults : MonoBehaviour
{
    public List<GameObject> panels = new List<GameObject>();

    public void DoActivate(WheelSegment.WheelResult result)
    {
        gameObject.SetActive(true);
        for (int i = 0; i < panels.Count; i++)
        {
            panels[i].SetActive(i == (int)result);
        }
    }

    public void DoDeactivate()
    {
        foreach (GameObject panel in panels)
        {
            panel.SetActive(false);
        }
        gameObject.SetActive(false);
    }
}
