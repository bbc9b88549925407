/*
 * Detonates an object. Death starts the Blast coroutine, which damages each matching component
 * within a sphere, kicks the object's own Rigidbody, and then either destroys the object or hides
 * its mesh and shows a leftover effect. Damage for each hit is worked out in the shared tempValue
 * field and falls off with distance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Belderix
{
    public class ExplosiveItem : MonoBehaviour
    {
        [SerializeField]
        private float effectRange = 10;

        [SerializeField]
        private float damage = 500;

        [SerializeField]
        private float effectForce = 10;

        [SerializeField]
        private LayerMask effectMask;

        [SerializeField]
        private GameObject blastEffect, itemEffect;

        [SerializeField]
        private bool IsDestory;


        float tempValue;

        void Death()
        {
            StartCoroutine(Blast());
        }

        IEnumerator Blast()
        {
            blastEffect.SetActive(true);
            // Only colliders on effectMask layers within effectRange of this object are hit. An
            // object with several colliders in range is handled once per collider.
            var colliders = Physics.OverlapSphere(transform.position, effectRange, effectMask);

            foreach (Collider hit in colliders)
            {
                // The branches are checked in this order and only one runs, so an object with both
                // Health and ObjectHealth is damaged only through Health.
                if (hit.GetComponent<Health>())
                {
                    tempValue = Vector3.Distance(transform.position, hit.transform.position);
                    // Damage is inversely proportional to distance. With damage 500, a target 5
                    // units away takes 100 and one 0.5 units away takes 1000. A zero distance
                    // takes the plain 500 and avoids dividing by zero.
                    tempValue = tempValue > 0 ? damage / tempValue : damage;
                    print("Damage :" + tempValue);
                    hit.GetComponent<Health>().TakeDamage(new Hitmark.Damage() { value = tempValue, enemyTransfom = transform, weapon = Belderix.Enum.InventoryType.Grenade });
                }
                else if (hit.GetComponent<ObjectHealth>())
                {
                    tempValue = Vector3.Distance(transform.position, hit.transform.position);
                    tempValue = tempValue > 0 ? damage / tempValue : damage;
                    print("Damage :" + tempValue);
                    hit.GetComponent<ObjectHealth>().TakeDamage(new CharacterDB.Damage() { value = tempValue, weapon = Belderix.Enum.InventoryType.Bomb });
                }
                else if (hit.GetComponent<StaticEnemy>())
                {
                    tempValue = Vector3.Distance(transform.position, hit.transform.position);
                    tempValue = tempValue > 0 ? damage / tempValue : damage;
                    print("Damage :" + tempValue);
                    // A static enemy with no ObjectHealth has no health to lower: the blast kills it.
                    hit.SendMessage("Death");
                }
            }
            // The impulse points up plus half the main camera's forward and is scaled by 50 ×
            // effectForce, which is 500 for the default 10. This needs a Rigidbody on this object
            // and a camera tagged as main.
            GetComponent<Rigidbody>().AddForce((transform.up + Camera.main.transform.forward / 2) * 50 * effectForce, ForceMode.Impulse);
            GetComponent<Rigidbody>().AddTorque((transform.up) * effectForce, ForceMode.Impulse);
            yield return new WaitForSeconds(.5f);
            if (IsDestory)
            {
                transform.localScale = new Vector3(0, 0, 0);
                yield return new WaitForSeconds(.5f);
                Destroy(gameObject);
            }
            else
            {
                // When the object is kept, itemEffect replaces the hidden mesh and blastEffect
                // stays active.
                GetComponent<MeshRenderer>().enabled = false;
                itemEffect.SetActive(true);
            }
            StopCoroutine("Blast");

        }
    }
}
