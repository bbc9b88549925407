/*
 * Runs the player's bomb planting and defusing. A plant request with a planting point and bombs in
 * stock fades the screen and swaps the player for the planting rig. Holding the plant button then
 * drives a self-restarting coroutine until pantingTime is reached, which spawns the bomb, uses up
 * one bomb and fades back to the player. Defusing works the same way: a held button runs a
 * coroutine that polls elapsed time against DefuseTime, then defuses the stored bomb and uses up
 * one kit. Bomb and kit counts are read lazily from inventory details, and OnBombAction broadcasts
 * each bomb state and ends the mission on an enemy blast or a player defuse.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Belderix.Inventory;
using Belderix.Achievements;
using Belderix.Statistics;
using Belderix.Enum;

namespace Belderix.Bomb
{
    public class BombPlantingController : MonoBehaviour
    {
        /// <summary>
        /// Subscribers get the bomb state and whether the player caused it.
        /// </summary>
        public delegate void BombDelegate(State state, bool isPlayer);
        public static event BombDelegate BombEvent;
        private static BombPlantingController _instance;
        /// <summary>
        /// Mirrors the inventory amount and is refreshed on every HasBomb read.
        /// </summary>
        [SerializeField] int _AvailableBomb;
        [SerializeField] int _AvailableDefuseKit;

        [SerializeField] private BombPlantingUI ui;
        [SerializeField] private AnimationEventsReceiver eventsReceiver;
        [SerializeField] private GameObject plantingBomb;
        [SerializeField] private GameObject blastBombPrefab;
        [SerializeField] private Transform bombInstantiatePoint;
        /// <summary>
        /// Seconds the plant button must be held to finish planting.
        /// </summary>
        [SerializeField] float pantingTime = 5f;
        /// <summary>
        /// Replaced in Start by ExplosionTime, so the inspector value is only a default.
        /// </summary>
        [SerializeField] float bombExplosionTime = 15f;
        /// <summary>
        /// While true, StartBombPlanting ignores input. It is set when a plant finishes and by
        /// Settings(false), and cleared by Settings(true).
        /// </summary>
        [SerializeField] private bool isProgressCompleted;
        private PlantedBombBehaviour bombController;
        private float currentTime;
        private Animator anim;
        private bool isPlant;
        private BombPlantingPoint plantingPoint;

        [SerializeField]
        [Header(".............Main Player.................")]
        private Transform player;
        [SerializeField] private GameObject playerCamera;
        [SerializeField] private Button BombPlantingButton;
        [SerializeField] private Button BombDefusingButton;
        [SerializeField] private ProgressUI BombDefuseProgress;

        [Header(".............Bomb Planting.................")]        
        [SerializeField] GameObject mainObject;
        PlantedBombBehaviour DefusingBomb;
        bool isDefusing;
        float defuseStartTime;
        float defuseCurrentTime;
        float defuseTime;

        Belderix.Inventory.Details bombDetail;
        Belderix.Inventory.Details defuseKitDetail;

        /// <summary>
        /// Looks up the scene's controller on first use and caches it; returns null if the scene
        /// has none.
        /// </summary>
        public static BombPlantingController Instance
        {
            get
            {
                if (!_instance)
                {
                    _instance = FindObjectOfType<BombPlantingController>();
                }

                return _instance;
            }
        }

        void Start()
        {
            // Clearing first ensures one click fires the handler only once.
            BombPlantingButton.onClick.RemoveAllListeners();
            BombPlantingButton.onClick.AddListener(()=>OnBombPlantingButtonClick());
            // Reading HasBomb here also loads bombDetail, which ExplosionTime on the next line
            // needs; without it ExplosionTime would fall back to 100.
            print("Bomb Count : " + HasBomb + "  / Defuse Kit : " + HasDefuseKit);
            bombExplosionTime = ExplosionTime;
        }

        private void OnBombPlantingButtonClick()
        {
            // With a point and stock, fade into planting. With no stock, offer a purchase whether
            // or not a point is set. Otherwise only log.
            if (plantingPoint != null && HasBomb > 0)
            {
                BombPlantingButton.gameObject.SetActive(false);
                // Subscribed before Fade so the switch callback is caught.
                ScreenFader.Switch += ScreenFader_Switch;
                ScreenFader.Instance.Fade(0.2f);                
            }
            else if(HasBomb <= 0)
            {
                InstantPurchase.Instance.Show(bombDetail);
            }
            else
            {
                print("No Planting Point");
            }
        }

        void ScreenFader_Switch()
        {
            // Unsubscribes itself so the handler runs once per fade.
            ScreenFader.Switch -= ScreenFader_Switch;
            GameController.Instance.gameplayUI.ActiveUI(GamePlayUI.Type.BombPlant);
            Settings(true);
        }

        /// <summary>
        /// True swaps the player and camera out for the planting rig, and false swaps back. Either
        /// way it resets progress and moves the rig to the player's position and rotation.
        /// </summary>
        void Settings(bool isActive)
        {
            currentTime = 0f;
            isProgressCompleted = !isActive;
            playerCamera.SetActive(!isActive);
            player.gameObject.SetActive(!isActive);
            mainObject.SetActive(isActive);
            plantingBomb.SetActive(isActive);
            gameObject.transform.position = player.transform.position;
            gameObject.transform.rotation = player.transform.rotation;
        }

        /// <summary>
        /// A false value does nothing. True activates the point, stores it and follows the same
        /// path as a button click.
        /// </summary>
        public void ShowBomb(BombPlantingPoint currentPoint, bool value)
        {
            if (!value)
            {
                return;
            }
            currentPoint.gameObject.SetActive(value);
            plantingPoint = currentPoint;
            OnBombPlantingButtonClick();
        }

        /// <summary>
        /// Called by the UI with true on press and false on release.
        /// </summary>
        public void StartBombPlanting(bool isStartPlant)
        {
            if (isProgressCompleted)
            {
                return;                
            }
            isPlant = isStartPlant;
            if (!anim)
            {
                anim = eventsReceiver.GetComponent<Animator>();
            }
            eventsReceiver.SetEmptyString();
            anim.SetBool("startBombPlant", isStartPlant);
            if (isStartPlant)
            {
                print("I am here");
                // Stopping by name before starting keeps a single instance of the string-started
                // coroutine running.
                StopCoroutine("StartPlantingBomb");
                StartCoroutine("StartPlantingBomb");
            }
            else
            {
                // Releasing early throws away progress, so the next press starts from zero.
                currentTime = 0f;
                ui.ShowProgress(currentTime, pantingTime);
                StopCoroutine("StartPlantingBomb");
                eventsReceiver.SetEmptyString();
            }
        }

        /// <summary>
        /// Each run adds one frame's deltaTime, waits a frame and updates the bar, then relaunches
        /// itself while the button is held. For example, with pantingTime 5 at 60 fps it relaunches
        /// about 300 times.
        /// </summary>
        IEnumerator StartPlantingBomb()
        {
            currentTime += Time.deltaTime;
            yield return null;
            ui.ShowProgress(currentTime, pantingTime);
            if (isPlant && currentTime < pantingTime)
            {
                StopCoroutine("StartPlantingBomb");
                StartCoroutine("StartPlantingBomb");
            }
            else
            if (currentTime >= pantingTime && !isProgressCompleted)
            {
                // Runs once per plant, because isProgressCompleted is set right away and blocks
                // further input.
                print("Planted");
                isProgressCompleted = true;
                yield return new WaitForSeconds(0.1f);
                anim.SetBool("startBombPlant", false);
                anim.SetTrigger("throwBomb");

                // The short waits let the throw animation play before the bomb appears.
                yield return new WaitForSeconds(0.5f);
                GameObject bomb = Instantiate(blastBombPrefab, bombInstantiatePoint.position, bombInstantiatePoint.rotation);
                // Detached so the bomb stays put when the rig is hidden.
                bomb.transform.SetParent(null);
                bomb.name = "Bomb";
                bombController = bomb.GetComponent<PlantedBombBehaviour>();

                if (bombController)
                {
                    // The setter adds its value, so -1 takes one bomb from the inventory amount
                    // and from the mirror.
                    HasBomb = -1;
                    bomb.SetActive(true);
                    // Vector3.zero keeps the spawn position, and true shows the countdown on the
                    // gameplay UI timer.
                    bombController.SetDetail(eventsReceiver.GetBombPlantedString(), bombExplosionTime, Vector3.zero, true);
                }
                
                plantingBomb.SetActive(false);
                if (plantingPoint)
                {
                    plantingPoint.gameObject.SetActive(false);
                }

                if (AchievementsManager.Instance)
                {
                    AchievementsManager.Instance.UpdateAchievements(Achievements.Type.BombPlant, 1);
                }
                Generic.Instance.gameData.UpdateStatistics(Statistics.Type.BombPlant, 1);
                // With isPlayer true, a Planted state only broadcasts and triggers neither mission
                // outcome.
                OnBombAction(State.Planted, true);

                // The switch callback restores the player view through Settings(false).
                ScreenFader.Switch += ScreenFader_SwitchOff;
                ScreenFader.Instance.Fade(0.3f);
                GameController.Instance.gameplayUI.StopTimer();

                if (AdsManager.Instance)
                {
                    AdsManager.Instance.SetEventWithParam("Bomb ", "Bomb Planted", 0);
                }

                StopCoroutine("StartPlantingBomb");
            }
            else
            {
                // Reached when the button is released or the plant already finished, which resets
                // progress.
                currentTime = 0f;
                eventsReceiver.SetEmptyString();
                StopCoroutine("StartPlantingBomb");
            }
        }

        /// <summary>
        /// Every call raises BombEvent. Only an enemy-side blast fails the mission and only a
        /// player defuse completes it; all other combinations just broadcast.
        /// </summary>
        public void OnBombAction(State state, bool isPlayer)
        {
            if (BombEvent != null)
            {
                BombEvent(state, isPlayer);
            }
            if (state == State.Blast && !isPlayer)
            {
                GameController.Instance.OnMissionFailed();
                AdsManager.Instance.CustomEvent("Failed_Bomb_Blast");
            }
            else 
            if(state == State.Defuse && isPlayer)
            {
                GameController.Instance.OnMissionCompleted();
            }
        }

        void ScreenFader_SwitchOff()
        {
            ScreenFader.Switch -= ScreenFader_SwitchOff;
            GameController.Instance.gameplayUI.ActiveUI(GamePlayUI.Type.Player);
            Settings(false);
        }

        /// <summary>
        /// Stores the bomb even when hiding the button, so the last reported bomb is the one
        /// defused.
        /// </summary>
        public void ShowDefueBomb(PlantedBombBehaviour currentBomb, bool value)
        {
            BombDefusingButton.gameObject.SetActive(value);
            DefusingBomb = currentBomb;
        }

        /// <summary>
        /// True on press and false on release. Releasing clears isDefusing and stops the coroutine,
        /// and the next press restarts timing from its own start time. With no kits, only a press
        /// opens the purchase offer.
        /// </summary>
        public void OnDefuseButtonClick(bool value)
        {
            if (HasDefuseKit > 0)
            {
                isDefusing = value;
                BombDefuseProgress.gameObject.SetActive(isDefusing);

                if (value)
                {
                    defuseStartTime = Time.time;
                    defuseCurrentTime = 0;
                    defuseTime = DefuseTime; //Time for Defusing
                    BombDefuseProgress.Show(defuseCurrentTime, defuseTime, "Defusing");
                    StopCoroutine("BombDefusing");
                    StartCoroutine("BombDefusing");
                }
                else
                {
                    StopCoroutine("BombDefusing");
                }
            }
            else
            {
                if (value)
                {
                    InstantPurchase.Instance.Show(defuseKitDetail);
                }
            }
        }

        /// <summary>
        /// WaitUntil polls IsComplete every frame, and that poll is also what refreshes the
        /// progress bar.
        /// </summary>
        IEnumerator BombDefusing()
        {
            yield return new WaitUntil(() => IsComplete);
            if (defuseCurrentTime >= defuseTime)
            {
                BombDefuseProgress.Show(defuseCurrentTime, defuseTime, "Bomb Has Been Defused..");
                BombDefusingButton.gameObject.SetActive(false);
                DefusingBomb.DefuseBomb();
                // The setter adds -1, which uses up one kit.
                HasDefuseKit = -1; // use defuse kit
                yield return new WaitForSeconds(1f);
                BombDefuseProgress.gameObject.SetActive(false);

                if (AchievementsManager.Instance)
                {
                    AchievementsManager.Instance.UpdateAchievements(Achievements.Type.BombDefuse, 1);
                    Generic.Instance.gameData.UpdateStatistics(Statistics.Type.BombDefuse, 1);
                }
            }
            yield return null;
            StopCoroutine(BombDefusing());
        }

        /// <summary>
        /// Draws the bar with the previous poll's elapsed value, then recomputes elapsed from
        /// defuseStartTime. For example, with defuseTime 10 started at 20 s, at 30.5 s elapsed is
        /// 10.5; it returns true only if the button is still held. Elapsed must strictly exceed
        /// defuseTime.
        /// </summary>
        bool IsComplete
        {
            get
            {
                BombDefuseProgress.Show(defuseCurrentTime, defuseTime, "Defusing....");
                defuseCurrentTime = Time.time - defuseStartTime;
                if (defuseCurrentTime > defuseTime && isDefusing)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// The getter fetches the bomb detail on first use and truncates its amount to int. The
        /// setter adds rather than assigns and needs the detail already loaded by a getter call.
        /// </summary>
        public int HasBomb
        {
            get
            {
                if (bombDetail == null)
                {
                    bombDetail = Generic.Instance.ivDetail.getCurrentDetail(InventoryType.Bomb);
                }
                _AvailableBomb = (int)bombDetail.amount;
                return _AvailableBomb; 
            }
            set 
            {
                bombDetail.amount += value;   
                _AvailableBomb += value; 
            }
        }

        /// <summary>
        /// Uses the bomb's Time upgrade value and falls back to 100 when the detail isn't loaded or
        /// the value is zero or below.
        /// </summary>
        public float ExplosionTime
        {
            get 
            {
                float expTime = bombDetail != null ? bombDetail.getUpgardeValue(InventoryUpgradeType.Time) : 0;
                return expTime > 0 ? expTime : 100;
            }
        }

        /// <summary>
        /// Same pattern as HasBomb, applied to the defuse kit detail.
        /// </summary>
        public int HasDefuseKit 
        {
            get
            {
                if (defuseKitDetail == null)
                {
                    defuseKitDetail = Generic.Instance.ivDetail.getCurrentDetail(InventoryType.DefuseKit);
                }
                _AvailableDefuseKit = (int)defuseKitDetail.amount;
                return _AvailableDefuseKit;
            }
            set 
            {
                defuseKitDetail.amount += value;   
                _AvailableDefuseKit += value; 
            } 
        }

        /// <summary>
        /// Uses the kit's Time upgrade value and falls back to 10 seconds when the detail isn't
        /// loaded or the value is zero or below.
        /// </summary>
        public float DefuseTime
        {
            get
            {
                float defusetime = defuseKitDetail != null ? defuseKitDetail.getUpgardeValue(InventoryUpgradeType.Time) : 0;
                return defusetime > 0 ? defusetime : 10;
            }
        }
    }
}
