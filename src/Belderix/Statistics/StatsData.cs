using System;

namespace Belderix.Statistics
{
    /// <summary>
    /// One statistic counter of GameData; UpdateStatistics adds to the entry of the same type.
    /// </summary>
    [Serializable]
    public class StatsData
    {
        public Type type;
        public int value;

        public void AddValue(int addValue)
        {
            value += addValue;
        }
    }
}
