/*
 * Runs one play session from a single scene-wide instance: Awake reads the game type and selected
 * mission number from the shared game data and picks the matching mission or battle-mission
 * handler, and Start activates that handler, either starting the mission at once or starting the
 * lobby connection for battle royal. Other components reach it through Instance and report
 * outcomes through OnMissionFailed, OnMissionCompleted and WaitForMissionFailed, which share the
 * IsGameEnd flag so a session is ended only once. For battle royal it also keeps Info_AI, the list
 * of AI character records that lobby spawning fills, the Info property hands out in order, and
 * SortListByKill reorders for ranking.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Belderix.Enum;
using Belderix.BattleRoyal;
using Belderix.MiniMap;
using Belderix.Missions;
using Belderix.SkyDiver;
using Random = UnityEngine.Random;


namespace Belderix
{
    public class GameController : MonoBehaviour
    {
        /// <summary>
        /// Cached by Instance; stays null until the first lookup finds the scene object.
        /// </summary>
        private static GameController _instance;
        [HideInInspector]
        public Inventory.PlayerInventoryAction ivAction;
        internal bool IsAlertEnemy;
        [HideInInspector]
        public bool IsPaused = false;
        public GameObject mainPlayer;
        public GameObject mainCamera;
        public GameType gameType;
        public bool testGame;
        /// <summary>
        /// Session start in Time.time seconds; MissionOver subtracts it from the end time to record
        /// survival time.
        /// </summary>
        public float startTime;
        internal bool IsGameEnd;

        internal InputControl inputControl;
        internal GamePlayUI gameplayUI;
        internal GameTutorial gameTutorial;
        internal Ralnetia.OffScreenIndicator offScreenIndicator;
        internal bl_MiniMap miniMap;
        
        [SerializeField][Header("--------Missions-------")]
        private List<MissionHandler> missions;
        internal MissionHandler missionHandler;
        public int missionNo = 1;

        [SerializeField][Header("--------Battle Missions-------")]
        private List<BattleMission> battleMissions;
        internal BattleMission battleMissionHandler;
        
        public CharacterDB db;
        public GameBox gameBox;
        
        [SerializeField] private GoingToDie goingToDie;
        public Inventory.CustomPurchase cPurchase;
        public RevivePurchase rPurchase;
        
        [SerializeField][Space][Header("..............Lobby.........")]
        private PlayerLobby playerLobby;
        [SerializeField] private GameObject poolingPrefab;
        public List<CharacterDB.Info> Info_AI;
        /// <summary>
        /// Read position of the Info getter into Info_AI; it advances on every read and is not
        /// reset anywhere in this class.
        /// </summary>
        private int infoIndex = 0;
        
        
        [Space]
        [Header("..............SKY-DIVER.........")]
        public SkyDiver.SkyDiver skyDiver;
        
        
        #region MAIN

        
        /// <summary>
        /// Static so listeners can subscribe without holding a controller reference; raised through
        /// OnWaveIndex.
        /// </summary>
        public static event Wave WaveIndex;
        public delegate void Wave(int index);
        public void OnWaveIndex(int index)
        {
            // With no subscribers the wave index is simply dropped.
            if (WaveIndex != null)
            {
                WaveIndex(index);
            }
        }
        
        public static GameController Instance
        {
            get
            {
                // Unity's overloaded bool test also treats a destroyed instance as missing, so a
                // fresh search runs after the old object is gone.
                if (!_instance)
                {
                    _instance = FindObjectOfType<GameController>();
                }
                return _instance;
            }
        }

        [HideInInspector]
        public bool IsTutorialCompleted
        {
            // The setter writes PlayerPrefs key "Tutorial" as 1 or 0 as well as the game data, so
            // the flag survives a restart.
            get => Generic.Instance.gameData.IsTutorialCompleted;
            set
            {
                PlayerPrefs.SetInt("Tutorial", value == false ? 0 : 1);
                Generic.Instance.gameData.IsTutorialCompleted = value;
            }
        }

        [HideInInspector]
        public bool IsHeliMissionCompleted
        {
            get => Generic.Instance.gameData.IsHeliMissionCompleted;
            set
            {
                PlayerPrefs.SetInt("StartHeliMission", value == false ? 0 : 1);
                Generic.Instance.gameData.IsHeliMissionCompleted = value;
            }
        }

        public bool IsMissionMode => gameType == GameType.Mission;
        
        #endregion
        

        #region Unity Functions
        private void Awake()
        {
            gameType = Generic.Instance.gameData.gameType;
            offScreenIndicator = FindObjectOfType<Ralnetia.OffScreenIndicator>();
            miniMap = FindObjectOfType<bl_MiniMap>();
            IsAlertEnemy = false;
            startTime = Time.time;
            
            missionNo = Generic.Instance.gameData.SelectedMission.No;
            if (IsMissionMode)
            {
                // Mission numbers start at 1, so mission 1 uses element 0; the list needs an entry
                // for every selectable mission number.
                missionHandler = missions[missionNo - 1];
                missionHandler.SetPlayer(mainPlayer.transform, mainCamera.transform);
            }
            else
            {
                battleMissionHandler = battleMissions[missionNo - 1];
            }
            
            // Reloads both flags from PlayerPrefs, a missing key counting as false; each setter
            // then writes the value back and copies it into the game data.
            IsTutorialCompleted = PlayerPrefs.GetInt("Tutorial", 0) == 0 ? false : true;
            IsHeliMissionCompleted = PlayerPrefs.GetInt("StartHeliMission", 0) == 0 ? false : true;
            startTime = Time.time;
        }

        private void Start()
        {
            if (IsMissionMode)
            {
                missionHandler.gameObject.SetActive(true);
                missionHandler.StartGame();
                playerLobby.gameObject.SetActive(false);
                AdsManager.Instance.CustomEvent("Start");
                AdsManager.Instance.SetScreenName("GamePlay_Career");
            }
            else
            {
                battleMissionHandler.gameObject.SetActive(true);
                // Battle royal starts in the lobby, which is told how many enemies the selected
                // battle mission expects.
                playerLobby.StartConnecting(battleMissionHandler.TotalEnemy);
                AdsManager.Instance.SetScreenName("GamePlay_BattleRoyal");
                AdsManager.Instance.CustomEvent("Start");
                print("Battle Royal");
            }
            SoundController.Instance.PlayMusic(SoundController.SoundType.GamePlay);
            AdsManager.Instance.ShowBannerTop();
            // Asks for the top banner again after 3 seconds through CheckBanner.
            Invoke("CheckBanner", 3);
        }
        private void CheckBanner()
        {
            AdsManager.Instance.ShowBannerTop();
        }
        #endregion
        


        #region Mission
        public void OnMissionFailed()
        {
            // IsGameEnd is shared with OnMissionCompleted, so whichever result arrives first wins
            // and later reports are ignored.
            if (IsGameEnd)
                return;

            IsGameEnd = true;
            
            if (IsMissionMode)
            {
                StartCoroutine(MissionOver(false));
            }
            else
            {
                // Battle royal goes straight to the end screen, without the statistics update and
                // delay done by MissionOver.
                gameplayUI.ActiveUI(GamePlayUI.Type.GameEnd);
            }
        }

        public void OnMissionCompleted()
        {
            if (IsGameEnd)
                return;

            IsGameEnd = true;
            StartCoroutine(MissionOver(true));
            
        }

        public void WaitForMissionFailed()
        {
            // Opens the going-to-die dialog only while the game is running and neither it nor the
            // revive purchase dialog is already shown, so repeated calls do not reopen it.
            if (!IsGameEnd && !goingToDie.gameObject.activeInHierarchy && !rPurchase.gameObject.activeInHierarchy)
            {
                goingToDie.gameObject.SetActive(true);
            }
        }
        
        /// <summary>
        /// Ends a mission: pauses controls, shows the intro UI, adds the kill count and survival
        /// seconds to the statistics, waits briefly, then shows the result screen. Example: started
        /// at 12.0 s, ended at 95.7 s, so 83 seconds are recorded after the int cast truncates.
        /// </summary>
        IEnumerator MissionOver(bool isComplete)
        {
            IsAlertEnemy = false;
            inputControl.ControlsPaused();
            gameplayUI.ActiveUI(GamePlayUI.Type.Intro);
            Generic.Instance.gameData.UpdateStatistics(Statistics.Type.EnemyKill, missionHandler.KillCount);
            Generic.Instance.gameData.UpdateStatistics(Statistics.Type.SurvivalTime, (int)(Time.time - startTime));
            yield return new WaitForSeconds(isComplete ? 1f : 1.5f);

            if (isComplete)
            {
                gameplayUI.ActiveUI(GamePlayUI.Type.MissionComplete);
                // On success the remove-ads popup appears only for missions 3, 6, 9 and so on.
                if (missionNo % 3 == 0)
                {
                    AdsManager.Instance.ShowRemoveAdsPopUp();
                }
            }
            else
            {
                gameplayUI.ActiveUI(GamePlayUI.Type.MissionFail);
                // On failure it appears for any mission number above 3.
                if (missionNo > 3)
                {
                    AdsManager.Instance.ShowRemoveAdsPopUp();
                }
            }
            
            StopCoroutine("MissionOver");
        }

        public void ResetPlayerPosition()
        {
            if (IsMissionMode)
            {
                // Places the player and camera through the active handler, as Awake does for
                // mission mode.
                missionHandler.SetPlayer(mainPlayer.transform, mainCamera.transform);
            }
            else
            {
                battleMissionHandler.SetPlayer(mainPlayer.transform, mainCamera.transform);
            }
        }
        
        /// <summary>
        /// Shows the player UI, then runs the tutorial if it is not finished, otherwise the
        /// inventory purchase check.
        /// </summary>
        public void StartGame()
        {
            gameplayUI.ActiveUI(GamePlayUI.Type.Player);
            if (!IsTutorialCompleted)
            {
                gameTutorial.StartTutorial();
            }
            else
            {
                Inventory.InventorySystem.Instance.PurchaseRequired();
            }
        }

        public void TutorialCompleted(GameTutorial.StepType type)
        {
            // Step reports are forwarded only while the tutorial is unfinished; later reports are
            // ignored.
            if (!IsTutorialCompleted)
            {
                gameTutorial.CompleteStep(type);
            }
        }
        #endregion


        //Battle Royal--------------------------
        public GameObject getLobbyPlayer(Transform trans)
        {
            GameObject player = null;

            // Each lobby slot gets a new inactive copy of the pooling prefab at the slot's
            // position, parented to the slot.
            player = Instantiate(poolingPrefab, trans.position, trans.localRotation);
            player.transform.parent = trans;
            player.SetActive(false);

            // Passing true includes inactive children, needed because the new player was just
            // deactivated.
            AIFlag flag = player.GetComponentInChildren<AIFlag>(true);
            if (flag != null)
            {
                CharacterDB.Info info = db.getRandomInfo;
                flag.SetInfo(info.flag, info.name);
                // Info_AI thus holds one record per flagged lobby player, in spawn order.
                Info_AI.Add(info);
            }

            return player;
        }
        
        
        /// <summary>
        /// The getter returns records in order, appending a random record when the read position
        /// passes the end, so reads never run out. The setter puts the new record first and moves
        /// the old first record to the end: [A,B] with C set gives [A,B,C], then [A,B,A], then
        /// [C,B,A].
        /// </summary>
        public CharacterDB.Info Info
        {
            get
            {
                if (infoIndex >= Info_AI.Count)
                {
                    Info_AI.Add(db.getRandomInfo);
                }

                return Info_AI[infoIndex++];
            }

            set
            {
                Info_AI.Add(value);
                Info_AI[Info_AI.Count - 1] = Info_AI[0];
                Info_AI[0] = value;
            }
        }

        /// <summary>
        /// Splits records into alive and died, orders each part by kills, and rebuilds Info_AI with
        /// alive records first.
        /// </summary>
        public void SortListByKill()
        {
            List<CharacterDB.Info> tempList_Normal = new List<CharacterDB.Info>();
            List<CharacterDB.Info> tempList_End = new List<CharacterDB.Info>();
            
            foreach (CharacterDB.Info info in Info_AI)
            {
                if (info.IsDied)
                {
                    tempList_End.Add(info);
                }
                else
                {
                    tempList_Normal.Add(info);
                }
            }
            
            
            // Swaps whenever a later entry has more kills, leaving alive records in descending
            // Kill order; kills 2,5,3 become 5,3,2.
            for (int i = 0; i < tempList_Normal.Count - 1; i++)
            {
                for (int j = i+1; j < tempList_Normal.Count;  j++)
                {
                    if (tempList_Normal[i].Kill < tempList_Normal[j].Kill)
                    {
                        CharacterDB.Info temp = tempList_Normal[j];
                        tempList_Normal[j] = tempList_Normal[i];
                        tempList_Normal[i] = temp;
                    }
                }
            }

            // This full double loop also leaves the died records in descending Kill order.
            for (int i = 0; i < tempList_End.Count; i++)
            {
                for (int j = 0; j < tempList_End.Count; j++)
                {
                    if (tempList_End[i].Kill > tempList_End[j].Kill)
                    {
                        CharacterDB.Info temp = tempList_End[j];
                        tempList_End[j] = tempList_End[i];
                        tempList_End[i] = temp;
                    }
                }
            }
            
            Info_AI.Clear();
            // Info_AI becomes a new list: alive records, then died records.
            Info_AI = tempList_Normal.Concat(tempList_End).ToList();
        }

        /// <summary>
        /// Returns the 1-based position of the last record with this name, or 1 when no record
        /// matches; after SortListByKill this position is the rank. With an empty list
        /// Mathf.Clamp(1, 1, 0) returns 0.
        /// </summary>
        public int GetRankBuyKill(string name)
        {
            int temp = 1;
            for (int i = 0; i < Info_AI.Count; i++)
            {
                if (name == Info_AI[i].name)
                {
                    temp = i+1;
                }
            }
            return Mathf.Clamp(temp, 1, Info_AI.Count);
        }
        
        
    }
}
