/*
 * Each time the button is enabled, sets a level button's look from the highest unlocked mission,
 * read from PlayerPrefs under UnlockedMission with a default of 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelBtnController : MonoBehaviour
{
    public int levelNumber;
    public GameObject selectedCircle;
    public GameObject lockImage;
    public GameObject completed;

    void OnEnable()
    {
        lockImage.SetActive(PlayerPrefs.GetInt("UnlockedMission", 1) < levelNumber);
        // With 3 unlocked, level 5 is locked and not interactable, level 3 shows the selection
        // circle and becomes Globals.currentLevelNumber, and level 2 shows as completed.
        if (PlayerPrefs.GetInt("UnlockedMission", 1) < levelNumber)
        {
            // The locked branch leaves selectedCircle and completed as they were.
            gameObject.GetComponent<Button>().interactable = false;

        }
        else
        {
            if (PlayerPrefs.GetInt("UnlockedMission", 1) == levelNumber)
            {
                selectedCircle.SetActive(true);
                Globals.currentLevelNumber = levelNumber;
            }
            else
            {
                selectedCircle.SetActive(false);
            }

            if (PlayerPrefs.GetInt("UnlockedMission", 1) > levelNumber)
            {
                completed.SetActive(true);
            }
            else
            {
                completed.SetActive(false);
            }
        }
    }
}
