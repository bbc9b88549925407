// Stand-in for the minimap asset's bl_PlayerTrigger: the trigger around the player inside which
// objects show on the minimap. The host delivers its trigger messages.
using System.Collections.Generic;
using UnityEngine;

namespace Belderix.MiniMap
{
    /// <summary>
    /// Shows the minimap icons of the objects within the player's range and hides them when they leave.
    /// </summary>
    public class bl_PlayerTrigger : MonoBehaviour
    {
        private readonly List<bl_MiniMapItem> itemsInRange = new List<bl_MiniMapItem>();

        private void OnTriggerEnter(Collider other)
        {
            bl_MiniMapItem item = other.GetComponentInParent<bl_MiniMapItem>();
            if (item && !itemsInRange.Contains(item))
            {
                itemsInRange.Add(item);
                item.enabled = true;
            }
        }

        private void OnTriggerExit(Collider other)
        {
            bl_MiniMapItem item = other.GetComponentInParent<bl_MiniMapItem>();
            if (item && itemsInRange.Remove(item))
            {
                item.enabled = false;
            }
        }

        /// <summary>
        /// Shows again the icons of the objects within range, after the full map hid every icon.
        /// </summary>
        public void ShowTriggerEnemyMap()
        {
            foreach (bl_MiniMapItem item in itemsInRange)
            {
                if (item)
                {
                    item.enabled = true;
                }
            }
        }
    }
}
