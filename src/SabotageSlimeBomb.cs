using UnityEngine;

/// <summary>
/// Slime over the screen. Each tap wears it down, and at zero it ends the sabotage.
/// </summary>
public class SabotageSlimeBomb : Sabotage
{
    public int health = 10;

    private int startHealth;

    /// <summary>
    /// Runs each time DoActivate shows it, so every slime starts at full health.
    /// </summary>
    void OnEnable()
    {
        if (startHealth == 0)
        {
            startHealth = health;
        }
        health = startHealth;
    }

    /// <summary>
    /// Input is off while a sabotage runs, so canInput is not checked here, like HackSkull.
    /// </summary>
    void OnMouseDown()
    {
        health -= 1;
        if (health == 0)
        {
            LevelManager.instance.DoDeactivateSabotage();
        }
    }

    /// <summary>
    /// Animation event at the end of the hide clip.
    /// </summary>
    void OnDeactivated()
    {
        gameObject.SetActive(false);
    }
}
