/*
 * Downloads an XML feed of promoted games and serves it to the menu and loading screens. Start
 * parses the feed into parallel arrays indexed by entry order, then ProcessGames starts one icon
 * download and one screenshot download per entry, which finish in any order. Readers poll IsReady,
 * which checks only the entry at gameIndex. SetGameIndex picks that entry at random, and
 * LoadingData packages it. The remaining methods place full-screen and banner promotion prefabs on
 * a canvas taken from AdsManager.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;
using System;

public class MoreGameData : MonoBehaviour
{

    //more Games xml URL
    private string StoreLinklocal;
    public string URL;
    public string[] GameIcon;
    public string[] GameScreenshot;
    public string[] PlayStoreLink;
    public string[] GameName;
    public string[] RattingNum;

    public GameObject FullScreenAd;
    public GameObject BannerAds;
    public GameObject mainMenuAd;

    string[] GameScreenshotSelected;
    string[] PlayStoreLinkSelected;

    private Texture2D[] MoreGameImages;
    private Button[] MoreGamesPanel;
    public GameObject CanvasObject;

    private XmlDocument xmlDocLocal;
    private XmlNodeList Game;

   
    private Button[] MoreGamesPanel2;
   
    public Texture2D[] Icons;
    public Texture2D[] ScreenShots_Saved;

    string AccountTitle;
    /// <summary>
    /// Set by the first instance to wake. The loading and main menu screens reach the feed through
    /// it.
    /// </summary>
    public static MoreGameData Instance;

    public int ElementLength;
    private bool isLoaded;
    /// <summary>
    /// Write position for the parsing loop. It starts at 0, and Start runs once per instance, so
    /// entries land at 0..Count-1.
    /// </summary>
    int count;
    /// <summary>
    /// Entry chosen for the loading screen, read by IsReady and LoadingData. It stays 0 until
    /// SetGameIndex runs.
    /// </summary>
    int gameIndex;
    int gameRandomCount;
    private void Awake()
    {
        // Later instances leave Instance unchanged and are not kept across scene loads.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    // Use this for initializatxion
    IEnumerator Start()
    {
        WWW www = new WWW(URL);
        yield return www;
        Debug.Log(www.text);
        xmlDocLocal = new XmlDocument();
        // With no resolver, external entities and DTDs referenced by the feed are not fetched.
        xmlDocLocal.XmlResolver = null;
        xmlDocLocal.LoadXml(www.text);
        Game = xmlDocLocal.SelectNodes("MoreGames/Android/Game");
        // If the AccountName node or any per-game child node below is missing, SelectSingleNode
        // returns null and reading InnerText throws, which ends this coroutine before any
        // downloads start.
        AccountTitle = xmlDocLocal.SelectSingleNode("MoreGames/Android/AccountName").InnerText;
        // Every per-game array gets the same length, so one index addresses one feed entry across
        // all of them.
        GameIcon = new string[Game.Count];
        GameScreenshot = new string[Game.Count];
        PlayStoreLink = new string[Game.Count];
        RattingNum = new string[Game.Count];
        GameName = new string[Game.Count];
        MoreGameImages = new Texture2D[Game.Count];
        ElementLength = Game.Count;
        Icons = new Texture2D[Game.Count];
        ScreenShots_Saved = new Texture2D[Game.Count];


        foreach (XmlNode node in Game)
        {
            Debug.Log("Count = " + count);
            GameScreenshot[count] = node.SelectSingleNode("GameScreenshot").InnerText;
            GameIcon[count] = node.SelectSingleNode("GameIcon").InnerText;
            PlayStoreLink[count] = node.SelectSingleNode("PlayStoreLink").InnerText;
            RattingNum[count] = node.SelectSingleNode("GameRatting").InnerText;
            GameName[count] = node.SelectSingleNode("GameName").InnerText;

            count++;
        }

        GameScreenshotSelected = new string[Game.Count];
        PlayStoreLinkSelected = new string[Game.Count];
        // ProcessGames only starts the downloads; Icons and ScreenShots_Saved stay null per slot
        // until each one completes.
        ProcessGames();
        // This wait only delays the end of the coroutine and gates nothing else.
        yield return new WaitForSeconds(5);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ProcessGames()
    {
        for (int i = 0; i < GameIcon.Length; i++)
        {
            Debug.Log("process games");
            StartCoroutine(GetGameIcons(GameIcon[i], i));
            StartCoroutine(GetGameScreenShot(GameScreenshot[i], i));
        }

    }

    /// <summary>
    /// Downloads the screenshot at GameScreenshotSelected[index] and caches it in MoreGameImages.
    /// When a panel exists at that index, it shows the image on both panel arrays and makes the
    /// first one open PlayStoreLinkSelected[index]. The lambda captures its own copy of index.
    /// </summary>
    IEnumerator GetGamesLinks(int index,int panel)
    {
        string url = GameScreenshotSelected[index];

        Texture2D texture = new Texture2D(1, 1);
        WWW www = new WWW(url);
        yield return www;
        www.LoadImageIntoTexture(texture);
        MoreGameImages[index] = texture;

        if (index < MoreGamesPanel.Length)
        {
            MoreGamesPanel[index].GetComponent<Image>().overrideSprite = Sprite.Create(MoreGameImages[index], new Rect(0, 0, MoreGameImages[index].width, MoreGameImages[index].height), new Vector2(0, 0), 100f);
            MoreGamesPanel2[index].GetComponent<Image>().overrideSprite = Sprite.Create(MoreGameImages[index], new Rect(0, 0, MoreGameImages[index].width, MoreGameImages[index].height), new Vector2(0, 0), 100f);

            MoreGamesPanel[index].onClick.AddListener(() =>
            {
                OpenUrl(PlayStoreLinkSelected[index]);
            });
        }
    }

    IEnumerator GetGameIcons(string URL, int index)
    {
        Texture2D texture = new Texture2D(1, 1);
        WWW www = new WWW(URL);
        yield return www;
        // The 1x1 texture is only a placeholder: loading the image resizes it to the downloaded
        // picture.
        www.LoadImageIntoTexture(texture);
        Icons[index] = texture;
    }
    IEnumerator GetGameScreenShot(string URL, int index)
    {
        Texture2D texture = new Texture2D(1, 1);
        WWW www = new WWW(URL);
        yield return www;
        www.LoadImageIntoTexture(texture);
        ScreenShots_Saved[index] = texture;
    }

    public void SetMoreGamePanel(int index)
    {
        Debug.Log("Index =" + index);
    }

    /// <summary>
    /// Each evaluation of gameMatchLength draws a new random gameIndex. The loop keeps drawing
    /// while the drawn name shares more than 10 same-position characters with the product name, and
    /// gives up after 30 extra draws. The last draw is kept even if it still matched.
    /// </summary>
    public void SetGameIndex()
    {
        gameRandomCount = 0;
        gameIndex = 0;
        while (gameMatchLength > 10 && gameRandomCount < 30)
        {
            gameRandomCount++;
        }
    }

    int gameMatchLength
    {
        get
        {
            // The getter changes state, so every read moves gameIndex.
            gameIndex = UnityEngine.Random.Range(0, ElementLength);
            int matchCount = 0;
            if (GameName[gameIndex] != null)
            {
                char[] productCharArray = Application.productName.ToCharArray();
                char[] gameNameCharArray = GameName[gameIndex].ToCharArray();

                // Only characters at equal positions count. For example, "Car Race" against "Car
                // Rush" matches C, a, r, space and R, giving 5, so that game would be kept.
                for (int i = 0; i < productCharArray.Length; i++)
                {
                    if (i < gameNameCharArray.Length && (gameNameCharArray[i] == productCharArray[i]))
                    {
                        matchCount++;
                    }
                }
            }
            print("math Count :" + matchCount);
            return matchCount;
        }
    }

    public Belderix.MoreGames_Loading.Data LoadingData
    {
        get
        {
            Belderix.MoreGames_Loading.Data data = new Belderix.MoreGames_Loading.Data();
            data.account = AccountTitle;
            data.title = GameName[gameIndex];
            // Both textures at gameIndex must have loaded, which IsReady checks before callers
            // read this.
            data.icon = Sprite.Create(Icons[gameIndex], new Rect(0, 0, Icons[gameIndex].width, Icons[gameIndex].height), new Vector2(0, 0), 100f);
            data.splash = Sprite.Create(ScreenShots_Saved[gameIndex], new Rect(0, 0, ScreenShots_Saved[gameIndex].width, ScreenShots_Saved[gameIndex].height), new Vector2(0, 0), 100f);
            data.downnloadLink = PlayStoreLink[gameIndex];
            // The rating is parsed culture-independently and scaled to a 0..1 fill. For example,
            // "4" gives 4*2/10 = 0.8. Text that is not a number makes float.Parse throw.
            data.rateValue = (float.Parse(RattingNum[gameIndex], System.Globalization.CultureInfo.InvariantCulture)*2) / 10;
            return data;
        }
    }

    public bool IsReady
    {
        get
        {
            // An empty Icons array, before the feed is parsed, gives false; so does an icon or
            // screenshot at gameIndex still loading.
            return Icons.Length > gameIndex && Icons[gameIndex] != null && ScreenShots_Saved[gameIndex] != null ? true : false;
        }
    }

    GameObject FullScreen;
    public void ShowFullScreenMoreGames()
    {
        var canvas = AdsManager.Instance.GetCanvas();
        if (canvas && FullScreen == null)
        {
            // A canvas with a MainMenuController gets the main-menu prefab, and any other canvas
            // gets the general one. Passing false to SetParent keeps the prefab's local layout
            // under the canvas.
            FullScreen = Instantiate(canvas.GetComponent<MainMenuController>() ? mainMenuAd : FullScreenAd);
            FullScreen.transform.SetParent(canvas.transform, false);
            StartCoroutine("ActiveFullScreenMoreGames");
        }
    }

    IEnumerator ActiveFullScreenMoreGames()
    {
        // The prefab's CanvasGroup is made fully opaque only after one second.
        yield return new WaitForSeconds(1);
        FullScreen.GetComponent<CanvasGroup>().alpha = 1;
    }

    GameObject banner;
    public void ShowBannerMoreGames()
    {
        var canvas = AdsManager.Instance.GetCanvas();
        // No banner is added while a full-screen promotion exists. Each call overwrites the banner
        // field, so HideMoreGamesBanner removes only the latest banner.
        if (canvas && FullScreen == null)
        {
            banner = Instantiate(BannerAds);
            banner.transform.SetParent(canvas.transform, false);
        }
    }

    public void HideMoreGamesBanner()
    {
        if (banner != null)
        {
            banner.SetActive(true);
            Destroy(banner);
        }
    }
    public void OpenUrl(string URL)
    {
        // Also used by the panel click listeners set up in GetGamesLinks.
        Application.OpenURL(URL);
    }
}
