/*
 * Sits on one body part and turns a weapon hit into enemy damage, scaling the value by the part's
 * multiplier and passing it to the owning BasicAI.
 */
using UnityEngine;
namespace Belderix.Zombie
{
    public class BasicHitPoint : MonoBehaviour
    {
        [SerializeField]
        private HitPart part;
        private Damage damage;
        public BasicAI manager;
        // Start is called before the first frame update
        void Start()
        {
            // Falls back to the nearest BasicAI on this object or its parents.
            if(manager==null)
            {
                manager = GetComponentInParent<BasicAI>();
            }
        }
        /// <summary>
        /// Damage is a class, so the caller's object is changed in place; 40 to the head arrives as
        /// 80.
        /// </summary>
        public void ApplyDamage(Damage _Damage)
        {
            damage = _Damage;
            damage.hitPart = part;
            damage.hitTransform = transform;
            damage.value *= GetDamageByPart;
            manager.OnHitDamage(damage);
        }
        /// <summary>
        /// Head 2, Leg 0.5, Chest 1, Arm 0.1; any other part keeps 1.
        /// </summary>
        private float GetDamageByPart
        {
            get
            {
                float index = 1.0f;
                switch (part)
                {
                    case HitPart.Head:
                        index = 2;
                        break;
                    case HitPart.Leg:
                        index = 0.5f;
                        break;
                    case HitPart.Chest:
                        index = 1.0f;
                        break;
                    case HitPart.Arm:
                        index = 0.1f;
                        break;
                    default:
                        break;
                }
                return index;
            }
        }
    }
}
