/*
 * Drives a fleeing enemy through a list of routes with a NavMeshAgent. NextWay takes the next
 * route and restarts Movement, which walks to the route's target, waits there for the route's time
 * and then calls NextWay again. ObjectHealth.godMode keeps the enemy invulnerable until its last
 * route begins, and at that point its outlines are removed. After the last route the enemy boards
 * a helicopter, which either switches to a demo camera behind a screen fade or asks the player to
 * shoot it down. Death stops all of this and completes the mission.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

namespace Belderix.Mission
{
    public class EnemyEscape : MonoBehaviour
    {

        private bool IsDanger;
        [SerializeField]
        private List<Route> routes;
        private Animator anim;
        [SerializeField]
        private int routeIndex;
        private Route currentRoute;
        private NavMeshAgent agent;
        private float horizontalSpeed;
        private bool IsCover;
        private bool IsCrouch;
        private Outline[] outLines;
        private ObjectHealth health;

        [Header("........Canvas......")]
        [Space(2f)]
        [SerializeField]
        private Transform _Canvas;

        [SerializeField]
        private Text distanceText;

        private Transform mainPlayer;
        private Transform targetPoint;
        private float tempDistance;

        [Header("........Helicopter......")]
        [Space(2f)]
        [SerializeField]
        private HelicopterRemoter helicopter;

        [SerializeField]
        private GameObject DemoCamera;
        private bool IsEscaped;
        void Start()
        {

            health = GetComponent<ObjectHealth>();
            agent = GetComponent<NavMeshAgent>();
            anim = GetComponent<Animator>();
            outLines = GetComponentsInChildren<Outline>();
            IsEscaped = false;
            IsDanger = false;
            health.godMode = !IsDanger;
            // The distance display always measures to the final route's target. With no routes,
            // targetPoint stays null and NextWay starts the escape at once.
            targetPoint = routes.Count > 0 ? routes[routes.Count - 1].target : null;
            mainPlayer = GameController.Instance.mainPlayer.transform;
            NextWay();
        }


        public void NextWay()
        {
            // Past the last route the escape begins, and HelicopterEscape ignores any calls after
            // the first.
            if (routeIndex >= routes.Count)
            {
                HelicopterEscape();
                return;
            }
            currentRoute = routes[routeIndex];
            routeIndex++;
            // Danger turns on when the route just taken is the last one. With 3 routes, only the
            // call that brings routeIndex to 3 clears godMode. routeIndex is serialized, so a
            // nonzero starting value skips the earlier routes.
            IsDanger = routeIndex == routes.Count ? true : false;
            if (IsDanger)
            {
                health.godMode = IsDanger ? false : true;
                DestroyOutLines();
            }
            StopCoroutine(Movement());
            StartCoroutine(Movement());
        }

        private void DestroyOutLines()
        {
            for (int i = 0; i < outLines.Length; i++)
            {
                if (outLines[i] != null)
                {
                    Destroy(outLines[i]);
                }
            }
        }
        IEnumerator Movement()
        {
            agent.isStopped = false;
            agent.SetDestination(currentRoute.target.position);
            // The move animation and the reach check start only after the agent has had 0.1 s on
            // the new destination.
            yield return new WaitForSeconds(0.1f);
            SetMoveAnimation();
            yield return new WaitUntil(() => IsAgentReach());
            agent.isStopped = true;
            SetWaitAnimtion();
            yield return new WaitForSeconds(currentRoute.time);
            NextWay();
            StopCoroutine(Movement());
        }

        bool IsAgentReach()
        {
            // A route counts as reached within 0.2 units beyond stoppingDistance. With
            // stoppingDistance 0.5, any remaining distance under 0.7 ends the move. Until then,
            // each poll also refreshes the distance display.
            if (agent.remainingDistance < agent.stoppingDistance + 0.2f)
            {
                return true;
            }
            SetDistance();
            return false;
        }
        void SetMoveAnimation()
        {
            IsCover = false;
            // Run gives 2, while Walk and Crouch give 1. ApplyAnimation doubles this for the
            // agent, giving 4 or 2.
            horizontalSpeed = currentRoute.movementType == MovementType.Run ? 2 : 1;
            IsCrouch = currentRoute.movementType == MovementType.Crouch ? true : false;
            ApplyAnimation();
        }
        void SetWaitAnimtion()
        {
            // Zero also sets the agent's speed to 0 for the whole wait.
            horizontalSpeed = 0;
            IsCrouch = currentRoute.waitType == WaitType.Crouch ? true : false;
            IsCover = currentRoute.waitType == WaitType.Cover ? true : false;
            ApplyAnimation();
        }

        void ApplyAnimation()
        {
            anim.SetFloat("Horizontal", horizontalSpeed);
            anim.SetBool("Crouch", IsCrouch);
            anim.SetBool("Cover", IsCover);
            agent.speed = horizontalSpeed * 2;
        }

        [Serializable]
        public class Route
        {
            [SerializeField]
            private string name;
            public MovementType movementType;
            public Transform target;
            public WaitType waitType;
            public float time;
        }

        //on enemy death
        void Death()
        {
            // Stopping all coroutines ends the route loop, so Movement can't call NextWay after
            // death.
            StopAllCoroutines();
            anim.SetTrigger("Die");
            agent.isStopped = true;
            agent.speed = 0;
            GameController.Instance.OnMissionCompleted();
        }

        void SetDistance()
        {
            if (targetPoint != null)
            {
                tempDistance = Vector3.Distance(transform.position, targetPoint.position);
                distanceText.text = tempDistance.ToString("00");
                if (mainPlayer != null)
                    _Canvas.transform.LookAt(mainPlayer);
            }
        }

        void HelicopterEscape()
        {
            if (IsEscaped)
                return;
            // The flag is set first so that the escape runs only once.
            IsEscaped = true;
            // Once disabled, the agent no longer drives this object's position.
            agent.enabled = false;
            helicopter.pilot = gameObject;
            helicopter.Fly();
            if (DemoCamera)
                {
                // The camera switch is deferred to ScreenFader_Switch, which runs when ScreenFader
                // raises its Switch event.
                ScreenFader.Switch += ScreenFader_Switch;
                    ScreenFader.Instance.Fade(0);
                }
                else
                {
                GameController.Instance.gameplayUI.ShowMessage("Destroy Helicopter", "Destroy Helicopter with Rocket Launcher", false);
                }
        }

        private void ScreenFader_Switch()
        {

            // The handler unsubscribes first, so it runs only once even if Switch is raised again.
            ScreenFader.Switch -= ScreenFader_Switch;
            GameController.Instance.mainCamera.SetActive(false);
            DemoCamera.SetActive(true);
        }
        public enum MovementType
        {
            Walk, Run, Crouch
        }

        public enum WaitType
        {
            Idle, Cover, Crouch
        }
    }



}
