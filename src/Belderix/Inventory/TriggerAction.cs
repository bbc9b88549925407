using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Belderix.Inventory
{
    /// <summary>
    /// Scripted change of the scene when the player enters this trigger: after a delay its
    /// objects are switched on and off.
    /// </summary>
    public class TriggerAction : MonoBehaviour
    {
        [SerializeField]
        private List<GameObject> activeList = new List<GameObject>();

        [SerializeField]
        private List<GameObject> deactiveList = new List<GameObject>();

        /// <summary>
        /// Waits delay seconds, then activates activeList and deactivates deactiveList.
        /// </summary>
        public IEnumerator Apply(float delay)
        {
            yield return new WaitForSeconds(delay);

            foreach (GameObject go in activeList)
            {
                go.SetActive(true);
            }

            foreach (GameObject go in deactiveList)
            {
                go.SetActive(false);
            }
        }
    }
}
