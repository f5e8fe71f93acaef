using UnityEngine;

/// <summary>
/// The volcano levels' stage event: hot taps fill its heat meter, which starts the sabotage at
/// 100.
/// </summary>
public class StageEvent_Volcano : MonoBehaviour
{
    public static StageEvent_Volcano instance;

    public HeatMeter heatMeter;

    void Awake()
    {
        instance = this;
    }

    public void DoAddHeatMeter(float value)
    {
        heatMeter.DoAddBarPercent(value);
    }
}
