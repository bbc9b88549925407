namespace Belderix.Inventory
{
    /// <summary>
    /// Unity layers of the trigger objects; each value is the layer number that
    /// CollisionDetector compares with GameObject.layer.
    /// </summary>
    public enum IgnoredLayer
    {
        KeyTrigger = 8,
        ActivityTrigger = 9,
        ShadowTrigger = 10,
        PlayerTrigger = 11
    }
}
