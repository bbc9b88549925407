using UnityEngine;
using UnityEngine.UI;

namespace Belderix.SkyDiver
{
    /// <summary>
    /// Name and flag of a lobby player, shown over the player and in the joined feed.
    /// </summary>
    public class AIFlag : MonoBehaviour
    {
        [SerializeField]
        private Image flagImage;
        [SerializeField]
        private Text nameText;
        private Sprite flag;
        private string playerName;

        /// <summary>
        /// Shows the entrant's flag and name.
        /// </summary>
        /// <param name="_flag">Flag.</param>
        /// <param name="_name">Name.</param>
        public void SetInfo(Sprite _flag, string _name)
        {
            flag = _flag;
            playerName = _name;
            flagImage.sprite = _flag;
            nameText.text = _name;
        }

        /// <summary>
        /// Reports in the joined feed that this player has joined the lobby.
        /// </summary>
        public void OnJoined()
        {
            GameController.Instance.gameplayUI.ShowPVPJoined(flag, playerName);
        }
    }
}
