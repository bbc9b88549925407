/*
 * Mutable hit record passed by reference from weapon to BasicHitPoint to BasicAI.
 */
using UnityEngine;
namespace Belderix.Zombie
{
    public class Damage
    {
        public float value;
        public HitPart hitPart;
        public Transform hitTransform;
        public Transform killerTransform;
        public Belderix.Enum.InventoryType weapon;
    }
}
