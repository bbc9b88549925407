/*
 * Runs a stationary sniper or RPG enemy that watches for the player. While IsAlert is set, each
 * frame it turns toward the player and casts a ray from bulletPoint. If the ray hits something
 * whose root is tagged Player, a shared on-screen timer counts down maxHitTime seconds before Fire
 * starts shooting at fireRate intervals; losing sight resets the timer. The LineRenderer draws the
 * sight line each frame while alive, and Death stops everything, reports the kill and removes the
 * object after five seconds.
 */
using UnityEngine;

namespace Belderix
{
    public partial class StaticEnemy : MonoBehaviour
    {
        public enum Type
        {
            Sniper,RPG
        }

       /// <summary>
       /// Minimum seconds between shots once the aim timer has run out.
       /// </summary>
       [SerializeField] private float fireRate = 1f;
       [SerializeField] private float damage = 100f;
       [SerializeField] private LayerMask hitLayer;
       [SerializeField] private Transform bulletPoint;
       [SerializeField] private StaticEnemyBullet bulletPrefab;
       [SerializeField] private LineRenderer lineRender;
       [SerializeField] private GameObject alertRing;


       /// <summary>
       /// Passed to the animator's StaticType integer as its value: Sniper 0, RPG 1.
       /// </summary>
       public StaticEnemy.Type enemyType = StaticEnemy.Type.Sniper;
       public bool IsAlert = false;
       private bool IsAlive = true;

       //Target to Fire
       internal Transform Target;

       //Cache
        internal Animator anim;
        private OffScreenIndicatorPoint point;

        //Animation And Controls
        internal float range;
        /// <summary>
        /// The Time.time after which the next shot may fire; 0 lets the first shot go at once.
        /// </summary>
        private float fireTime = 0;

        //Hit Ray
        private Ray ray;
       private RaycastHit hit;

        //Timer
        private bool isTimerEnd;
        private bool isTimerStart;
        private float hitTime;
        /// <summary>
        /// Seconds the player must stay in the ray before firing begins.
        /// </summary>
        private float maxHitTime = 5;

        // Start is called before the first frame update
        void Start()
        {
            anim = GetComponent<Animator>();
            Target = GameController.Instance.mainPlayer.transform;
            point = GetComponent<OffScreenIndicatorPoint>();
            anim.SetInteger("StaticType", enemyType.GetHashCode());
        }

        // Update is called once per frame
        void Update()
        {
            if (!IsAlive)return;
            if (IsAlert)
            {
                RotateToTarget();
                Attack();
            }
            else
            {
                // When not alert, the sight line points straight ahead for range units.
                lineEndPosition = lineRender.transform.position + lineRender.transform.forward * range;
            }
            DrawAlertLine();
        }

        //Find Hit The Player With Raycast
        private void Attack()
        {
            ray = new Ray(bulletPoint.transform.position, bulletPoint.transform.forward);
            // This ray has no length limit and ignores hitLayer, so the nearest collider decides
            // whether the player is seen; anything in between counts as losing sight.
            if (Physics.Raycast(ray, out hit))
            {
                // The tag is checked on the root, so a hit on any child collider of the player
                // counts.
                if (hit.collider.transform.root.gameObject.tag == "Player")
                {
                    alertRing.transform.position = hit.collider.transform.root.position;
                    lineEndPosition = hit.point;
                    alertRing.SetActive(true);

                    anim.SetBool("Alert", true);
                    // isTimerEnd stays set while the player remains in sight, so Fire is tried
                    // every frame after the countdown and fireRate alone spaces the shots.
                    if (isTimerEnd)
                    {
                        Fire(hit.collider.transform);
                    }
                    else
                    {
                        HitTimer();
                    }

                    if (lineRender != null)
                    {
                        lineRender.transform.LookAt(Target.position + Target.up);
                    }
                }
                else
                {
                    alertRing.SetActive(false);
                    anim.SetBool("Alert", false);
                    ResetTimer();
                    if (enemyType == Type.Sniper)
                    {
                        // When something else blocks the ray, the sniper's line end is raised by
                        // one up vector.
                        lineEndPosition = lineRender.transform.position + lineRender.transform.forward * range + lineRender.transform.up;
                    }
                }

            }
            else
            {
                alertRing.SetActive(false);
                anim.SetBool("Alert", false);
                ResetTimer();
            }
        }

        //When Hit Player
        private void Fire(Transform hitTransform)
        {
            // With fireRate 1, a shot at Time.time 10 sets fireTime to 11, so the next shot can
            // only come after 11.
            if (Time.time > fireTime)
            {
                if (GameController.Instance.IsGameEnd) return;

                fireTime = Time.time + fireRate;

                if (enemyType == Type.RPG)
                {
                    // The RPG spawns a bullet aimed at the hit collider's transform, carrying the
                    // damage; the sniper applies the damage instantly to the Health on the hit
                    // object's root.
                    StaticEnemyBullet bullet = Instantiate(bulletPrefab, bulletPoint.transform.position, Quaternion.identity);
                    bullet.transform.LookAt(hitTransform);
                    bullet.damage = damage;
                    bullet.gameObject.SetActive(true);
                }
                else
                {
                    hitTransform.root.GetComponent<Health>().TakeDamage(new Hitmark.Damage()
                    {
                        value = damage,
                        enemyTransfom = transform,
                        weapon = Belderix.Enum.InventoryType.AWP,
                        hitTransform = hitTransform
                    });
                }

                print("Fire");
            }
            
        }

        //Count Time Before Firing
        void HitTimer()
        {
            if (!isTimerStart)
            {
                isTimerStart = true;
                hitTime = 0;
            }
            hitTime += Time.deltaTime;

            // Shows the remaining time on the shared gameplay timer: after 2 seconds in sight it
            // shows 3 seconds.
            GameController.Instance.gameplayUI.ShowTimerText(maxHitTime - hitTime);

            if (hitTime >= maxHitTime)
            {
                isTimerEnd = true;
            }
        }

        //Reset timer value
        void ResetTimer()
        {
            // Only acts after a timer has started, so enemies that never saw the player do not
            // clear the shared timer every frame.
            if (isTimerStart)
            {
                isTimerStart = false;
                isTimerEnd = false;
                GameController.Instance.gameplayUI.ShowTimerText(0);
            }
        }

        //Rotate to Target
        void RotateToTarget()
        {
            rotation = Quaternion.LookRotation(Target.position - transform.position);
            // The factor deltaTime * 20 is about 0.33 at 60 frames per second, so the turn closes
            // most of the gap within a few frames.
            transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * 20f);

            eularAnagles = transform.eulerAngles;
            // Zeroing the pitch keeps the body upright; only bulletPoint tilts up or down toward a
            // point 1.2 units above the target.
            eularAnagles.x = 0;
            transform.eulerAngles = eularAnagles;

            //Sight Rotation
            bulletPoint.LookAt(Target.position + Target.up * 1.2f);
        }

        //Visiual color Of Forward Raypath
        void DrawAlertLine()
        {
            lineRender.SetPosition(0, lineRender.transform.position);
            lineRender.SetPosition(1, lineEndPosition);
        }

        //Called When Death
        private void Death()
        {
            // A second call does nothing. The timer is cleared before the enemy is marked dead,
            // the line and ring are hidden and the kill is reported. An added Rigidbody lets the
            // body fall, and the object moves to layer 0, Unity's Default layer.
            if (!IsAlive) return;
            ResetTimer();
            IsAlive = false;
            anim.SetTrigger("Die");
            lineRender.gameObject.SetActive(false);
            alertRing.SetActive(false);
            GameController.Instance.missionHandler.EnemyKilled();
            gameObject.AddComponent<Rigidbody>();
            gameObject.layer = 0;

            if(Belderix.Achievements.AchievementsManager.Instance)
            {
                Belderix.Achievements.AchievementsManager.Instance.UpdateAchievements(enemyType == Type.Sniper ? Belderix.Achievements.Type.Sniper : Belderix.Achievements.Type.RPG, 1);
            }
            
            if (point != null)
            {
                Destroy(point);
            }

            // The body stays for five seconds before the object is destroyed.
            Destroy(gameObject,5);
        }
    }   
}
