using UnityEngine;

/// <summary>
/// Stats and ammo of one player gun, beside its WeaponDetail. WeaponDetail fills them from the
/// item's upgrades; AmmoLeft and megazine are shown by UIControl.
/// </summary>
public class WeaponInfo : MonoBehaviour
{
    [Header("General Properties")]
    public Transform bulletspawn;
    public int AmmoLeft = 30, Totalammo = 30;
    public int megazine;
    public float Damage, range = 100, fireRate = 0.7f;

    /// <summary>
    /// Refills the gun at an ammo crate: AmmoLeft goes back to Totalammo.
    /// </summary>
    [PunRPC]
    public void Restock()
    {
        AmmoLeft = Totalammo;
    }
}
