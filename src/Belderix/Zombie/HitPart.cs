namespace Belderix.Zombie
{
    /// <summary>
    /// Body part a BasicHitPoint stands for, written into the Damage it passes on.
    /// </summary>
    public enum HitPart
    {
        Head,
        Leg,
        Chest,
        Arm
    }
}
