/*
 * Supplies character identities and match helpers: getRandomInfo builds a fresh Info with a name
 * not yet handed out by this instance and a random flag, ShowKill updates kill and death state and
 * posts a kill-feed entry, and GetPickUpItem spawns pickup prefabs at a world position.
 */
using System.Collections.Generic;
using UnityEngine;
using Belderix.Enum;
using Belderix.BattleRoyal;
using Belderix.Inventory;
using UnityEngine.EventSystems;
using UnityEngine.Events;
namespace Belderix
{
    public class CharacterDB : MonoBehaviour
    {
        [SerializeField] List<Sprite> flags = new List<Sprite>();
        /// <summary>
        /// Names already given out; getRandomName checks and extends it so no two Info records from
        /// this instance share a name.
        /// </summary>
        private List<string> currentNameList = new List<string>();
        private string[] namesList = new string[]
        {
            "eNemYx", "PePperoni22", "suspekt28", "gabby14", "konkXx95", "pHOnY32", "sleezzX93", "wasteBASKET7", "tARGET32", "xxXXXx94", "geldiing2", "STORK420",
            "TOUCANxx", "spaRRow2", "oXx", "badg3r", "oyst3r93", "h0und8xxx", "doV3", "sh4rk", "r4v3n", "din0s4ur", "go0s3", "li0nXXx", "tuckerxOxo", "mimi",
            "sophieee", "h4rleyyy", "sim0n", "s4lem87", "soCKx", "MINKA54", "naLA92", "lafaYYette90", "loki", "chilliiZ", "precious1", "koda", "rocc00",
            "prince55", "aurora034", "spence085", "m0LLiee23", "coDy", "bandi2", "brunswick232", "tobiie", "sasss101", "rubben3", "hollieee574"
        };

        [SerializeField] PickUpItem pickUpItemPrefab;

        [System.Serializable]
        public class Damage
        {
            public float value;
            public Info info;
            public InventoryType weapon;
            public AI enemy;
        }

        [System.Serializable]

        public class Info
        {
            public string name;
            public Sprite flag;
            public int Kill;
            public bool IsDied;
        }

        /// <summary>
        /// A property with side effects: every read builds a new Info and uses up one name.
        /// </summary>
        public Info getRandomInfo
        {
            get
            {
                Info tempInfo = new Info()
                {
                    name = getRandomName(),
                    flag = getRandomFlag(),
                    Kill = 0,
                };
                return tempInfo;
            }
        }

        public void ShowKill(Info killer, Info killed, InventoryType _weapon)
        {
            // Changes are made on the passed Info objects themselves, since Info is a class.
            killer.Kill++;
            killed.IsDied = true;

            // The weapon icon comes from the inventory detail for the weapon type used.
            GameController.Instance.gameplayUI.ShowPVPKilled(new pvpKilled.Data()
            {
                killed = killed.name,
                killedFlag = killed.flag,
                weapon = Generic.Instance.ivDetail.getCurrentDetail(_weapon).ivSprite,
                killer = killer.name,
                killerFlag = killer.flag
            });
        }

        private string getRandomName()
        {
            // Starts with the first name, which is returned on the first call; after that, random
            // picks repeat until one is unused.
            string tempName = namesList[0];
            while (currentNameList.Contains(tempName))
            {
                tempName = namesList[Random.Range(0, namesList.Length)];
            }
            currentNameList.Add(tempName);
            return tempName;
        }

        private Sprite getRandomFlag()
        {
            // Random.Range with int bounds excludes the upper bound, so every flag index from 0 to
            // Count - 1 can be chosen.
            return flags[Random.Range(0, flags.Count)];
        }

        public PickUpItem GetPickUpItem(Vector3 WorldPosition)
        {
            // The pickup keeps the prefab's own rotation; only the position is taken from the
            // caller.
            return Instantiate(pickUpItemPrefab, WorldPosition, pickUpItemPrefab.transform.rotation);
        }

        public PickUpItem GetPickUpItem(Vector3 WorldPosition, List<InventoryType> itemsList)
        {
            PickUpItem pickupItem = Instantiate(pickUpItemPrefab, WorldPosition, pickUpItemPrefab.transform.rotation);
            // This overload also fills the spawned pickup with the given item types.
            pickupItem.SetPickUpItem(itemsList);
            return pickupItem;
        }
    }
}
