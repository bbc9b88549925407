/*
 * Runs a battle round. StartBattle activates the enemy group, places the player and camera rig at
 * the start point, swaps each starting enemy for a random one from the backup pool and shows the
 * kill and alive counts. Each EnemyKiled call counts the kill, refreshes those counts and brings
 * one more pool enemy in at the next backup spawn point while any are left. When none remain
 * alive, controls pause and the end screen shows. ShowEnemyMap toggles minimap markers and freezes
 * or resumes time.
 */
using UnityEngine;

namespace Belderix.Missions
{
    public class BattleMission : MonoBehaviour
    {
        [SerializeField]
        [Header("----------------Player-------------")]
        [Space]
        private Transform playerStartTransform;
        public Belderix.MiniMap.bl_PlayerTrigger playerTrigger;

        [Space]
        [Header("----------------Enemy-------------")]
        [SerializeField]
        private GameObject enemy;

        [SerializeField]
        private GameObject backupEnemies;

        [SerializeField]
        private GameObject backupList;

        [SerializeField]
        private GameObject pickupList;


        [SerializeField]
        private int pvpKilled;
        [SerializeField]
        private int pvpAlive;
        [SerializeField]
        private int pvpTotalEnemies;
        [SerializeField]
        private int playerKill;
        [SerializeField]
        private int bakupCount;



        public void SetPlayer(Transform player, Transform camera)
        {
            player.position = playerStartTransform.position;
            player.localRotation = playerStartTransform.localRotation;

            camera.position = playerStartTransform.position;
            camera.localRotation = playerStartTransform.localRotation;

            //Getting position of Camera Child After setting Parent rotation to Zero
            Vector3 position = camera.GetChild(0).position;
            Quaternion rotation = camera.GetChild(0).rotation;
            // Zeroing the rig's rotation and then restoring the child's saved world pose leaves
            // the rig unrotated at the start position. The start orientation moves onto the child.
            camera.transform.localEulerAngles = Vector3.zero;

            camera.GetChild(0).position = position;
            camera.GetChild(0).rotation = rotation;

        }

        public void StartBattle()
        {
            enemy.SetActive(true);
            backupEnemies.SetActive(false);
            backupList.gameObject.SetActive(false);
            pickupList.gameObject.SetActive(true);
            playerTrigger.gameObject.SetActive(true);
            // There is one backup spawn for each child of backupList, and ShowBackupEnemy counts
            // this down.
            bakupCount = backupList.transform.childCount;
            GameController.Instance.IsAlertEnemy = true;
            SetPlayer(GameController.Instance.mainPlayer.transform, GameController.Instance.mainCamera.transform);
            // ShowKillandAlive uses pvpTotalEnemies, which only the TotalEnemy getter recomputes.
            // The total is therefore whatever that getter or the inspector last stored.
            ShowKillandAlive();
            GameController.Instance.gameplayUI.ActiveUI(GamePlayUI.Type.Player);
            ShowStartEnemy();
        }

        public int TotalEnemy
        {
            get
            {
                // Counts the starting enemies plus the backup spawn points. For example, 4
                // children in enemy and 3 in backupList give 7.
                pvpTotalEnemies = enemy.transform.childCount + backupList.transform.childCount;
                return pvpTotalEnemies;
            }
        }
        public void EnemyKiled(bool isPlayer = false)
        {
            playerKill += isPlayer ? 1 : 0;
            pvpKilled++;
            ShowKillandAlive();
            ShowBackupEnemy();
        }

        void ShowKillandAlive()
        {
            // With 7 in total and 3 killed, 4 are alive. Only exactly 0 ends the round, so a kill
            // count that goes past the total does not end it.
            pvpAlive = pvpTotalEnemies - pvpKilled;
            GameController.Instance.gameplayUI.ShowKilledAndAlive(playerKill, pvpAlive);
            if (pvpAlive == 0)
            {
                GameController.Instance.inputControl.ControlsPaused();
                GameController.Instance.gameplayUI.ActiveUI(GamePlayUI.Type.GameEnd);
                AdsManager.Instance.CustomEvent("Win");
            }
        }


        void ShowStartEnemy()
        {
            // maxStart is read before the loop because children move in and out of enemy inside
            // it. The pool must have at least one child on each pass for GetChild to succeed.
            int maxStart = enemy.transform.childCount;
            for (int i = 0; i < maxStart; i++)
            {
                Transform _tempTrans = backupEnemies.transform.GetChild(Random.Range(0, backupEnemies.transform.childCount));
                _tempTrans.transform.position = enemy.transform.GetChild(i).position;
                enemy.transform.GetChild(i).SetParent(pickupList.transform);
                _tempTrans.SetParent(enemy.transform);
                // Putting the replacement first keeps the originals that are not yet replaced at
                // index i and beyond. Children A,B,C become X,B,C, then Y,X,C, then Z,Y,X. If the
                // replacement were left at the end, the second pass would take C and skip B.
                _tempTrans.SetAsFirstSibling();
            }
        }

        void ShowBackupEnemy()
        {
            if (bakupCount > 0)
            {
                // Spawn points are used from last to first: with 3, kills use points 2, 1 and then
                // 0, and no more enemies arrive after that. If backupList has fewer children than
                // the count, the pool enemy keeps its own position.
                bakupCount--;
                Transform _tempTrans = backupEnemies.transform.GetChild(Random.Range(0, backupEnemies.transform.childCount));
                if (bakupCount < backupList.transform.childCount)
                {
                    _tempTrans.transform.position = backupList.transform.GetChild(bakupCount).position;
                }
                _tempTrans.SetParent(enemy.transform);

            }
        }


        public void ShowEnemyMap(bool isActive)
        {
            for (int i = 0; i < enemy.transform.childCount; i++)
            {
                if (enemy.transform.GetChild(i).GetComponent<bl_MiniMapItem>())
                    enemy.transform.GetChild(i).GetComponent<bl_MiniMapItem>().enabled = isActive;
            }
            for (int i = 0; i < pickupList.transform.childCount; i++)
            {
                if (pickupList.transform.GetChild(i).GetComponent<bl_MiniMapItem>())
                    pickupList.transform.GetChild(i).GetComponent<bl_MiniMapItem>().enabled = isActive;
            }
            if (!isActive)
            {
                playerTrigger.ShowTriggerEnemyMap();
            }
            if (isActive)
            {
                // Time freezes one second after the map opens. Invoke counts scaled time, which is
                // still running here.
                Invoke("TimeScaleZero", 1f);
            }
            else
            {
                // Closing the map cancels any freeze not yet applied and restores normal speed.
                CancelInvoke("TimeScaleZero");
                Time.timeScale = 1;
            }
        }

        void TimeScaleZero()
        {
            CancelInvoke("TimeScaleZero");
            Time.timeScale = 0;
        }
    }
}
