using UnityEngine;

namespace Belderix.Enum
{
    public class GameVariable : MonoBehaviour
    {


    }

    /// <summary>
    /// Every inventory item, catalogue key of InventoryDetail. The names are a save format:
    /// ToString() builds the PlayerPrefs keys of amounts and upgrades.
    /// </summary>
    public enum InventoryType
    {
        None,
        AR,
        AWP,
        Pistol,
        Knife,
        Grenade,
        Bomb,
        DefuseKit,
        Health,
        Drinks,
        LockKey
    }

    /// <summary>
    /// Store and inventory group of an item, shown by its name.
    /// </summary>
    public enum InventoryGroup
    {
        Weapon,
        Gift
    }

    /// <summary>
    /// Store tab filter of weapons.
    /// </summary>
    public enum WeaponGroup
    {
        None
    }

    /// <summary>
    /// What an upgrade raises; its name is part of the upgrade's PlayerPrefs key.
    /// </summary>
    public enum InventoryUpgradeType
    {
        Time,
        ClipSize,
        FireRate,
        Damage,
        Range
    }

    /// <summary>
    /// Game mode. The career mode goes by two names, Mission and SinglePlayer, with one value.
    /// </summary>
    public enum GameType
    {
        SinglePlayer,
        Mission = SinglePlayer,
        BattleRoyal
    }

    /// <summary>
    /// Kind of player kept in GameData.
    /// </summary>
    public enum PlayerType
    {
    }

    /// <summary>
    /// Graphics level of the settings menu.
    /// </summary>
    public enum GraphicsSettings
    {
        Medium
    }
}
