/*
 * Builds a rotating display of promoted games from the MoreGameData singleton. Start waits for the
 * singleton, then creates one hidden tile per game whose icon has downloaded, in feed order. It
 * then starts ShowItem, which shows a randomly chosen tile, slides it in, waits swipeTime seconds
 * and starts itself again. currentGame is shared: Create leaves it on the last built tile, and
 * ShowItem uses it to hide whichever tile was shown before.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Belderix
{
    public class MoreGames_MainMenu : MonoBehaviour
    {
        [System.Serializable]
        public class Data
        {
            public string name;
            public Sprite sprite;
            public string path;
        }

        [SpaceAttribute]
        [HeaderAttribute("---UI---")]
        [SerializeField]
        private MoreGamesList itemPrefab;
        [SerializeField]
        private CanvasRenderer itemsParent;
        [HeaderAttribute("---Game List---")]
        [Space]
        [Space(2f)]
        public List<MoreGamesList> gamesList;
        private MoreGamesList currentGame;
        /// <summary>
        /// Seconds each tile stays shown before ShowItem picks the next one. The Inspector limits
        /// it to 1 to 20.
        /// </summary>
        [SerializeField]
        [Range(1f, 20f)]
        private float swipeTime = 10f;
        IEnumerator Start()
        {
            if (MoreGameData.Instance)
            {
                // This waits only for the current gameIndex images. Icons that arrive later fail the
                // null check below, and those games get no tile.
                yield return new WaitUntil(() => MoreGameData.Instance.IsReady);
                gamesList = new List<MoreGamesList>();
                // Index i lines up GameName, Icons and PlayStoreLink, because MoreGameData fills
                // all three from the same feed entry.
                for (int i = 0; i < MoreGameData.Instance.ElementLength; i++)
                {
                    if (MoreGameData.Instance.Icons[i] != null)
                    {
                        Create(MoreGameData.Instance.GameName[i], MoreGameData.Instance.Icons[i], MoreGameData.Instance.PlayStoreLink[i]);
                    }
                }
                ShowItems();
            }
            yield return null;
        }
        void Create(string Name, Texture2D Icon, string Link)
        {
            currentGame = Instantiate(itemPrefab, itemsParent.transform);
            currentGame.transform.localScale = Vector3.one;
            currentGame.myData.name = Name;
            Debug.Log(Icon);
            // Icon is non-null here because Start skips empty slots. The sprite spans the whole
            // texture, with its pivot at the bottom-left corner and 100 pixels per unit.
            currentGame.myData.sprite = Sprite.Create(Icon, new Rect(0, 0, Icon.width, Icon.height), new Vector2(0, 0), 100f);
            currentGame.myData.path = Link;
            currentGame.SetDetail();
            currentGame.name = Name;
            // Tiles start hidden, and ShowItem activates only one of them at a time.
            currentGame.gameObject.SetActive(false);
            gamesList.Add(currentGame);
        }
        void ShowItems()
        {
            // With no downloaded icons the list is empty, and no rotation starts, since a random
            // index would have no element to pick.
            if (gamesList.Count > 0)
            {
                StopCoroutine("ShowItem");
                StartCoroutine(ShowItem());
            }
            else
            {
                print("Games Not Available");
            }
        }

        IEnumerator ShowItem()
        {
            if (currentGame)
            {
                currentGame.gameObject.SetActive(false);
            }
            // With int arguments, Random.Range excludes the upper bound, so indices 0 to Count-1
            // can come up. That includes the tile just hidden, which then simply reappears.
            currentGame = gamesList[Random.Range(0, gamesList.Count)];
            if (currentGame)
            {
                currentGame.gameObject.SetActive(true);
                // The tile is placed 500 units left of its slot and tweened back to zero over half
                // a second. The ease overshoots slightly before settling.
                currentGame.transform.localPosition = new Vector3(-500, 0, 0);
                LeanTween.move(currentGame.gameObject.GetComponent<RectTransform>(), Vector3.zero, 0.5f).setEase(LeanTweenType.easeOutBack);
            }
            yield return new WaitForSeconds(swipeTime);
            // Each run ends by starting a fresh ShowItem, so the rotation goes on for as long as
            // the component runs.
            StopCoroutine("ShowItem");
            StartCoroutine(ShowItem());
        }
    }
}
