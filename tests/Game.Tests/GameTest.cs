using System;
using System.IO;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Common;
using Assets.Scripts.Common.Environment;
using Assets.Scripts.Player;
using Assets.Scripts.World;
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

        protected static PlayerController Runner =>
            GameObject.FindGameObjectWithTag(ItemTags.Player).GetComponent<PlayerController>();

        /// <summary>Runs frames, swiping at each corner the way the road bends, until the level ends
        /// or the runner dies.</summary>
        protected void RunToTheEnd(float seconds = 120)
        {
            for (var t = 0f; t < seconds && GameManager.instance.State == GameState.Running; t += 0.05f)
            {
                Do("wait 0.05");
                var runner = Runner;
                var corner = runner._line?.transform.parent.parent.GetComponent<BlockController>().Direction;
                if (corner == Direction.ForwardToLeft || corner == Direction.ForwardToRight)
                {
                    if (runner.CurrentDirection == Direction.Forward) Do(corner == Direction.ForwardToLeft ? "swipe left" : "swipe right");
                    continue;
                }
                if (corner == Direction.LeftToForward || corner == Direction.RightToForward)
                {
                    if (runner.CurrentDirection != Direction.Forward) Do(corner == Direction.RightToForward ? "swipe left" : "swipe right");
                    continue;
                }
                // Keeps to the tile ahead when the road shifts sideways by a lane.
                var p = runner.transform.position;
                var ahead = p + runner.transform.forward * 6;
                var tile = GameObject.FindGameObjectsWithTag(ItemTags.Road)
                    .OrderBy(g => new Vector3(g.transform.position.x - ahead.x, 0, g.transform.position.z - ahead.z).magnitude).First();
                if (tile.GetComponentsInChildren<BoxCollider>().Any(c => c.tag == ItemTags.RotateBlock)) continue;
                var offset = Vector3.Dot(tile.transform.position - p, runner.transform.right);
                if (!runner.moveLeftRight && System.Math.Abs(offset) > 1.5f) Do(offset > 0 ? "swipe right" : "swipe left");
            }
        }

        public void Dispose()
        {
            EngineHost.Reset(DataPath);
            EngineHost.Output = Console.Out;
            if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
        }
    }
}
