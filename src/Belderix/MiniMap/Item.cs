using System;

namespace Belderix.MiniMap
{
    /// <summary>
    /// Kind of a mini-map entry.
    /// </summary>
    public enum ItemType
    {
    }

    /// <summary>
    /// A mini-map entry of GameData, found by its Type.
    /// </summary>
    [Serializable]
    public class Item
    {
        public ItemType Type;
    }
}
