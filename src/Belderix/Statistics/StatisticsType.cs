namespace Belderix.Statistics
{
    /// <summary>
    /// Statistic counted in GameData.gameStats.
    /// </summary>
    public enum Type
    {
        BombPlant,
        BombDefuse,
        EnemyKill,
        SurvivalTime
    }
}
