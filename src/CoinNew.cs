/*
 * A collectible coin whose effect on pickup depends on its type. Each frame, LateUpdate sets the
 * pitch of its audio from the current combo and shows a one-time tutorial for the kind of coin it
 * is. A tap disables its physics and calls Pickup. REAL coins raise the combo and add gold scaled
 * by the combo; FAKE and the other types vibrate and break the combo. DoContaminate can turn any
 * coin FAKE later on.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinNew : Loot
{
    /// <summary>
    /// REAL is the only type that adds gold; FAKE adds extra effects; BOMB and FAIRY fall to the
    /// default branch.
    /// </summary>
    public enum Type { REAL, FAKE, BOMB, FAIRY }
    public Type type;
    
    /// <summary>
    /// Multiplied by the combo at pickup, so a negative value would subtract gold.
    /// </summary>
    public int value = 1;

    public AudioClip pickNormalSFX;
    public AudioClip pickAbnormalSFX;

    private bool canVibrate = true;

    protected virtual void Start()
    {
        // Vibration is on unless the setting holds a value other than 1; a missing key counts as
        // 1.
        canVibrate = PlayerPrefs.GetInt("vibrate", 1) == 1 ? true : false;
    }

    void LateUpdate()
    {
        // Combo and pitch change
        var sources = GetComponents<AudioSource>();
        // The pitch is the combo divided by 10 and clamped to 0.7 to 3: a combo of 5 gives 0.5,
        // raised to 0.7, and a combo of 12 gives 1.2.
        foreach(var source in sources)
        {
            var pitch = (ComboManager.instance.GetCurrentCombo() / 10f);
            source.pitch = Mathf.Clamp(pitch, 0.7f, 3f);
        }

        if (canTap)
        {
            if (type == Type.REAL)
            {
                if (PlayerPrefs.GetInt("tutorialcoin") == 0)
                {
                    PlayerPrefs.SetInt("tutorialcoin", 1);
                    TutorialManager.instance.DoActivate("coin");
                }
                else if (name.ToLower().Contains("gem") && PlayerPrefs.GetInt("tutorialgem") == 0)
                {
                    PlayerPrefs.SetInt("tutorialgem", 1);
                    TutorialManager.instance.DoActivate("gem");
                }
            }
            else if (type == Type.FAKE)
            {
                if (PlayerPrefs.GetInt("tutorialfakecoin") == 0)
                {
                    PlayerPrefs.SetInt("tutorialfakecoin", 1);
                    TutorialManager.instance.DoActivate("fakecoin");
                }
            }
        }
    }

    public override bool DoMouseDown()
    {
        if (!base.DoMouseDown())
        {
            return false;
        }

        // Disable all "picking" condition
        GetComponent<Collider>().enabled = false;
        // ConstantForce requires a Rigidbody, so it is removed before the Rigidbody; removing the
        // Rigidbody with physics off keeps the coin where it was tapped while it animates.
        var forces = GetComponent<ConstantForce>();
        if (forces)
        {
            Destroy(GetComponent<ConstantForce>());
        }
        Destroy(GetComponent<Rigidbody>());

        // Pick
        Pickup();

        return true;
    }

    public void Pickup()
    {
        // General effect
        myAnimator.Play("COIN_PICK", -1, 0f);
        myAnimator.SetBool("pick", true);

        // Specific effect
        switch (type)
        {
            // The combo is raised before gold is added, so the new combo is used: a value of 1
            // picked while the combo is 2 adds 3 gold.
            case Type.REAL:                
                ComboManager.instance.IncrementCombo();
                LevelManager.instance.IncrementGoldValue(value * ComboManager.instance.GetCurrentCombo());
                LevelManager.instance.UpdateGoldDisplay();                               

                GUIGoldBar.instance.DoCreateCoinLerp(Input.mousePosition);

                break;

            case Type.FAKE:
                // Cancel if this is a radioactive coin and have gloves
                if(this is Coin_Rad && GloveManager.instance && GloveManager.instance.ignoreRad)
                {
                    value = Mathf.Abs(value);
                    goto case Type.REAL;
                }

                // Vibrate
                if (canVibrate)
                {
                    Handheld.Vibrate();
                }

                // Fake gold bar combo
                ComboManager.instance.BreakCombo();

                // Abnormal SFX
                if (pickAbnormalSFX)
                {
                    SoundManager.instance.DoPlaySFX(pickAbnormalSFX);
                }

                DryadManager.instance.DoSpawnDryad(5);

                break;

            // BOMB and FAIRY coins only vibrate and break the combo, with no gold and no dryad
            // spawn.
            default:
                // Vibrate
                if (canVibrate)
                {
                    Handheld.Vibrate();
                }

                // Fake gold bar combo
                ComboManager.instance.BreakCombo();
                break;
        }        
    }

    void OnDestroy()
    {
    }

    /// <summary>
    /// Turning the coin FAKE affects only a later Pickup, since the type is read at pickup time.
    /// </summary>
    public void DoContaminate()
    {
        type = Type.FAKE;        

        if (PlayerPrefs.GetInt("tutorialslimecoin") == 0)
        {
            PlayerPrefs.SetInt("tutorialslimecoin", 1);
            TutorialManager.instance.DoActivate("slimecoin");
        }
    }
}
