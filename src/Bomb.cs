using UnityEngine;

/// <summary>
/// A tapped bomb explodes: the combo breaks, the gold bar shows the blast, the camera shakes and
/// the bomb goes.
/// </summary>
public class Bomb : Loot
{
    void LateUpdate()
    {
        // The bomb tutorial shows once, the first time any bomb becomes tappable.
        if (canTap && PlayerPrefs.GetInt("tutorialbomb") == 0)
        {
            PlayerPrefs.SetInt("tutorialbomb", 1);
            TutorialManager.instance.DoActivate("bomb");
        }
    }

    public override bool DoMouseDown()
    {
        if (!base.DoMouseDown())
        {
            return false;
        }

        ComboManager.instance.BreakCombo();
        GUIGoldBar.instance.DoPlayBombed();
        Shake.instance.DoShake();
        DoDestroy();

        return true;
    }
}
