/// <summary>
/// The credits panel that MainMenu_Start opens; its back button works like the options panel's.
/// </summary>
public class MainMenu_Credits : MainMenu_Options
{
}
