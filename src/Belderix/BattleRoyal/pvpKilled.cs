/*
 * Shows one kill-feed entry: Show copies the killer's and victim's names and flags plus the weapon
 * icon from a Data record into the UI fields. Data records are built in CharacterDB.ShowKill.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Belderix.BattleRoyal
{
    public class pvpKilled : MonoBehaviour
    {
        public class Data
        {
            public string killer;
            public Sprite killerFlag;
            public Sprite weapon;
            public string killed;
            public Sprite killedFlag;
        }
        [SerializeField] Text killer;
        [SerializeField] Image killerFlag;
        [SerializeField] Text killed;
        [SerializeField] Image killedFlag;
        [SerializeField] Image weapon;

        public void Show(Data tempData)
        {
            killer.text = tempData.killer;
            killed.text = tempData.killed;

            killerFlag.sprite = tempData.killerFlag;
            killedFlag.sprite = tempData.killedFlag;

            weapon.sprite = tempData.weapon;
        }
    }
}
