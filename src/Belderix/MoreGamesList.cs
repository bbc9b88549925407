/*
 * Shows one promoted game as a tile. SetDetail copies the assigned data's name and sprite into the
 * UI, and the click handler opens the data's link. Both do nothing while no data is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Belderix
{
    public class MoreGamesList : MonoBehaviour
    {
        [SerializeField]
        private Text title;
        [SerializeField]
        private Image icon;
        [SerializeField]
        private Button Download;

        public MoreGames_MainMenu.Data myData;

        public void SetDetail()
        {
            if (myData == null) return;
            title.text = myData.name;
            icon.sprite = myData.sprite;
        }

        public void OnButtonClick()
        {
            if (myData != null)
            {
                Application.OpenURL(myData.path);
            }
        }
    }
}
