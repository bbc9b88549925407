/*
 * Shows one mission entry in a selection list and handles its click. On enable it compares the
 * mission number with the globally unlocked mission number to set the unlock flag, the status
 * label and the button's interactivity. On click it stores the mission as selected and hands
 * control to the selection screen.
 */
using System.Collections;
using Belderix.Enum;
using UnityEngine;
using UnityEngine.UI;

public class MissionDetail : MonoBehaviour
{
    public Mission mission;
    private Image filler;

    [SerializeField]
    [Header("...............Detail............")]
    private Text titleText;

    [SerializeField] private Text rewardCash;
    [SerializeField] private GameObject missionStatus;
    [SerializeField] private Image missionIcon;
    private float fillSpeed = 1f;

    private void OnEnable()
    {
        missionIcon.sprite = mission.Icon;
        int unlockMissio = Generic.Instance.GetUnlockMission;
        // Worked example: with unlocked number 3, mission 2 is unlocked and shows "UNLOCK",
        // mission 3 shows "SELECT", and mission 4 shows "LOCKED".
        mission.IsUnLocked = unlockMissio >= mission.No ? true : false;
        titleText.text = mission.No.ToString("00");
        missionStatus.GetComponent<Text>().text = mission.IsUnLocked
            ? unlockMissio == mission.No
                ? "SELECT"
                : "UNLOCK"
            : "LOCKED";

        gameObject.GetComponent<Button>().interactable = mission.IsUnLocked;
        rewardCash.text = mission.Cash.ToString("00");
    }

    IEnumerator Filler()
    {
        filler.fillAmount = 0;
        yield return new WaitForSeconds((mission.No - 1) / fillSpeed);
        float fillAmount = 0;
        while (fillAmount < 1)
        {
            fillAmount += Time.deltaTime * fillSpeed;
            filler.fillAmount = fillAmount;
            yield return new WaitForEndOfFrame();
        }

        StopCoroutine("Filler");
    }

    public void OnMissionClick()
    {
        // Finds the selection screen in the scene when its static instance is not yet set, so the
        // forwarded call below has a target.
        if (!MissionSelection.Instance)
        {
            MissionSelection.Instance = FindObjectOfType<MissionSelection>();
        }

        if (mission.IsUnLocked)
        {
            Generic.Instance.gameData.SelectedMission = mission;
            MissionSelection.Instance.OnMissionClick();
        }
    }

    [System.Serializable]
    public class Mission
    {
        public string Detail;
        public Sprite Icon;
        public bool IsUnLocked;

        /// <summary>
        /// Ordering number that is compared against the unlocked mission number.
        /// </summary>
        [Range(1, 22)] public int No = 1;

        public string Title = "Mission";

        public int Cash = 500;
        public int Xp = 100;
        public int Enemy = 5;
        public double Time = 300;

        public InventoryType Gun = InventoryType.Pistol;
    }
}
