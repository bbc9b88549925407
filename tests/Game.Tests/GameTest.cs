using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Every test starts on an empty scene with empty PlayerPrefs, as a fresh install of the game,
    /// and the same random numbers, so a bot's spray lands alike on every run.
    /// </summary>
    public abstract class GameTest
    {
        protected GameTest()
        {
            Host.Reset();
            Random.InitState(0);
            Generic.isCreated = false;
        }
    }
}
