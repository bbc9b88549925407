using System;

namespace Belderix.Inventory.Vehicle
{
    /// <summary>
    /// A vehicle entry of GameData.vehicleList.
    /// </summary>
    [Serializable]
    public class Detail
    {
    }
}
