/*
 * Shows and stores the player's XP and level. UpdateXps adds XP, and then a coroutine flies a
 * marker from the pointer to the counter, refreshes the count and calls UpdateLevel. UpdateLevel
 * either fills the progress bar or, once XP reaches the level's threshold, resets XP to zero and
 * raises the level. Amount and NO cache their PlayerPrefs values, and their setters add to the
 * value rather than replace it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Belderix
{
    public partial class XPs : MonoBehaviour
    {
        [SerializeField]
        [Header(".......XPs......")]
        private Text count;

        [SerializeField]
        private Text countUpdate;

        [SerializeField]
        private GameObject countParticle;

        [SerializeField]
        private GameObject updateAnimObj;



        [SerializeField]
        [Header(".......Level......")]
        private Text noText;

        [SerializeField]
        private Image progressFiller;

        [SerializeField]
        [Range(.1f, 2)]
        private float speed = 0.5f;

        private int tempCount;

        private int _number;


        [SerializeField]
        private int xpFactor = 124;
        // Use this for initialization
        void Start()
        {
            MainMenuController.Instance._XPs = this;
            tempEnd = updateAnimObj.transform.position;
            // Reading NO loads the saved level and writes it to noText.
            int n = NO;
            count.text = Amount.ToString("00");
            // Passing 0 adds nothing but still plays the animation and runs the level check.
            UpdateXps(0);
        }


        public int Amount
        {
            get
            {
                // Zero means not loaded, so a total of 0 is read from PlayerPrefs again,
                // defaulting to 5 when nothing is saved.
                if (tempCount.Equals(0))
                {
                    tempCount = PlayerPrefs.GetInt("GameXP", 5);
                }

                return tempCount;
            }

            set
            {
                // Assignment adds: with 20 stored, Amount = 10 saves 30.
                tempCount = Amount + value;
                PlayerPrefs.SetInt("GameXP", tempCount);
            }
        }

        public void UpdateXps(int value)
        {
            countUpdate.text = "+ " + value.ToString("00");
            tempStart = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y));
            print("Postion " + tempStart);
            Amount = value;
            // Starting by name lets a running animation be stopped by the same name and restarted.
            StopCoroutine("UpdateXpAnimation");
            StartCoroutine("UpdateXpAnimation");

        }

        public void Reset()
        {
            // Adding the negative of the total saves 0.
            Amount = -Amount;
            count.text = Amount.ToString("00");

        }

        IEnumerator UpdateXpAnimation()
        {
            updateAnimObj.SetActive(true);
            updateAnimObj.transform.position = tempStart;
            // The marker moves over speed seconds, and the wait below matches that time.
            LeanTween.move(updateAnimObj, tempEnd, speed);
            yield return new WaitForSeconds(speed);
            countUpdate.gameObject.SetActive(false);
            count.text = Amount.ToString("00");
            countParticle.SetActive(true);
            yield return new WaitForSeconds(1);
            countParticle.SetActive(false);
            UpdateLevel();
            StopCoroutine("UpdateXpAnimation");
        }

        private int getXP(int levelNo)
        {
            // The threshold grows linearly. With xpFactor 124, level 3 needs 3 × 124 + 100 = 472,
            // and level 0 needs 0.
            return levelNo > 0 ? (levelNo * xpFactor + 100) : 0;
        }

        private int getCumulativeXp()
        {
            int xp = 0;
            for (int i = 0; i < NO; i++)
            {
                xp += getXP(i);
            }
            return xp;
        }

        public int NO
        {
            get
            {
                // Level 0 counts as not loaded and is read again, defaulting to 0.
                if (_number.Equals(0))
                {
                    _number = PlayerPrefs.GetInt("GameLevel", 0);
                }

                noText.text = _number.ToString();
                return _number;
            }

            set
            {
                // Assignment adds, so NO = 1 raises the level by one.
                _number = _number + value;
                noText.text = _number.ToString();
                PlayerPrefs.SetInt("GameLevel", _number);
            }
        }

        public void UpdateLevel()
        {
            {
                int currentLevelXp = getXP(NO);
                // At level 0 the threshold is 0, so the first check always raises the level to 1.
                if (Amount >= currentLevelXp)
                {
                    print("Update Level");
                    // XP past the threshold is dropped: 500 XP at level 3 (threshold 472) leaves
                    // 0, not 28.
                    Reset();
                    progressFiller.fillAmount = 0;
                    NO = 1;
                    print("Leader board");
                }
                else
                {
                    // The fill is the share of the threshold reached, so 236 of 472 gives 0.5.
                    progressFiller.fillAmount = ((float)Amount) / currentLevelXp;
                    print("Update Xps");
                }
                AdsManager.Instance.SetEventWithParam("Level", "NO", _number);
                AdsManager.Instance.SetEventWithParam("XP", "Count", Amount);
            }
        }
    }

}
