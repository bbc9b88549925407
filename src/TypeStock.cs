/// <summary>
/// What a Restocker gives: Bullet restocks the current weapon, Health regenerates health.
/// </summary>
public enum TypeStock
{
    Bullet,
    Health
}
