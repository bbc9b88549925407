/*
 * Displays one row of the end-of-match table: ShowDetail copies a Detail record into the row's
 * flag, texts and title, padding kill, rank and score to at least two digits, so 7 kills show as
 * 07 and a 250 score stays 250.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Belderix.BattleRoyal
{
    public class GameEndPlayer : MonoBehaviour
    {
        [System.Serializable]
        public class Detail
        {
            public Sprite flag;
            public string name, status;
            public int kill, rank, score;
        }
        [SerializeField] Image Flag;
        [SerializeField] Text Name, Kill, Rank, Score, Status,titleName,titleNo;
        public void ShowDetail(Detail detail)
        {
            Flag.sprite = detail.flag;
            Name.text = detail.name;
            Kill.text = detail.kill.ToString("00");
            Rank.text = detail.rank.ToString("00");
            Score.text = detail.score.ToString("00");
            Status.text = detail.status;

            titleName.text = detail.name;
            titleNo.text = "# " + detail.rank.ToString("00");
        }
    }
}
