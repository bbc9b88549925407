/// <summary>
/// Values shared across scenes.
/// </summary>
public static class Globals
{
    public static int currentLevelNumber;
}
