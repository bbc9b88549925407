/*
 * Drives one pooled zombie enemy through a chain of coroutines that share the flags isAlive,
 * IsAlert and IsHit and the target field. On enable the enemy resets, picks its Sync entry by
 * Type, and IdleBehavior waits for an alert target before starting FollowBehavior. FollowBehavior
 * chases with the NavMeshAgent and sets the Animator State to 1 (chase) or 2 (attack) by distance;
 * once the target is out of HideDistance or inactive, HidMe walks the enemy to its BasicAIShadow
 * and deactivates it there. OnHitDamage either plays a hit reaction and re-alerts the enemy, or
 * calls Death, which can switch to ragdoll physics and deactivates the object after 7 seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

namespace Belderix.Zombie
{
    public class BasicAI : MonoBehaviour
    {
        #region SetupType

        /// <summary>
        /// Picks the movement profile: its integer value indexes syncFollow, so the list needs an
        /// entry for every AIType value in use.
        /// </summary>
        public AIType Type;
        public List<Sync> syncFollow;
        public Sync currentSync;
        /// <summary>
        /// Animator parameter names; State takes 0 for idle, 1 for chase, 2 for attack and 10 for
        /// dead.
        /// </summary>
        private const string anim_Type = "Type", anim_State = "State", anim_Dead = "IsDead", anim_Hit = "Hit";
        private Animator anim;
        private NavMeshAgent agent;
        #endregion

        [Space]
        [Header("-----Target-----")]
        public bool IsAlert;
        /// <summary>
        /// Null keeps IdleBehavior waiting; HidMe replaces it with the shadow's transform, and
        /// OnHitDamage puts the player back.
        /// </summary>
        public Transform target;
        /// <summary>
        /// Player transform cached on each enable, used to restore target after hiding and to
        /// orient floating hit text.
        /// </summary>
        private Transform tempTarget;
        /// <summary>
        /// Seconds IdleBehavior waits after a target is found before the agent is enabled.
        /// </summary>
        private float startDelay;
        private bool isAttack;

        #region HIDEAI
        public BasicAIShadow AIShadow;
        /// <summary>
        /// Last distance measured by IsAgentDistance.
        /// </summary>
        private float tempDistance;
        #endregion

      
        /// <summary>
        /// When set, death hands the body to child rigidbodies instead of the Animator.
        /// </summary>
        [SerializeField]
        private bool IsRagdoll;
        /// <summary>
        /// Filled lazily by SetRigidBody from this object and its children.
        /// </summary>
        private Rigidbody[] rigidbodies;

        #region Hit
        [Space]
        [Header("Hit Effect............")]
        private TextMesh textMeshPrefab;
        private bool IsHit;
        private GameObject hitEffect;
        #endregion

        #region Sound
        [SerializeField]
        [Space]
        [Header("Sounds")]
        private AudioSource audioSource;
        [SerializeField]
        private List<AudioClip> hitSounds;
        [SerializeField]
        private List<AudioClip> attackSounds;
        #endregion
        internal bool isAlive = true;

        /// <summary>
        /// Health is refilled to this value by SelectType on every enable.
        /// </summary>
        [Range(0, 1500)]
        [SerializeField]
        [Header("-----Health-----")]
        [Space]
        private float maxHealth = 100;
        private float health = 100;

        /// <summary>
        /// Chase limit: past it IsAgentDistance clears IsAlert; OnHitDamage rewrites it when a hit
        /// re-alerts the enemy.
        /// </summary>
        public float HideDistance = 30;
        #region setup
        private float effectTime = 1;
        private float effectCount = 3;
        private float Damage = 20;
        #endregion


        /// <summary>
        /// Runs each time the pooled object is activated, so all state is reset here rather than
        /// once in Start.
        /// </summary>
        void OnEnable()
        {
            if (IsRagdoll)
            {
                // Kinematic rigidbodies let the Animator drive the body again after a previous
                // ragdoll death left them simulated.
                SetRigidBody(true);
            }
            SelectType();
            tempTarget = GameController.Instance.mainPlayer.transform;
            // SelectType has just set IsAlert to true, so this assigns the player whenever its
            // transform exists.
            if (IsAlert && tempTarget)
            {
                target = tempTarget;
            }
        }
        /// <summary>
        /// value type enemy...
        /// </summary>
        void SelectType()
        {
            // Resets life state and restarts the coroutine chain from idle.
            agent = GetComponent<NavMeshAgent>();
            anim = GetComponent<Animator>();
            isAlive = true;
            IsAlert = true;
            IsHit = false;
            anim.speed = 1;
            health = maxHealth;
            anim.enabled = true;
            // Kept off until IdleBehavior has a target, so the enemy stays put while waiting.
            agent.enabled = false;
            // Clears any chase or hide coroutine left from the previous life before the new idle
            // loop starts.
            StopAllCoroutines();
            StartCoroutine(IdleBehavior());
            // StartCoroutine runs IdleBehavior up to its first yield at once, so currentSync is
            // already assigned when the sound index is read.
            OnAttackSound();
        }

        /// <summary>
        /// behaviour 
        /// </summary>
        IEnumerator IdleBehavior()
        {

            // An enum's hash code is its integer value, so Run (3) reads syncFollow[3].
            currentSync = syncFollow[Type.GetHashCode()];
            anim.SetFloat(anim_Type, currentSync.animationIndex);
            anim.SetInteger(anim_State, 0);

            // Waits while alive with no target, or while not alert; an alert enemy with the player
            // as target passes straight through, while a non-alert one waits until a hit re-alerts
            // it.
            while ((isAlive && target == null) || !IsAlert)
            {
                yield return new WaitForEndOfFrame();
            }
            yield return new WaitForSeconds(startDelay);
            agent.enabled = true;
            IsHit = false;
            anim.SetInteger(anim_State, 1);
            StartCoroutine(FollowBehavior());
            StopCoroutine("IdleBehavior");
        }
        /// <summary>
        /// Per-frame chase loop; it ends when the enemy dies, loses its target, or IsAgentDistance
        /// clears IsAlert.
        /// </summary>
        IEnumerator FollowBehavior()
        {
            while (isAlive && IsAlert && target)
            {
                // Besides testing attack range, this call can clear IsAlert, which ends the loop
                // on the next check.
                if (IsAgentDistance(currentSync.attackRange))
                {
                    isAttack = true;
                    // Agent rotation is turned off during attacks so the manual slerp below can
                    // turn the enemy toward the target.
                    agent.updateRotation = false;
                    Quaternion lookRotation = Quaternion.LookRotation((target.position -
                    transform.position).normalized);
                    lookRotation.x = 0;
                    lookRotation.z = 0;
                    transform.rotation = Quaternion.Slerp(transform.rotation,
                    lookRotation, Time.deltaTime * 5);

                }
                else
                {
                    agent.updateRotation = true;
                    isAttack = false;
                }
                anim.SetInteger(anim_State, isAttack ? 2 : 1);
                if (agent.enabled)
                {
                    // The agent stays stopped while attacking and has zero speed while hit or
                    // attacking, but its destination is still updated every frame.
                    agent.isStopped = isAttack;
                    agent.SetDestination(target.position);
                    agent.speed = IsHit || isAttack ? 0 : currentSync.agentSpeed;

                }
                // Once the Animator's base layer is in the Hit state, chasing pauses 0.65 s; IsHit
                // then clears only if the enemy is still alive.
                if (IsHit && isAlive && anim.GetCurrentAnimatorStateInfo(0).IsName(anim_Hit))
                {
                    yield return new WaitForSeconds(0.65f);
                    IsHit = !isAlive;
                }
                yield return null;
            }
            // Reached after death, lost target or lost alertness; the agent is halted in each
            // case.
            agent.speed = 0;
            if (target == null)
            {
                StopAllCoroutines();
                StartCoroutine(IdleBehavior());
            }
            else if (!IsAlert && isAlive)
            {
                // Alive but no longer alert means the target was too far or inactive, so the enemy
                // walks back to its shadow.
                StopCoroutine(HidMe());
                StartCoroutine(HidMe());
            }
            yield return null;
            StopCoroutine("FollowBehavior");

        }
        /// <summary>
        /// Walks to the shadow and waits until a hit re-alerts the enemy, it dies, or it comes
        /// within 4 units of the shadow.
        /// </summary>
        IEnumerator HidMe()
        {
            if (AIShadow != null)
            {

                // Replacing target means IsAgentDistance now measures against the shadow.
                target = AIShadow.transform;
                anim.SetInteger(anim_State, 1);
                agent.isStopped = false;
                agent.SetDestination(target.position);
                agent.speed = currentSync.agentSpeed;
                yield return new WaitUntil(() => IsAlert || !isAlive || IsAgentDistance(4));
            }
            else
            {
                // With no shadow the enemy returns to idle, where the !IsAlert condition keeps it
                // waiting until it is hit.
                StartCoroutine(IdleBehavior());
                yield break;
            }
            yield return null;
            // A hit during the walk restores IsAlert and the player target, so the chase resumes.
            if (IsAlert && isAlive)
            {
                StartCoroutine(FollowBehavior());
            }
            else
            {
                if (AIShadow != null)
                AIShadow.gameObject.SetActive(true);
                DeActive();
            }
            StopCoroutine(HidMe());
        }
        /// <summary>
        /// Distance is the square root of the squared length; with range 2, HideDistance 30 and a
        /// target 35 units away this returns false and clears IsAlert.
        /// </summary>
        private bool IsAgentDistance(float range)
        {
            tempDistance = Mathf.Sqrt((target.position - transform.position).sqrMagnitude);
            if (tempDistance <= range)
            {
                return true;
            }
            else
            {
                if (IsAlert)
                {
                    if (tempDistance > HideDistance || !target.gameObject.activeInHierarchy)
                    {
                        IsAlert = false;
                    }
                }
            }
            return false;

        }

        #region  HITMARK...
        /// <summary>
        /// Receives part-scaled damage from BasicHitPoint; hits after death are ignored.
        /// </summary>
        public void OnHitDamage(Belderix.Zombie.Damage damage)
        {
            if (!isAlive)
            {
                return;
            }
            health -= damage.value;
            if (health <= 0)
            {
                // The hit rigidbody is pushed along the killer's forward vector, so
                // killerTransform must be set for ragdoll kills.
                if (IsRagdoll)
                {
                    anim.enabled = false;
                    agent.enabled = false;
                    SetRigidBody(false);
                    Rigidbody rigid = damage.hitTransform.GetComponent<Rigidbody>();
                    if (rigid)
                    {
                        rigid.AddForce(damage.killerTransform.forward * 3000,
                    ForceMode.Force);
                    }
                }

                Death();
            }
            else
            {
                // The Hit trigger fires only once until IsHit clears in FollowBehavior or OnHit.
                if (!IsHit)
                {
                    IsHit = true;
                    anim.SetTrigger(anim_Hit);
                }
                // A hit while hidden or hiding restores the player as target and sets HideDistance
                // 5 beyond the current distance (40 units gives 45), so the next range check does
                // not drop alertness again at once.
                if (!IsAlert)
                {
                    IsAlert = true;
                    target = tempTarget;
                    HideDistance = Mathf.Sqrt((target.position - transform.position).sqrMagnitude) + 5;
                }
            }
        }
        /// <summary>
        /// Clearing IsAlert and isAlive ends FollowBehavior and any HidMe wait.
        /// </summary>
        private void Death()
        {
            isAlive = false;
            IsAlert = false;
            IsHit = true;
            health = 0;
            anim.speed = 1;
            anim.SetInteger(anim_State, 10);
            anim.SetTrigger(anim_Dead);
            // The ragdoll path has already disabled the agent, so this block runs only for
            // animated deaths.
            if (agent.enabled && agent.speed != 0)
            {
                agent.speed = 0;
                agent.velocity = new Vector3(0, 0, 0);
                agent.isStopped = true;
            }
            Invoke("DeActive", 7);
        }
        /// <summary>
        /// Reactivating the object later runs OnEnable, which resets it for reuse.
        /// </summary>
        private void DeActive()
        {
            CancelInvoke("DeActive");
            gameObject.SetActive(false);
        }
        /// <summary>
        /// True makes every cached rigidbody kinematic (animated); false hands them to physics.
        /// </summary>
        private void SetRigidBody(bool value)
        {
            if (rigidbodies == null || rigidbodies.Length == 0)
            {
                rigidbodies = GetComponentsInChildren<Rigidbody>();
            }
            foreach (Rigidbody rig in rigidbodies)
            {
                rig.isKinematic = value;
            }
        }
        /// <summary>
        /// Spawns effectCount texts showing the damage rounded to whole numbers, each destroyed
        /// after effectTime seconds.
        /// </summary>
        private void ShowHittEffect(Vector3 hitPoint, float damage)
        {
            for (int i = 0; i < effectCount; i++)
            {
                TextMesh floatingText = GameObject.Instantiate(textMeshPrefab, hitPoint, tempTarget.localRotation);
                floatingText.text = damage.ToString("0");
                Vector3 moveUp = new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), UnityEngine.Random.Range(0.2f, 1f)
                  , UnityEngine.Random.Range(-0.5f, 0.5f));
                GameObject.Destroy(floatingText.gameObject, effectTime);
            }
            OnHitSound();
        }
        /// <summary>
        /// Only id 1 marks the enemy as hit; any other value clears the flag.
        /// </summary>
        private void OnHit(int id)
        {
            IsHit = id.Equals(1) ? true : false;
        }
        /// <summary>
        /// Deals the fixed Damage value of 20 to the target's Health component and plays the attack
        /// sound only when one is found.
        /// </summary>
        private void OnDamage()
        {
            Health applydamage = target.GetComponent<Health>();
            if (applydamage != null)
            {
                applydamage.TakeDamage(new Hitmark.Damage
                {
                    value = Damage,
                    enemyTransfom = transform,
                    weapon = Enum.InventoryType.None,
                    hitTransform = applydamage.transform
                });
                OnAttackSound();
            }

        }
        /// <summary>
        /// Turning the effect off before on restarts it even if it is still active.
        /// </summary>
        private void ShowEffect(Vector3 pos)
        {
            hitEffect.transform.position = pos;
            hitEffect.gameObject.SetActive(false);
            hitEffect.gameObject.SetActive(true);
        }
        /// <summary>
        /// Skipped while the source is playing; animationIndex is truncated and falls back to clip
        /// 0 when out of range, so 2.0 with two clips plays clip 0.
        /// </summary>
        public void OnHitSound()
        {
            if (!audioSource.isPlaying)
            {
                int index = (int)currentSync.animationIndex;
                index = index < hitSounds.Count ? index : 0;
                audioSource.PlayOneShot(hitSounds[index]);
            }
        }
        public void OnAttackSound()
        {
            if (!audioSource.isPlaying)
            {
                int index = (int)currentSync.animationIndex;
                index = index < attackSounds.Count ? index : 0;
                audioSource.PlayOneShot(attackSounds[index]);
            }
        }

        /// <summary>
        /// Zero anim.speed freezes the pose until Death or the next enable sets it back to 1.
        /// </summary>
        private void DogAttackFreez()
        {
            IsHit = true;
            // Stops this life's agent only; the Sync entry keeps its speed for the enemy's reuse.
            agent.speed = 0;
            anim.speed = 0;
        }
        public void DogAttack()
        {

            if (isAlive)
            {
                Death();
            }

        }
        /// <summary>
        /// One entry per AIType, in enum order, set in the inspector.
        /// </summary>
        [Serializable]

        public class Sync
        {
            public string name;
            public float animationIndex, agentSpeed, attackRange;
        }
        /// <summary>
        /// Order matters because each value is used as an index into syncFollow.
        /// </summary>
        public enum AIType
        {
            Smiple, Hide, Injured, Run, RunFast, Jump
        }
        #endregion
    }

}
