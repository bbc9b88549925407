using Belderix.Enum;
using UnityEngine;

/// <summary>
/// Mission list of the main menu. A mission tile stores its mission as the selected one and
/// calls OnMissionClick, which starts that mission in career mode.
/// </summary>
public class MissionSelection : MonoBehaviour
{
    private static MissionSelection _instance;

    public static MissionSelection Instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType<MissionSelection>();
            }
            return _instance;
        }
        set
        {
            _instance = value;
        }
    }

    #region Missions

    /// <summary>
    /// Plays the selected mission (Generic.Instance.gameData.SelectedMission) in career mode.
    /// </summary>
    public void OnMissionClick()
    {
        Generic.Instance.gameData.gameType = GameType.SinglePlayer;
        LoadGamePlay();
    }

    /// <summary>
    /// Loads the gameplay scene.
    /// </summary>
    public void LoadGamePlay()
    {
        if (AdsManager.Instance)
        {
            AdsManager.Instance.LoadScene("Gameplay");
        }
    }

    #endregion
}
