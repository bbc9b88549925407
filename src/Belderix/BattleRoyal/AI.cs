using UnityEngine;

namespace Belderix.BattleRoyal
{
    /// <summary>
    /// A battle-royale bot. It plays as the next entrant of the lobby list and shows that entrant on
    /// its health bar. While the battle alerts the enemies it takes the player within its gun's range
    /// as Target, which its AIWeapon aims at, and fires at the fire rate while the clip holds ammo. At
    /// zero health the kill goes to the kill feed and the battle's kill count.
    /// </summary>
    public class AI : MonoBehaviour
    {
        public Transform Target;
        [SerializeField]
        private float health = 100;
        [SerializeField]
        private HealthBar healthBar;
        private CharacterDB.Info info;
        private bool alive = true;
        private AIWeapon weapon;

        void Start()
        {
            info = GameController.Instance.Info;
            healthBar.SetDetail(info);
            weapon = GetComponentInChildren<AIWeapon>();
        }

        void Update()
        {
            if (!alive)
            {
                return;
            }
            Transform player = GameController.Instance.mainPlayer.transform;
            bool inRange = Vector3.Distance(transform.position, player.position) <= weapon.range;
            Target = GameController.Instance.IsAlertEnemy && inRange ? player : null;
            if (Target && weapon.AmmoLeft > 0 && Time.time >= weapon.nextFire)
            {
                Fire();
            }
        }

        /// <summary>
        /// Fires one shot from the gun's bullet spawn: spends a round, spreads the next shot and
        /// damages the player when the shot hits him, or the car he drives.
        /// </summary>
        private void Fire()
        {
            weapon.nextFire = Time.time + weapon.fireRate;
            weapon.AmmoLeft--;
            weapon.BulletSpray();
            RaycastHit hit;
            if (Physics.Raycast(new Ray(weapon.bulletspawn.position, weapon.bulletspawn.forward), out hit, weapon.range))
            {
                CharacterDB.Damage damage = new CharacterDB.Damage() { value = weapon.Damage, info = info, weapon = weapon.ivType, enemy = this };
                if (hit.collider.transform.root.gameObject.tag == "Player")
                {
                    hit.collider.transform.root.GetComponent<Health>().TakeDamage(damage);
                }
                else if (hit.collider.GetComponentInParent<Rcc_Vehicle>())
                {
                    hit.collider.GetComponentInParent<Rcc_Vehicle>().TakeDamage(damage);
                }
            }
        }

        /// <summary>
        /// Lowers health. On the alive-to-dead change the killer is credited, the kill is shown and
        /// counted by the battle (as the player's when the killer is the player).
        /// </summary>
        /// <param name="damage">Damage with the killer's info and weapon.</param>
        public void TakeDamage(CharacterDB.Damage damage)
        {
            health -= damage.value;
            if (health < 1 && alive)
            {
                alive = false;
                Target = null;
                GetComponent<Animator>().SetBool("Dead", true);
                GameController.Instance.db.ShowKill(damage.info, info, damage.weapon);
                GameController.Instance.battleMissionHandler.EnemyKiled(damage.info == Generic.Instance.gameData.playerInfo);
            }
        }
    }
}
