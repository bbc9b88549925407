/*
 * Planting screen UI: it passes plant-button press and release to the controller and draws
 * planting progress as an image fill and a percentage label.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Belderix.Bomb
{
    public class BombPlantingUI : MonoBehaviour
    {
        [SerializeField] private GameObject plantButton, progressBar;
        [SerializeField] private Image filler;
        [SerializeField] private Text percentage;

        public void OnPlantingButtonClick(bool isPlanting)
        {
            BombPlantingController.Instance.StartBombPlanting(isPlanting);
        }

        public void ShowProgress(float current, float total)
        {
            if (filler)
            {
                filler.fillAmount = current / total;
            }
            if (percentage)
            {
                // For example, current 2.5 of total 5 gives 50, shown as "50 %".
                percentage.text = ((current / total) * 100).ToString("00") + " %";
            }
        }

        public void ShowUI(bool isTrue)
        {
            plantButton.SetActive(isTrue);
            progressBar.SetActive(isTrue);
        }
    }
}
