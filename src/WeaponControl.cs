using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's weapons. One weapon of the list is held at a time: its object is active and the
/// others are not. Slot 0 is the melee slot.
/// </summary>
public class WeaponControl : MonoBehaviour
{
    [SerializeField]
    private List<WeaponDetail> weapons;
    public int WeaponIndex;
    [HideInInspector]
    public bool IsThrow;
    private ThrowGrenade throwGrenade;
    private Animator anim;

    public WeaponDetail CurrentWeapon
    {
        get { return weapons[WeaponIndex]; }
    }

    void Awake()
    {
        anim = GetComponent<Animator>();
        throwGrenade = GetComponentInChildren<ThrowGrenade>();
    }

    void Start()
    {
        SwitchWeapon(WeaponIndex);
    }

    /// <summary>
    /// Holds the weapon in slot <paramref name="index"/>, wrapped into the list: one past the last
    /// slot is slot 0 and -1 is the last slot.
    /// </summary>
    /// <param name="index">Slot to hold.</param>
    [PunRPC]
    public void SwitchWeapon(int index)
    {
        WeaponIndex = (index % weapons.Count + weapons.Count) % weapons.Count;
        for (int i = 0; i < weapons.Count; i++)
        {
            weapons[i].gameObject.SetActive(i == WeaponIndex);
        }
    }

    /// <summary>
    /// Starts a grenade throw when the player has a grenade and is not already throwing; the throw
    /// animation's events then call ThrowGrenade.AnimationEvents ("Throw", then "End").
    /// </summary>
    public void OnGrenadeButton()
    {
        if (!IsThrow && throwGrenade.IsAvailable)
        {
            IsThrow = true;
            anim.SetTrigger("throwGrenade");
        }
    }
}
