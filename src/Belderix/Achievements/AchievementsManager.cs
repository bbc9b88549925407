using UnityEngine;

namespace Belderix.Achievements
{
    /// <summary>
    /// Keeps the achievement counters. Each Type has its own count, saved in PlayerPrefs under
    /// "Achievement_" + the type's name.
    /// </summary>
    public class AchievementsManager : MonoBehaviour
    {
        private static AchievementsManager _instance;

        public static AchievementsManager Instance
        {
            get
            {
                if (!_instance)
                {
                    _instance = FindObjectOfType<AchievementsManager>();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Adds value to the count of this achievement and saves it.
        /// </summary>
        public void UpdateAchievements(Type type, int value)
        {
            string key = "Achievement_" + type.ToString();
            PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key, 0) + value);
        }
    }
}
