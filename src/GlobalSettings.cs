/// <summary>
/// Keeps three float settings in static fields that any code can read or write.
/// </summary>
internal static class GlobalSettings
{
    public static float BGM;
    public static float SFX;
    public static float Brightness;
}
