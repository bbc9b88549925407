/*
 * Routes hits on the driven vehicle to the main player's Health, ejects the player once through
 * Rcc_VehicleControl when that health is no longer alive, and deals 1000 damage to any AI it
 * collides with.
 */
using Belderix;
using Belderix.BattleRoyal;
using UnityEngine;

namespace Belderix
{
public class Rcc_Vehicle : MonoBehaviour {

    private Health health;
    private CharacterDB.Info info;
    private bool IsOut;
	
	void Start(){
        info = Generic.Instance.gameData.playerInfo;
        health = GameController.Instance.mainPlayer.GetComponent<Health>();
	}

    public void TakeDamage(CharacterDB.Damage damage)
    {
        if (!health.alive && !IsOut)
        {
            Rcc_VehicleControl.Instance.OnDriveOut();
            // Set once, so later hits skip the drive-out and pass on to the player's health.
            IsOut = true;
            return;
        }
        if (health != null)
            health.TakeDamage(damage);
    }

    void OnCollisionEnter(Collision collision)
    {
        if(collision.collider.GetComponent<AI>())
            collision.collider.GetComponent<AI>().TakeDamage(new CharacterDB.Damage() { value = 1000, enemy = null, info = info, weapon = Belderix.Enum.InventoryType.Pistol });
    }
}
}
