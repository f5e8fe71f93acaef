using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Coin that stays hot for hotDuration seconds of tappable time, then cools into a plain REAL coin.
/// </summary>
public class Coin_Hot : CoinNew
{
    public GameObject fire;

    public float hotDuration = 3f;
    private float lastHotTime;

    [HideInInspector]
    public bool isHot = true;

    // Use this for initialization
    protected override void Start ()
    {
        base.Start();
        myAnimator.SetBool("hot", true);
    }
    
    // Update is called once per frame
    protected override void Update ()
    {
        base.Update();

        if (canTap)
        {
            if (isHot)
            {
                // The timer runs only while canTap is set, so time before the coin becomes
                // tappable does not count.
                lastHotTime += Time.deltaTime;
                if (lastHotTime >= hotDuration)
                {
                    isHot = false;
                    fire.SetActive(false);
                    type = Type.REAL;
                }
            }            
        }
    }

    void LateUpdate ()
    {
        if(canTap)
        {
            if (PlayerPrefs.GetInt("tutorialcoinvv") == 0)
            {
                PlayerPrefs.SetInt("tutorialcoinvv", 1);
                TutorialManager.instance.DoActivate("Hot Coin");
            }
        }
    }

    public override bool DoMouseDown()
    {
        var mayTrigger = true;
        // With heat-ignoring gloves, no heat is added, value is made non-negative and the type is
        // set to REAL, before the base call picks the coin up.
        if (GloveManager.instance && GloveManager.instance.ignoreHeat)
        {
            mayTrigger = false;
            value = Mathf.Abs(value);
            type = Type.REAL;
        }

        if(!base.DoMouseDown())
        {
            return false;
        }

        // A hot pick adds 80 to the volcano heat meter.
        if (StageEvent_Volcano.instance && isHot && mayTrigger)
        {
            StageEvent_Volcano.instance.DoAddHeatMeter(80);
        }

        return true;
    }    
}
