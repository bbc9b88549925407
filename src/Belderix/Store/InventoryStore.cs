using UnityEngine;
using UnityEngine.UI;

namespace Belderix.Store
{
    /// <summary>
    /// Root of the store screen. Its item groups (ItemGroupHandler) show their models through
    /// itemModels, open noCashPanel when the player lacks cash and refresh the cash text after a
    /// purchase.
    /// </summary>
    public class InventoryStore : MonoBehaviour
    {
        private static InventoryStore _instance;

        public static InventoryStore Instance
        {
            get
            {
                if (!_instance)
                {
                    _instance = FindObjectOfType<InventoryStore>();
                }
                return _instance;
            }
        }

        public ItemModels itemModels;
        public GameObject noCashPanel;

        [SerializeField]
        [Header(".....Cash....")]
        private Text cashText;

        private void OnEnable()
        {
            UpdateCash();
        }

        /// <summary>
        /// Shows the saved cash in the store.
        /// </summary>
        public void UpdateCash()
        {
            cashText.text = Generic.Instance.Cash.ToString();
        }
    }
}
