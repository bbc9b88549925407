using UnityEngine;
using Belderix;
using Belderix.Enum;

/// <summary>
/// Stats and ammo of one player gun, beside its WeaponDetail. WeaponDetail fills them from the
/// item's upgrades; AmmoLeft and megazine are shown by UIControl. While the player fires, the held
/// gun shoots a round along his aim once per fireRate seconds; an empty gun reloads from a
/// magazine, else shows the reload hint until an ammo crate restocks it.
/// </summary>
public class WeaponInfo : MonoBehaviour
{
    [Header("General Properties")]
    public Transform bulletspawn;
    public int AmmoLeft = 30, Totalammo = 30;
    public int megazine;
    public float Damage, range = 100, fireRate = 0.7f;

    private InputControl player;
    private float nextFire;
    private bool reloading;

    void Awake()
    {
        player = GetComponentInParent<InputControl>();
    }

    void Update()
    {
        GameController.Instance.gameplayUI.ShowReloadHint(AmmoLeft <= 0 && megazine <= 0);
        if (AmmoLeft <= 0 && megazine > 0 && !reloading)
        {
            reloading = true;
            player.GetComponent<Animator>().SetTrigger("Reload");
            GameController.Instance.gameplayUI.WeaponReload(true);
            Invoke("Reload", 2.5f);
        }
        else if (AmmoLeft > 0 && player.AS_Script.Firing && Time.time >= nextFire)
        {
            Fire();
        }
    }

    /// <summary>
    /// Fires one round along the player's aim: what the ray meets first within range, other than the
    /// player himself, takes the gun's damage through its own receiver.
    /// </summary>
    private void Fire()
    {
        nextFire = Time.time + fireRate;
        AmmoLeft--;
        RaycastHit hit;
        if (!Physics.Raycast(new Ray(bulletspawn.position, player.Mcamera.transform.forward), out hit, range) || hit.transform.root == transform.root)
        {
            return;
        }
        InventoryType weapon = GetComponent<WeaponDetail>().ivType;
        CharacterDB.Damage damage = new CharacterDB.Damage() { value = Damage, info = Generic.Instance.gameData.playerInfo, weapon = weapon };
        if (hit.collider.GetComponent<Hitmark>())
        {
            hit.collider.GetComponent<Hitmark>().TakeDamage(new Hitmark.Damage() { value = Damage, enemyTransfom = player.transform, weapon = weapon });
        }
        else if (hit.collider.GetComponent<ObjectHealth>())
        {
            hit.collider.GetComponent<ObjectHealth>().TakeDamage(damage);
        }
        else if (hit.collider.GetComponent<Belderix.Zombie.BasicHitPoint>())
        {
            hit.collider.GetComponent<Belderix.Zombie.BasicHitPoint>().ApplyDamage(new Belderix.Zombie.Damage() { value = Damage, killerTransform = player.transform, weapon = weapon });
        }
        else if (hit.collider.GetComponent<Belderix.BattleRoyal.AI>())
        {
            hit.collider.GetComponent<Belderix.BattleRoyal.AI>().TakeDamage(damage);
        }
    }

    /// <summary>
    /// Reloads as AIWeapon does: AmmoLeft goes back to Totalammo, one magazine less.
    /// </summary>
    void Reload()
    {
        AmmoLeft = Totalammo;
        megazine--;
        reloading = false;
        GameController.Instance.gameplayUI.WeaponReload(false);
    }

    /// <summary>
    /// Refills the gun at an ammo crate: AmmoLeft goes back to Totalammo.
    /// </summary>
    [PunRPC]
    public void Restock()
    {
        AmmoLeft = Totalammo;
    }
}
