namespace Belderix.Bomb
{
    /// <summary>
    /// What happened to a bomb, sent with BombPlantingController.OnBombAction and BombEvent.
    /// </summary>
    public enum State
    {
        Planted,
        Blast,
        Defuse
    }
}
