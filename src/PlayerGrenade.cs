/*
 * Once enabled, waits blastTime seconds and shows the blast effect. It then damages each collider
 * in damageRange on the masked layers that has Health or a zombie BasicHitPoint, and destroys the
 * grenade one second later. Damage falls off with distance as damage divided by distance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerGrenade : MonoBehaviour {

    /// <summary>
    /// Serializable so the inspector can set the mask, effect, fuse time, damage and range for each
    /// grenade.
    /// </summary>
    [System.Serializable]
	public class GrenadeDetail
    {
        public LayerMask maskLayer;
        public GameObject blastEffect;
        public float blastTime = 3f;
        public float damage = 100;
        public float damageRange = 5;
    }

    public GrenadeDetail detail;
    // Use this for initialization
    void OnEnable () {
        // The fuse starts when the object becomes active, and ThrowGrenade activates each spawned
        // copy right after creating it.
        StartCoroutine(Blast());
    }
	
    IEnumerator Blast()
    {
        yield return new WaitForSeconds(detail.blastTime);

        //create spark

        detail.blastEffect.SetActive(true);
        Collider[] surroundOBjects = Physics.OverlapSphere(transform.position, detail.damageRange, detail.maskLayer);


        foreach (var obj in surroundOBjects)
        {
            // A collider with both Health and BasicHitPoint takes only the Health branch.
            if (obj.GetComponent<Health>())
            {


                // For example, damage 100 gives 50 at distance 2 and 200 at distance 0.5. A
                // collider centred exactly on the grenade divides by zero and gets infinite float
                // damage.
                var damage = detail.damage / Vector3.Distance(transform.position, obj.transform.position);
                print("Damage :" + damage);
                obj.GetComponent<Health>().TakeDamage(new Hitmark.Damage()
                {
                    value = damage,
                    enemyTransfom = transform,
                    weapon = Belderix.Enum.InventoryType.Grenade
                });
            }
            else if (obj.GetComponent<Belderix.Zombie.BasicHitPoint>())
            {

                var damage = detail.damage / Vector3.Distance(transform.position, obj.transform.position);

                print("Damage :" + damage);
                obj.GetComponent<Belderix.Zombie.BasicHitPoint>().ApplyDamage(new Belderix.Zombie.Damage()
                {
                    value = damage,
                    killerTransform = transform,
                    weapon = Belderix.Enum.InventoryType.Grenade
                });
            }
        }

        // The blast effect stays visible for one second before the grenade is destroyed.
        yield return new WaitForSeconds(1f);
        Destroy(gameObject);

        StopCoroutine("Blast");
    }
}
