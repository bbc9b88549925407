// Stand-in for the leaderboard service (LeaderBoardManager): keeps the posted scores by leaderboard
// id; showing the leaderboard only logs.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The leaderboard service.
/// </summary>
public class LeaderBoardManager : MonoBehaviour
{
    #region Instance
    private static LeaderBoardManager _instance;

    /// <summary>
    /// The service in the scene; when there is none, one is created and kept across scenes.
    /// </summary>
    public static LeaderBoardManager Instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType<LeaderBoardManager>();
            }
            if (!_instance)
            {
                _instance = new GameObject("LeaderBoardManager").AddComponent<LeaderBoardManager>();
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }
    #endregion

    /// <summary>
    /// The scores posted to each leaderboard, in the order they were posted.
    /// </summary>
    public Dictionary<string, List<int>> postedScores = new Dictionary<string, List<int>>();

    public void PostScore(int score, string leaderboardId)
    {
        if (!postedScores.ContainsKey(leaderboardId))
        {
            postedScores[leaderboardId] = new List<int>();
        }
        postedScores[leaderboardId].Add(score);
        Debug.Log("Leaderboard " + leaderboardId + ": posted " + score);
    }

    public void ShowLeaderboardUI()
    {
        Debug.Log("Leaderboard: shown");
    }
}
