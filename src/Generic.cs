/*
 * Keeps game-wide data alive across scenes. Awake keeps the first instance and destroys later
 * copies, and Instance finds it on first use. Cash, Xp and RevivePack are totals stored in
 * PlayerPrefs whose setters add the given value. The mission properties read from gameData.
 */
using System;
using Belderix;
using Belderix.Inventory;
using UnityEngine;

public class Generic : MonoBehaviour
{
    private static Generic _Instance = null;

    public static Generic Instance
    {
        get
        {
            // FindObjectOfType returns null when no instance exists, so the search repeats on each
            // call until one is found.
            if (_Instance == null)
            {
                _Instance = FindObjectOfType<Generic>();
            }

            return _Instance;
        }
    }

    private int tempCash;

    public int Cash
    {
        set
        {
            // Assignment adds: Cash = 50 with 100 stored saves 150. A total of 0 counts as not
            // loaded and is read from PlayerPrefs again, defaulting to 100.
            tempCash = Cash + value;
            PlayerPrefs.SetInt("GameCash", tempCash);
        }

        get
        {
            if ((tempCash) == 0)
            {
                tempCash = PlayerPrefs.GetInt("GameCash", 100);
            }

            return tempCash;
        }
    }

    private int tempXp;

    public int Xp
    {
        set
        {
            // Assigning adds to the total, as Cash does. The key "GameXP" is shared with
            // XPs.Amount, so the saved total is read afresh.
            tempXp = PlayerPrefs.GetInt("GameXP", 5) + value;
            PlayerPrefs.SetInt("GameXP", tempXp);
        }

        get
        {
            if (tempXp.Equals(0))
            {
                tempXp = PlayerPrefs.GetInt("GameXP", 5);
            }

            return tempXp;
        }
    }

    public GameData gameData;

    public InventoryDetail ivDetail;

    public static bool isCreated;
    void Awake()
    {
        // isCreated is static, so it survives scene loads. A copy in a later scene finds it set
        // and destroys its own GameObject.
        if (!isCreated)
        {
            isCreated = true;
            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(this.gameObject);
        }

    }
    public void AddSKU(string sku)
    {
        // Null or empty SKUs are ignored.
        if (!string.IsNullOrEmpty(sku))
        {
            gameData.AddSKU(sku);
        }
    }
    public int skuLength
    {
        get { return gameData.gameSKU.Count; }
    }


    public int GetUnlockMission
    {
        get
        {
            // Single player returns the unlocked mission; any other game type returns
            // gameData.BattleMission.
            if (gameData.gameType == Belderix.Enum.GameType.SinglePlayer)
                return gameData.UnlockedMission;
            else
                return gameData.BattleMission;
        }

    }


    [SerializeField]
    private bool DeletePref;

    [SerializeField]
    private bool test;


    // Use this for initialization
    void Start()
    {
        if (AdsManager.Instance.TestMode)
        {
            // Test mode unlocks every mission. It also adds 90000 to cash each time Start runs,
            // because the Cash setter adds.
            PlayerPrefs.SetInt("UnlockedMission", gameData.TotalMissions);
            Cash = 90000;
        }

        gameData.SetUnlockedMission();
    }

    public int RevivePack
    {
        get { return PlayerPrefs.GetInt("RevivePack", 0); }
        // Nothing is cached: each read goes to PlayerPrefs, and assignment adds to the saved
        // count.
        set { PlayerPrefs.SetInt("RevivePack", RevivePack + value); }
    }

    [SerializeField]
    private int No = 1;

    public int SelectedLevel
    {
        get
        {
            return gameData.SelectedMission.No;
        }
    }

    public bool IsBattleRoyal
    {
        get
        {
            return gameData.gameType == Belderix.Enum.GameType.BattleRoyal ? true : false;
        }
    }

}
