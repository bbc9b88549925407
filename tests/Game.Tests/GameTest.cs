using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Every test starts on an empty scene with empty PlayerPrefs, as a fresh install of the game.
    /// </summary>
    public abstract class GameTest
    {
        protected GameTest()
        {
            Host.Reset();
            Generic.isCreated = false;
        }
    }
}
