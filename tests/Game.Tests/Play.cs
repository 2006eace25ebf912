using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Each test plays in a fresh data folder on a scene built by GameStart, through the console player.</summary>
    public abstract class Play : IDisposable
    {
        protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

        protected Play()
        {
            Directory.CreateDirectory(dataDir);
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
            Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
            UnityEngine.Random.InitState(7);
        }

        protected static void Start() => GameStart.Build();

        protected static string Do(params string[] lines)
        {
            var all = "";
            foreach (var l in lines) all += ConsolePlayer.Do(l);
            return all;
        }

        /// <summary>A saved story at the given level: units 1 and 2, no upgrades, on Easy.</summary>
        protected static WB01.GD.GD_Story Story(int scene) => new WB01.GD.GD_Story { units = new List<int> { 1, 2 }, JobLvUp = new Dictionary<int, int>(), curSceneId = scene, diff = 1 };

        protected string Save => File.ReadAllText(Path.Combine(dataDir, "SaveData.dat"));

        /// <summary>A player coming back to a save set up as given.</summary>
        protected static WB01.GD.GD_Role Player(Action<WB01.GD.GD_Role> setup)
        {
            ToMenu();
            setup(MainData.role);
            MainData.SaveGame();
            ToMenu();
            return MainData.role;
        }

        /// <summary>Start screen, then the main menu.</summary>
        protected static string ToMenu()
        {
            Start();
            return Do("call UIStart.StartGame", "wait 3");
        }

        public void Dispose()
        {
            try { Directory.Delete(dataDir, true); } catch (IOException) { }
        }
    }
}
