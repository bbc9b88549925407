/*
 * Shows a character's name label and flag icon, copied from a CharacterDB.Info record by
 * SetDetail.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Belderix
{
    public class HealthBar : MonoBehaviour
    {
        [SerializeField] Text nameText, healthText;
        [SerializeField] Image healthFiller, flagIcon;

        public void SetDetail(CharacterDB.Info info)
        {
            flagIcon.sprite = info.flag;
            nameText.text = info.name;
        }
    }
}
