using UnityEngine;

/// <summary>
/// The options panel that MainMenu_Start opens.
/// </summary>
public class MainMenu_Options : MonoBehaviour
{
    public MainMenu_Start mainMenu;

    /// <summary>
    /// Back button. The main menu's OnEnable restores its background.
    /// </summary>
    public void DoBack()
    {
        gameObject.SetActive(false);
        mainMenu.gameObject.SetActive(true);
    }
}
