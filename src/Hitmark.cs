/*
 * Scales incoming damage by this hitbox's DamageMultiplier, records this transform as the hit
 * point and passes the result to the shared Health.
 */
using UnityEngine;

public class Hitmark : MonoBehaviour {

    public Health HealthScript;
    public float DamageMultiplier = 1;

    Damage temp;
    public void TakeDamage(Damage damage)
    {
        // Damage is a class, so this changes the caller's object in place, and the caller sees the
        // scaled value too.
        temp = damage;
        temp.hitTransform = transform;
        temp.value *= DamageMultiplier;
            HealthScript.TakeDamage(temp);

    }


    public class Damage
    {
        public float value;
        public Transform hitTransform;
        public Transform enemyTransfom;

        public Belderix.Enum.InventoryType weapon;
    }
}
