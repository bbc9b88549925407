using UnityEngine;

namespace Belderix
{
    /// <summary>
    /// Health of a prop or mission character. Damage is ignored in god mode; when the health runs
    /// out, the object's own Death() is called once through SendMessage.
    /// </summary>
    public class ObjectHealth : MonoBehaviour
    {
        [SerializeField]
        private float health = 100;

        public bool godMode;

        public void TakeDamage(CharacterDB.Damage damage)
        {
            if (godMode || health <= 0)
            {
                return;
            }

            health -= damage.value;
            if (health <= 0)
            {
                SendMessage("Death");
            }
        }
    }
}
