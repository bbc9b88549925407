/*
 * Fills a promotion screen with one randomly chosen game from the shared MoreGameData singleton
 * and lets the player open its store link or close the screen. Start wires both buttons and waits
 * until the singleton reports the current game's images loaded. It then asks the singleton to pick
 * a game, waits again, and copies the resulting data into the texts, images and star fill. Without
 * the singleton the screen keeps its prefab contents.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Belderix
{
    public class MoreGames_Loading : MonoBehaviour
    {
        [System.Serializable]
        public class Data
        {
            public string account, title, downnloadLink;
            public Sprite icon, splash;
            public float rateValue = 1f;
        }

        private Data myData;

        [SerializeField]
        private Text account, title;
        [SerializeField]
        private Image icon, splash,stars;
        [SerializeField]
        private Button download,ExitButton;

        IEnumerator Start()
        {
            Debug.Log("Start More Games");
            // RemoveAllListeners clears only listeners added from script, so handlers set in the
            // Inspector stay attached alongside the new one.
            download.onClick.RemoveAllListeners();
            download.onClick.AddListener(() =>
            {
                OnDownloadButtonClick();
            });

            if (ExitButton != null)
            {
                ExitButton.onClick.AddListener(() =>
                {
                    OnExitButton();
                    
                });

            }
            if (MoreGameData.Instance)
            {
                yield return new WaitUntil(() => MoreGameData.Instance.IsReady);
                MoreGameData.Instance.SetGameIndex();

                // SetGameIndex may choose a game whose images have not loaded yet, so the wait is
                // repeated.
                yield return new WaitUntil(() => MoreGameData.Instance.IsReady);
                myData = MoreGameData.Instance.LoadingData;
                account.text = myData.account;
                title.text = myData.title;
                icon.overrideSprite = myData.icon;
                splash.overrideSprite = myData.splash;
                // rateValue is a 0..1 fraction derived by MoreGameData, so a rating of 4.5 gives
                // 0.9 and fills nine tenths of the star image.
                stars.fillAmount = myData.rateValue;
            }
            yield return null;
        }
       
        public void OnDownloadButtonClick()
        {
            // myData stays null when the singleton is missing or Start has not reached the copy
            // step, and a fixed fallback address opens instead.
            Application.OpenURL(myData != null ? myData.downnloadLink : "http://games.example/more");
        }

        void OnExitButton()
        {
            // Destroys the whole screen object, not just the button.
            Destroy(gameObject);
        }
    }
}
