/*
 * Handles a fist's trigger hit on another body's Hitmark. Each hit spawns blood and plays the hit
 * sound. In networked mode the blood is a Photon instance, and damage scaled by the Hitmark's
 * multiplier goes out as buffered TakeDamage and TakedamageReact RPCs. Offline, Hitmark.TakeDamage
 * applies the multiplier and the target reacts directly. In both modes, no damage is dealt once
 * the target's Health is no longer alive.
 */
using UnityEngine;

public class FistDamage : MonoBehaviour {

    public Health plyahealth;

    public AudioClip SFXHit;
    public float damage;
    public GameObject bloodfx;

    public bool photonFist;

	void Start () {
		
	}

    void OnTriggerEnter(Collider other)
    {
        // The test compares the Health objects, not the Hitmarks, so none of the puncher's own
        // hitboxes can be damaged.
        if (other.GetComponent<Hitmark>() && other.GetComponent<Hitmark>().HealthScript.gameObject != plyahealth.gameObject)
        {
            if (photonFist)
            {
                GameObject BloodFX = PhotonNetwork.Instantiate(bloodfx.name, transform.position, transform.rotation,0);
                AudioSource.PlayClipAtPoint(SFXHit, transform.position, 1f);

                // Only the owner of the puncher's PhotonView sends the RPCs, so remote copies of
                // the same fist do not apply the damage again.
                if (other.GetComponent<Hitmark>().HealthScript.alive && plyahealth.gameObject.GetComponent<PhotonView>().isMine)
                {
                    // The multiplier is applied here because the RPC reaches Health without
                    // passing through Hitmark. For example, damage 20 on a hitbox with multiplier
                    // 2 sends 40.
                    other.GetComponent<Hitmark>().HealthScript.gameObject.GetComponent<PhotonView>().RPC("TakeDamage", PhotonTargets.AllBuffered, damage * other.GetComponent<Hitmark>().DamageMultiplier);
                    other.GetComponent<Hitmark>().HealthScript.gameObject.GetComponent<PhotonView>().RPC("TakedamageReact", PhotonTargets.AllBuffered);
                }
            }else
            {
                GameObject BloodFX = Instantiate(bloodfx, transform.position, transform.rotation);
                AudioSource.PlayClipAtPoint(SFXHit, transform.position, 1f);

                if (other.GetComponent<Hitmark>().HealthScript.alive)
                {
                    other.GetComponent<Hitmark>().TakeDamage(new Hitmark.Damage()
                    {
                        value = damage,
                         enemyTransfom = transform,
                    weapon = Belderix.Enum.InventoryType.Knife });

                    other.GetComponent<Hitmark>().HealthScript.TakedamageReact();
                }
            }
        }
    }
}
