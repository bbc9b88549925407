using UnityEngine;

namespace Belderix.BattleRoyal
{
    /// <summary>
    /// A battle-royale bot. It plays as the next entrant of the lobby list and shows that entrant on
    /// its health bar. Its AIWeapon aims at Target. At zero health the kill goes to the kill feed and
    /// the battle's kill count.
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

        void Start()
        {
            info = GameController.Instance.Info;
            healthBar.SetDetail(info);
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
