using System;
using System.IO;
using Assets.Scripts.Common.Environment;
using GooglePlayGames;
using Play;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// A fresh player for each test: its own data folder, output captured, play's scenes
    /// registered, the network off, and the ad and sign-in stand-ins at their defaults.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly StringWriter Output = new StringWriter();
        protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "runner-test-" + Guid.NewGuid().ToString("N"));

        protected GameTest()
        {
            EngineHost.Output = Output;
            Application.internetReachability = NetworkReachability.NotReachable;
            AdMobController.RewardVideoLoads = true;
            AdMobController.RewardVideoWatchedToEnd = true;
            PlayGamesPlatform.SignInSucceeds = true;
            UnityEngine.Random.Generator = new System.Random(7);
            EngineHost.Reset(DataPath);
            Scenes.RegisterAll();
        }

        /// <summary>Starts the program as play does, at the Start screen.</summary>
        protected void Start(string scene = "Start")
        {
            EngineHost.LoadScene(scene);
            EngineHost.Frame();
        }

        /// <summary>Quits and starts again on the same data folder.</summary>
        protected void Restart(string scene = "Start")
        {
            EngineHost.Reset(DataPath);
            Start(scene);
        }

        protected void Do(params string[] commands)
        {
            foreach (var c in commands) Program.Command(c);
        }

        protected string Screen => Program.Screen();

        public void Dispose()
        {
            EngineHost.Reset(DataPath);
            EngineHost.Output = Console.Out;
            if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
        }
    }
}
