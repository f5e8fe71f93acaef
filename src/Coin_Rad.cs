/*
 * A radioactive coin that starts as whatever type is set on the prefab and sets the rad animator
 * flag on Start. While it accepts taps, a timer runs for radDuration seconds. When the timer runs
 * out, the coin becomes a REAL coin worth 1. CoinNew's Pickup also lets rad-ignoring gloves treat
 * it as REAL before the timer runs out.
 */
using UnityEngine;
using UnityEngine.UI;

public class Coin_Rad : CoinNew
{
    public float radDuration = 3f;
    private float lastRadTime;

    [HideInInspector]
    private bool isRad = true;

    // Use this for initialization
    protected override void Start () 
    {
        base.Start();
        myAnimator.SetBool("rad", true);
    }
    
    // Update is called once per frame
    protected override void Update ()
    {
        base.Update();

        // The timer only advances while canTap is set, so time spent untappable does not count
        // toward the three seconds.
        if (canTap)
        {
            if (isRad)
            {
                lastRadTime += Time.deltaTime;
                if (lastRadTime >= radDuration)
                {
                    isRad = false;
                    type = Type.REAL;
                    // Value is forced to 1 whatever it was, so a coin with a negative value
                    // becomes an ordinary single coin.
                    value = 1;
                }
            }
        }
    }

    void LateUpdate ()
    {
        if (canTap)
        {
            if (PlayerPrefs.GetInt("tutorialcoinll") == 0)
            {
                PlayerPrefs.SetInt("tutorialcoinll", 1);
                TutorialManager.instance.DoActivate("Rad Coin");
            }
        }
    }
}
