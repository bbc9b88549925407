/*
 * Runs a timed hostage rescue. Start starts the shared gameplay timer and listens to its static
 * event. A Completed timer fails the mission, and a Stop reports success. Rescue plays the rescued
 * animation, records the achievement, stops the timer and, if a target is set, walks the hostage
 * there with its NavMeshAgent.
 */
using System.Collections;
using Belderix.Achievements;
using UnityEngine;
using UnityEngine.AI;

namespace Belderix.Mission
{
    public class HostageRescue : MonoBehaviour
    {
    
        [SerializeField]
        bool isRescue;

        [SerializeField, Range(0, 10)]
        int animationIndex;

        [SerializeField]
        Transform targetPoint;

	    [SerializeField]
        float rescueTime=100;
        Animator anim;
        NavMeshAgent agent;

        // Use this for initialization
        void Start()
        {
            agent = GetComponent<NavMeshAgent>();
            anim = GetComponent<Animator>();
            isRescue = false;
            anim.SetBool("IsRescue", isRescue);
            // animationIndex, limited to 0–10 in the inspector, picks the idle pose through the
            // Blend parameter.
            anim.SetFloat("Blend", animationIndex);
            GamePlayUI.TimerEvent += GamePlayUI_TimerEvent;

            GameController.Instance.gameplayUI.StartTimer(rescueTime);
        }

        /// <summary>
        /// Each handled state unsubscribes first, so this hostage reports at most one result.
        /// </summary>
        private void GamePlayUI_TimerEvent(GamePlayUI.TimerState type)
        {
            switch (type)
            {
                case GamePlayUI.TimerState.Completed:
                    GamePlayUI.TimerEvent -= GamePlayUI_TimerEvent;
                    AdsManager.Instance.CustomEvent("Failed_Hostage_Rescue_Time_Out");
                    GameController.Instance.OnMissionFailed();
                    break;
                case GamePlayUI.TimerState.Stop:
                    GamePlayUI.TimerEvent -= GamePlayUI_TimerEvent;
                    GameController.Instance.OnMissionCompleted();
                    break;
                default:
                    break;
            }
        }

        public void Rescue()
        {
            // Repeated calls are ignored, so the achievement and timer stop happen once.
            if (isRescue)
            {
                return;
            }

            isRescue = true;
            anim.SetBool("IsRescue", isRescue);
            GameController.Instance.gameplayUI.ShowMessage("Rescue", "Thanks You Commandor for helping me.", true);
            if (AchievementsManager.Instance)
            {
                AchievementsManager.Instance.UpdateAchievements(Type.RescueMission,1);
            }

            // Detaching lets the hostage move in world space instead of following its former
            // parent.
            transform.parent = null;
            GameController.Instance.gameplayUI.StopTimer();
            if (targetPoint != null)
            {
                StartCoroutine(Run());
            }
        }

        void DeActive()
        {
            gameObject.SetActive(false);
        }

        void OnDestroy()
        {
            // The event is static, so it would otherwise keep calling into this destroyed
            // component.
            GamePlayUI.TimerEvent -= GamePlayUI_TimerEvent;
        }

        IEnumerator Run()
        {
            yield return new WaitForSeconds(1f);
            agent.SetDestination(targetPoint.position);
            // The short wait lets the agent work out its path before remainingDistance is checked.
            yield return new WaitForSeconds(0.1f);
            anim.SetBool("Run", true);

            yield return new WaitUntil(() => IsAgentReach());

            anim.SetBool("Run", false);
            agent.isStopped = true;
            StopCoroutine(Run());
        }

        /// <summary>
        /// With stoppingDistance 1, the agent counts as arrived once under 1.2 units away.
        /// </summary>
        bool IsAgentReach()
        {
            if (agent.remainingDistance < agent.stoppingDistance + 0.2f)
            {
                return true;
            }
            return false;
        }
    }
}
