/*
 * Keeps the pickup combo that REAL coins raise and fake coins break, and drives the on-screen
 * combo display. The single instance is published in Awake. IncrementCombo restarts a ComboPeriod
 * countdown. Update counts it down in scaled time while the display lifetime runs in unscaled
 * time; when the countdown reaches zero the combo resets quietly. Reaching maxCombo starts loot
 * craze mode, and any reset or break ends it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ComboManager : MonoBehaviour {

    public static ComboManager instance;

    public GameObject comboSprite;
    public GameObject breakSprite;
    public GameObject ComboDisplay;
    public GameObject maxSprite;
    public Text ComboText;
    public Animator lootCraze;
    public Animator comboAnnouncement;

    /// <summary>
    /// Clamped to 0 through maxCombo.
    /// </summary>
    private int CurrentCombo;     
    private Vector3 originalscale;
    /// <summary>
    /// comboreset runs in scaled time and decides when the combo ends; displaylifetime runs in
    /// unscaled time and decides when the display hides.
    /// </summary>
    private float comboreset;
    private float displaylifetime;

    public int maxCombo = 30;
    public float ComboPeriod = 1.5f;
    
    void Awake()
    {
        // Other scripts reach the manager through this static, so it must exist before coins call
        // it.
        instance = this;
    }

    void Start()
    {
        if (ComboDisplay != null)
        {
            ComboDisplay.gameObject.SetActive(false);

            // The display's starting scale is stored here, and IncrementCombo and AnimateDisplay
            // scale relative to it.
            originalscale.x = ComboDisplay.gameObject.transform.localScale.x;
            originalscale.y = ComboDisplay.gameObject.transform.localScale.y;
            originalscale.z = ComboDisplay.gameObject.transform.localScale.z;
        }     
    }

    public int GetCurrentCombo()
    {
        return CurrentCombo;
    }

    void UpdateComboTimer()
    {
        // While the combo is zero only the display lifetime left by a break ticks.
        if (CurrentCombo == 0)
        {
            if (displaylifetime > 0)
            {
                displaylifetime -= Time.unscaledDeltaTime;
                if (displaylifetime <= 0)
                {
                    ComboDisplay.gameObject.SetActive(false);
                }
            }
            return;
        }

        // With the default 1.5 seconds, a combo survives if the next REAL pickup comes within 1.5
        // scaled seconds of the last one.
        if (comboreset > 0)
        {
            comboreset -= Time.deltaTime;
            displaylifetime -= Time.unscaledDeltaTime;

            AnimateDisplay();
        }
        else
        {
            // A timeout resets without showing the break sprite and leaves the display to its own
            // lifetime.
            ResetCombo();
        }
    }

    private void AnimateDisplay()
    {
        // The interpolant is the time since the last increment. Half a second after an increment
        // p1 is 0.475, so each frame moves the scale 47.5 percent of the way from its current
        // value toward the stored original, shrinking it from the doubled size set in
        // IncrementCombo.
        float interpolant = ComboPeriod - comboreset;

        float p1 = 0.95f * interpolant;
        float p2 = 1 - p1;

        // bounce animation for display
        ComboDisplay.gameObject.transform.localScale = ComboDisplay.gameObject.transform.localScale * p2 + originalscale * p1;

        if (displaylifetime <= 0)
        {
            ComboDisplay.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        UpdateComboTimer();
    }

    public void IncrementCombo()
    {
        CurrentCombo++;        
        // At the cap, further pickups keep the combo at maxCombo but still refresh the timer and
        // replay the max branch.
        CurrentCombo = Mathf.Min(CurrentCombo, maxCombo);
        // Each pickup restarts both countdowns at the full period.
        comboreset = displaylifetime = ComboPeriod;
        
        ComboDisplay.transform.localScale = originalscale * 2.0f;

        comboSprite.SetActive(true);
        breakSprite.SetActive(false);
        maxSprite.SetActive(false);

        // Max Combo
        if (CurrentCombo == maxCombo)
        {
            ComboDisplay.SetActive(true);
            breakSprite.SetActive(false);
            ComboText.gameObject.SetActive(false);

            maxSprite.SetActive(true);

            DoActivateLootCraze();
        }
        else if (CurrentCombo > 1)
        {
            ComboDisplay.SetActive(true);
            breakSprite.SetActive(false);
            ComboText.gameObject.SetActive(true);

            // Text animations

            ComboText.text = CurrentCombo.ToString();
        }



        // Announcement stuff
        if(CurrentCombo == 5)
        {
            comboAnnouncement.Play("COMBO_GOOD", -1, 0f);
        }
        if (CurrentCombo == 15)
        {
            comboAnnouncement.Play("COMBO_GREAT", -1, 0f);
        }
        if (CurrentCombo == 25)
        {
            comboAnnouncement.Play("COMBO_SUPER", -1, 0f);
        }
    }

    public void ResetCombo()
    {
        CurrentCombo = 0;
        DoDeactivateLootCraze();
    }

    public void BreakCombo()
    {
        CurrentCombo = 0;
        // One unscaled second of break display, which the zero-combo branch of UpdateComboTimer
        // counts down before hiding.
        displaylifetime = 1;

        breakSprite.gameObject.SetActive(true);
        ComboText.gameObject.SetActive(false);
        comboSprite.gameObject.SetActive(false);

        DoDeactivateLootCraze();
    }

    public void DoActivateLootCraze()
    {
        // If craze mode is already on, nothing is activated again, so repeated max pickups do not
        // restart it.
        if (LevelManager.instance.isCrazeMode)
        {
            return;
        }

        lootCraze.gameObject.SetActive(true);
        lootCraze.SetBool("show", true);

        LevelManager.instance.DoActivateLootCraze();
    }

    public void DoDeactivateLootCraze()
    {
        // Only deactivates when the craze object is active, so resets outside craze mode do not
        // call into LevelManager.
        if (lootCraze.gameObject.activeInHierarchy)
        {
            lootCraze.SetBool("show", false);

            LevelManager.instance.DoDeactivateLootCraze();
        }
    }
}
