using System.Collections.Generic;
using UnityEngine;
using Belderix.Bomb;

namespace Belderix.Missions
{
    /// <summary>
    /// Runs one career mission. It places the player at the start, starts the game, counts kills
    /// toward the mission's kill target, leads the player through its waypoints and completes the
    /// mission when the target is killed out, the last waypoint is reached or the player's
    /// planted bomb blasts.
    /// </summary>
    public class MissionHandler : MonoBehaviour
    {
        [SerializeField]
        [Header("----------------Player-------------")]
        private Transform playerStartTransform;

        [SerializeField]
        [Header("----------------Objectives-------------")]
        private int totalEnemy;

        [SerializeField]
        private List<GameObject> points;
        private int pointIndex;

        public int KillCount { get; private set; }

        private void OnEnable()
        {
            BombPlantingController.BombEvent += BombPlantingController_BombEvent;
        }

        private void OnDisable()
        {
            BombPlantingController.BombEvent -= BombPlantingController_BombEvent;
        }

        public void SetPlayer(Transform player, Transform camera)
        {
            player.position = playerStartTransform.position;
            player.localRotation = playerStartTransform.localRotation;

            camera.position = playerStartTransform.position;
            camera.localRotation = playerStartTransform.localRotation;

            // Zeroing the rig rotation also moves the child. Restoring its saved world pose keeps
            // the view from jumping.
            Vector3 position = camera.GetChild(0).position;
            Quaternion rotation = camera.GetChild(0).rotation;
            camera.transform.localEulerAngles = Vector3.zero;
            camera.GetChild(0).position = position;
            camera.GetChild(0).rotation = rotation;
        }

        public void StartGame()
        {
            KillCount = 0;
            pointIndex = 0;
            if (points.Count > 0)
            {
                points[pointIndex].SetActive(true);
            }
            if (totalEnemy > 0)
            {
                GameController.Instance.gameplayUI.ShowEnemyKill(KillCount, totalEnemy);
            }
            GameController.Instance.StartGame();
        }

        #region Objectives

        public void EnemyKilled()
        {
            KillCount++;
            if (totalEnemy > 0)
            {
                GameController.Instance.gameplayUI.ShowEnemyKill(KillCount, totalEnemy);
                if (KillCount >= totalEnemy)
                {
                    GameController.Instance.OnMissionCompleted();
                }
            }
        }

        /// <summary>
        /// Called by the active waypoint when the player reaches it: shows the next one, or
        /// completes the mission after the last.
        /// </summary>
        public void ReachedOnPoint()
        {
            pointIndex++;
            if (pointIndex < points.Count)
            {
                points[pointIndex].SetActive(true);
            }
            else
            {
                GameController.Instance.OnMissionCompleted();
            }
        }

        // A failed defence (enemy blast) and a defuse are settled by BombPlantingController itself.
        private void BombPlantingController_BombEvent(State state, bool isPlayer)
        {
            if (state == State.Blast && isPlayer)
            {
                GameController.Instance.OnMissionCompleted();
            }
        }
        #endregion
    }
}
