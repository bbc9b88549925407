// The start: does Unity's part for the game. It registers the game's scenes, loads the one named on
// the command line ("MainMenu" by default), runs frames and prints the game's log.
//   dotnet run --project example -- Gameplay          career mission 1
//   dotnet run --project example -- Gameplay battle   the battle-royale lobby
//   dotnet run --project example -- MainMenu play 1   the menu, then a click on mission 1's tile
using System;
using System.Linq;
using Belderix.Enum;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Host.Logged += Console.WriteLine;
            string scene = args.Length > 0 ? args[0] : "MainMenu";
            if (args.Contains("battle")) Scenes.StartType = GameType.BattleRoyal;
            Scenes.Register();
            SceneManager.LoadScene(scene);
            Host.RunSeconds(2f);
            int play = Array.IndexOf(args, "play");
            if (play >= 0)
            {
                string tile = "Mission " + (play + 1 < args.Length ? args[play + 1] : "1");
                Console.WriteLine("-- click " + tile);
                GameObject.Find(tile).GetComponent<Button>().onClick.Invoke();
                Host.RunSeconds(1f);
            }
            for (int i = 0; i < (scene == "Gameplay" ? 5 : 1); i++)
            {
                Host.RunSeconds(4f);
                foreach (var lobby in UnityEngine.Object.FindObjectsOfType<Belderix.SkyDiver.PlayerLobby>())
                {
                    Console.WriteLine("-- lobby countdown " + lobby.Get<Text>("timerText").text);
                }
            }
            Report();
        }

        /// <summary>Prints what the player sees: the mission or mode, the panels and texts on screen.</summary>
        private static void Report()
        {
            Console.WriteLine("-- scene " + Host.ActiveScene + ", " + Host.Exceptions.Count + " exceptions");
            var gc = Belderix.GameController.Instance;
            if (gc) Console.WriteLine("-- " + gc.gameType + ", mission " + gc.missionNo + ", player at " + gc.mainPlayer.transform.position);
            Console.WriteLine("-- panels: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<CanvasRenderer>().Select(c => c.name)));
            foreach (MissionDetail tile in UnityEngine.Object.FindObjectsOfType<MissionDetail>())
            {
                Console.WriteLine("-- " + tile.name + ": " + string.Join(" ", tile.GetComponentsInChildren<Text>().Select(t => t.text)));
            }
        }
    }
}
