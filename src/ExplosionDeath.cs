/*
 * On any trigger entry, deals a fixed 500 damage to a collider that carries Health, then pushes
 * every Rigidbody within radius away from this object. With a PhotonView the damage goes out as a
 * buffered TakeDamage RPC; without one it goes straight to Health as Bomb damage.
 */
using UnityEngine;

public class ExplosionDeath : MonoBehaviour {

    public float radius = 5.0F;
    public float power = 10000000;
    public float upwardsModifier = 0.0F;
    public ForceMode forcemode;

    // Use this for initialization
    void Start () {
		
	}

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.GetComponent<Health>())
        {
            if (other.gameObject.GetComponent<PhotonView>())
            {
                other.gameObject.GetComponent<PhotonView>().RPC("TakeDamage",PhotonTargets.AllBuffered, 500f);
            }else
            {
                other.gameObject.GetComponent<Health>().TakeDamage(new Hitmark.Damage() { value = 500,enemyTransfom = transform, weapon = Belderix.Enum.InventoryType.Bomb });
            }
        }

        // The force step runs on every trigger entry, whether or not the entering collider had
        // Health.
        Vector3 explosionPos = transform.position;
        // No layer mask is passed, so colliders on every layer within radius are checked.
        Collider[] colliders = Physics.OverlapSphere(explosionPos, radius);
        foreach (Collider hit in colliders)
        {
            Rigidbody rb = hit.GetComponent<Rigidbody>();

            if (rb != null)
                rb.AddExplosionForce(power,transform.position, radius, upwardsModifier,forcemode);
        }
    }
}
