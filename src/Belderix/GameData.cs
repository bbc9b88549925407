/*
 * Holds game-wide settings and progress as a ScriptableObject asset: menu and audio settings,
 * mission selection and unlock progress, statistics, mini-map item definitions and store SKUs.
 * Most members just read or write fields of the nested MainMenuDetails kept in detail, while
 * unlock progress and the battle mission counter are also stored in PlayerPrefs;
 * SetUnlockedMission loads the stored unlock progress back into detail.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Belderix.Enum;
using Belderix.Inventory.Vehicle;
using Belderix.MiniMap;
using Belderix.Statistics;

namespace Belderix
{
[CreateAssetMenu(menuName = "GameData", fileName = "GameData")]
public class GameData : ScriptableObject
{
    public bool IsHeliMissionCompleted;   
    public bool IsTutorialCompleted;
    public PlayerType playerType;
    
    [Space][Header("---Statistic----")]
    public List<StatsData> gameStats;
    
    [Serializable]
    public class MainMenuDetails
    {
        public Sprite SoundOnIcon, SoundOffIcon;
        public MissionDetail.Mission selectedMission;
        
        [Space(3)][Header("---Menu---")]
        public bool isCollectedStartCash;
        
        [Space(3)][Header("---Settings---")]
        public GraphicsSettings graphicsSettings = GraphicsSettings.Medium;
        [Range(0,1)]
        public float soundsVolume = 1;
        [Range(0,4)]
        public float sensitivityValue = 1;
        [Range(0,1)]
        public float musicVolume = 1;
        public bool isSoundsON = true, isMusicON = true;
        
        
        [Space(3)][Header("---Missions---")]
        public int totalMissions = 1;
        public int unlockedMission = 1;
    }
    public MainMenuDetails detail;


    [Space][Header("........Info .....")]
    public CharacterDB.Info playerInfo;
    public GameType gameType;

    [Space] [Header("......MAP.....")]
    public float minMapHeight;
    [SerializeField] private List<Item> itemsList;

    public List<Detail> vehicleList = new List<Detail>();
    
    
    [Header("........SKUs .....")]
    public List<string> gameSKU = new List<string> { "remove_ads" };
    
    #region Stats Data

    /// <summary>
    /// Adds only to the first stat whose type matches; a type with no entry in gameStats is
    /// silently ignored.
    /// </summary>
    public void UpdateStatistics(Statistics.Type _dataType, int addValue)
    {
        foreach (var stat in gameStats)
        {
            if (stat.type == _dataType)
            {
                stat.AddValue(addValue);
                return;
            }    
        }
    }
    #endregion
    
    
    #region Graphics

    public GraphicsSettings GetGraphicsSettingsLevel()
    {
        return detail.graphicsSettings;
    }
    public void SetGraphicsSettingsLevel(GraphicsSettings _graphicsSettings)
    {
        detail.graphicsSettings = _graphicsSettings;
    }
    #endregion

    #region Missions
    

    public int UnlockedMission => detail.unlockedMission;
    
    /// <summary>
    /// Stored in PlayerPrefs with 1 as default. The setter acts only on the value 1, adding one to
    /// the stored number when the selected mission number is at or past it: stored 2 with mission 3
    /// selected becomes 3, with mission 1 selected it stays 2. Other values are ignored.
    /// </summary>
    public int BattleMission
    {
        get => PlayerPrefs.GetInt("BattleMission", 1);
        set {
            
            if (value == 1 && SelectedMission.No >= BattleMission)
            {
                PlayerPrefs.SetInt("BattleMission", BattleMission + 1);
            }
        }
    }

    /// <summary>
    /// Unlocks the next mission only when the completed one is the highest unlocked and not the
    /// last. Example with 10 missions and 3 unlocked: completing 3 saves 4; completing 2 changes
    /// nothing.
    /// </summary>
    public void MissionCompleted(int no)
    {
        if (no >= UnlockedMission && no < TotalMissions)
        {
            detail.unlockedMission++;
            PlayerPrefs.SetInt("UnlockedMission", detail.unlockedMission);
        }
        
    }

    public void SetUnlockedMission()
    {
        // Missing key falls back to 1, so only the first mission is open.
        detail.unlockedMission = PlayerPrefs.GetInt("UnlockedMission", 1);
    }
    
    public int TotalMissions => detail.totalMissions;
    public MissionDetail.Mission SelectedMission
    {
        get => detail.selectedMission;
        set => detail.selectedMission = value;
    }
    #endregion
    
    #region Settings
    public float SensitivityValue
    {
        get => detail.sensitivityValue;
        set => detail.sensitivityValue = value;
    }
    public bool IsSoundOn
    {
        get => detail.isSoundsON;
        set => detail.isSoundsON = value;
    }
    public bool IsMusicOn
    {
        get => detail.isMusicON;
        set => detail.isMusicON = value;
    }
    public float SoundVolume
    {
        get =>  detail.soundsVolume;
        set => detail.soundsVolume = value;
    }
    public float MusicVolume
    {
        get => detail.musicVolume;
        set => detail.musicVolume = value;
    }

    public Sprite getSoundIcon(bool isOn)
    {
        // Passing true returns the off icon and false the on icon.
        if (isOn) 
            return detail.SoundOffIcon;
        else
            return detail.SoundOnIcon;
    }
    
    #endregion
    #region SKUs

    public void AddSKU(string sku)
    {
        // Keeps the SKU list free of duplicates.
        if(!gameSKU.Contains(sku))
            gameSKU.Add(sku);
    }

    public string[] getGameSKU()
    {
        // Returns a new array, so callers cannot change gameSKU through it.
        string[] sku = new string[gameSKU.Count];
        for (int i = 0; i < gameSKU.Count; i++)
        {
            sku[i] = gameSKU[i];
        }
        return sku;
    }
    
    #endregion


    public Item GetMiniMapItem(ItemType _type)
    {
        // Returns the first item of the given type, or null when none is configured.
        foreach (var item in itemsList)
        {
            if (item.Type == _type)
                return item;
        }

        return null;
    }



}
}
