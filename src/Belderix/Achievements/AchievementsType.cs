namespace Belderix.Achievements
{
    /// <summary>
    /// Achievement advanced by AchievementsManager.UpdateAchievements.
    /// </summary>
    public enum Type
    {
        BombPlant,
        BombDefuse,
        Survive,
        RescueMission,
        Sniper,
        RPG,
        SkyDiver
    }
}
