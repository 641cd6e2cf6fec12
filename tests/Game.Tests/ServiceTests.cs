/*
 * Tests the GameOver and end screens, the promo apps they show and the analytics log, either by
 * seeding the app data folder or by serving promo files over HTTP. SavePromo copies the stub promo
 * folder into DataPath as if it had been downloaded, editing or deleting settings.xml on the way.
 * PromoServer runs a Python static file server on a free loopback port and rewrites settings.xml
 * to name that port. WaitUntil polls a condition for up to ten seconds, and Landed treats a file
 * as downloaded only once its size matches the stub copy. Random.Generator is seeded where an app
 * is drawn at random, so the app chosen is fixed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using Assets.Scripts;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ServiceTests : GameTest
    {
        /// <summary>
        /// Resolved once, by walking up from the test binary folder until a folder holding stubs
        /// appears.
        /// </summary>
        private static readonly string PromoFolder = FindPromoFolder();

        private static string FindPromoFolder()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "stubs"))) dir = dir.Parent;
            return Path.Combine(dir.FullName, "stubs", "promo");
        }

        private string SettingsFile => Path.Combine(DataPath, "settings.xml");

        /// <summary>Puts the promo server's files into the data folder, as a saved download, the
        /// settings file edited or, for null, left out.</summary>
        private void SavePromo(Func<string, string> edit)
        {
            // The folder is created first in case it does not exist yet, and the copies overwrite
            // files left by an earlier case.
            Directory.CreateDirectory(DataPath);
            foreach (var file in Directory.GetFiles(PromoFolder))
                File.Copy(file, Path.Combine(DataPath, Path.GetFileName(file)), true);
            // A null edit deletes settings.xml, so the screens find no promo settings at all.
            if (edit == null) File.Delete(SettingsFile);
            else File.WriteAllText(SettingsFile, edit(File.ReadAllText(SettingsFile)));
        }

        /// <summary>
        /// The last non-empty output line, used to check what the most recent action logged.
        /// </summary>
        private string LastLine => Output.ToString().TrimEnd().Split('\n').Last();

        /// <summary>A script that fails when it starts.</summary>
        private class Faulty : MonoBehaviour
        {
            /// <summary>
            /// Throwing from Start gives an exception raised by a running script for the analytics
            /// test.
            /// </summary>
            private void Start() => throw new InvalidOperationException("broken script");
        }

        /// <summary>stubs/promo served on a free port of 127.0.0.1, its settings naming that port.</summary>
        private sealed class PromoServer : IDisposable
        {
            /// <summary>
            /// Each server gets a new GUID-named temp folder, which Dispose deletes.
            /// </summary>
            private readonly string _folder = Path.Combine(Path.GetTempPath(), "promo-" + Guid.NewGuid().ToString("N"));
            private readonly Process _process;
            public readonly int Port;

            public PromoServer()
            {
                // Binding to port 0 lets the system pick a free port. The listener is stopped at
                // once so the Python server can bind to that port.
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                Port = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                Directory.CreateDirectory(_folder);
                foreach (var file in Directory.GetFiles(PromoFolder))
                    File.Copy(file, Path.Combine(_folder, Path.GetFileName(file)));
                // The copied settings file is overwritten with the port-adjusted Settings text.
                File.WriteAllText(Path.Combine(_folder, "settings.xml"), Settings);
                _process = Process.Start(new ProcessStartInfo("python3", $"-m http.server {Port} --bind 127.0.0.1 --directory {_folder}")
                    { RedirectStandardOutput = true, RedirectStandardError = true });
                using var http = new HttpClient();
                try
                {
                    // The constructor returns only once settings.xml is served. Connection errors
                    // surface from Result as AggregateException and count as not ready yet.
                    WaitUntil(() =>
                    {
                        try { return http.GetAsync(Url("settings.xml")).Result.IsSuccessStatusCode; }
                        catch (AggregateException) { return false; }
                    });
                }
                catch
                {
                    // If the server never answers, the process and folder are cleaned up before
                    // the timeout is rethrown, because the caller's using never receives an object
                    // to dispose.
                    Dispose();
                    throw;
                }
            }

            /// <summary>
            /// Read from the stub file on each access, with every 8765 replaced by the chosen port.
            /// The online test compares the downloaded file with this text.
            /// </summary>
            public string Settings => File.ReadAllText(Path.Combine(PromoFolder, "settings.xml")).Replace("8765", Port.ToString());

            public string Url(string file) => $"http://127.0.0.1:{Port}/{file}";

            public void Dispose()
            {
                // The process is waited for after Kill, so the folder it serves can then be
                // deleted.
                _process.Kill();
                _process.WaitForExit();
                Directory.Delete(_folder, true);
            }
        }

        private static void WaitUntil(Func<bool> condition)
        {
            var clock = Stopwatch.StartNew();
            while (!condition())
            {
                // Fails the test after ten seconds, checking every 50 milliseconds.
                Assert.True(clock.Elapsed < TimeSpan.FromSeconds(10), "timed out");
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Comparing the length with the stub copy keeps a file that is still being written from
        /// counting as landed.
        /// </summary>
        private bool Landed(string file) =>
            File.Exists(Path.Combine(DataPath, file))
            && new FileInfo(Path.Combine(DataPath, file)).Length == new FileInfo(Path.Combine(PromoFolder, file)).Length;

        [Fact]
        public void GameOverSoundsAndItsButtonsWakeAfterHalfASecondToRestartTheLastLevel()
        {
            Start();
            // LastLevel is set on the running game's settings before the restart into GameOver,
            // and the woken Restart button then starts level 3.
            GameManager.instance.Settings.LastLevel = 3;
            Restart("GameOver");
            Assert.Equal("sound: GameOver", LastLine);

            // These clicks come before the half-second delay, so the screen stays and the last
            // line is still the GameOver sound.
            Do("click Restart", "click Menu", "click Exit");
            Assert.StartsWith("== GameOver ==", Screen);
            Assert.Equal("sound: GameOver", LastLine);

            Do("wait 0.5", "click Restart");
            Assert.StartsWith("== Game ==\nlevel 3, state NotStart, points 0", Screen);
        }

        [Fact]
        public void GameOverMenuAndExitWaitButEscapeAndTheMenuKeyActAtOnce()
        {
            Start("GameOver");
            // Menu and Exit need the half-second wait, while Escape goes to Settings and the Menu
            // key quits with no wait.
            Do("wait 0.5", "click Menu");
            Assert.StartsWith("== Settings ==", Screen);
            Restart("GameOver");
            Do("wait 0.5", "click Exit");
            Assert.StartsWith("== EndGame ==", Screen);
            Restart("GameOver");
            Do("key Escape");
            Assert.StartsWith("== Settings ==", Screen);
            Restart("GameOver");
            Do("key Menu");
            Assert.Equal("quit", LastLine);
        }

        [Fact]
        public void GameOverPromotesAnAppPickedAtRandomFromTheSavedSettings()
        {
            SavePromo(xml => xml);
            // The first draw of seed 0 picks the first item, that of seed 14 the second.
            foreach (var (seed, name, image, package) in new[] { (0, "Runner Deluxe", "64x64", "runnerdeluxe"), (14, "Tile Puzzle", "128x64", "tilepuzzle") })
            {
                // Replacing the generator makes the random pick depend only on the seed.
                UnityEngine.Random.Generator = new System.Random(seed);
                Restart("GameOver");
                Assert.Contains($"button AppButton \"Open\" image {image}", Screen);
                Assert.Contains($"text AppText: \"{name}\"", Screen);
                Assert.Contains("text TryText: \"Try our other game\"", Screen);
                Do("click AppButton");
                Assert.Equal($"url: market://details?id=com.example.{package}", LastLine);
            }
        }

        [Fact]
        public void EndScreenShowsUpToThreeEnabledPromoAppsOpensTheirPagesAndCloseQuits()
        {
            SavePromo(xml => xml);
            Start();
            Do("click Exit");
            var screen = Screen;
            // In the stub settings the third app is disabled, so only two slots show.
            Assert.Contains("button AppButton1 \"Open\" image 64x64", screen);
            Assert.Contains("text AppText1: \"Runner Deluxe\"", screen);
            Assert.Contains("button AppButton2 \"Open\" image 128x64", screen);
            Assert.Contains("text AppText2: \"Tile Puzzle\"", screen);
            Assert.DoesNotContain("AppButton3", screen);
            // The modal panel offers the first app.
            Assert.Contains("button AppButton \"Open\" image 64x64", screen);
            Assert.Contains("text AppText: \"Runner Deluxe\"", screen);

            // Each app click opens its store page. CloseButton only closes the modal panel, and
            // the Close button clicked afterwards quits.
            Do("click AppButton1", "click AppButton2", "click AppButton", "click CloseButton");
            Assert.Equal(new[] { "runnerdeluxe", "tilepuzzle", "runnerdeluxe" },
                Output.ToString().Split('\n').Where(l => l.StartsWith("url: ")).Select(l => l.Substring("url: market://details?id=com.example.".Length)));
            Assert.DoesNotContain("CloseButton", Screen);
            Do("click Close");
            Assert.Equal("quit", LastLine);

            // Enabling every item fills the third slot.
            SavePromo(xml => xml.Replace("enabled=\"false\"", "enabled=\"true\""));
            Restart("EndGame");
            Assert.Contains("button AppButton3 \"Open\" image 32x32", Screen);
            Assert.Contains("text AppText3: \"Sky Jumper\"", Screen);
            Do("click AppButton3");
            Assert.Equal("url: market://details?id=com.example.skyjumper", LastLine);

            // A disabled first app leaves the modal panel, which offers it, hidden.
            SavePromo(xml => xml.Replace("\"Runner Deluxe\" enabled=\"true\"", "\"Runner Deluxe\" enabled=\"false\""));
            Restart("EndGame");
            Assert.DoesNotContain("CloseButton", Screen);
            Assert.Contains("text AppText2: \"Tile Puzzle\"", Screen);
        }

        [Fact]
        public void WithoutUsablePromoSettingsTheScreensHideTheirAppSlots()
        {
            // The cases are no settings file, a file cut in half, a different package name for
            // this game and an unknown ad network. Each must leave both screens with no app slot
            // and no TryText.
            var cases = new Func<string, string>[]
            {
                null,
                xml => xml.Substring(0, xml.Length / 2),
                xml => xml.Replace("com.example.princesstemplerun", "com.example.another"),
                xml => xml.Replace("GoogleAdMob", "UnknownNetwork"),
            };
            foreach (var edit in cases)
            {
                SavePromo(edit);
                Restart("EndGame");
                Assert.DoesNotContain("App", Screen);
                Restart("GameOver");
                Assert.DoesNotContain("App", Screen);
                Assert.DoesNotContain("TryText", Screen);
            }
        }

        [Fact]
        public void OnlineThePromoSettingsAndImagesComeFromThePromoServer()
        {
            using var server = new PromoServer();
            // The game reads the settings URL from this variable, and the finally block clears it
            // so later tests do not fetch.
            Environment.SetEnvironmentVariable("PROMO_SETTINGS_URL", server.Url("settings.xml"));
            try
            {
                // The network is marked reachable so the download runs when the game starts.
                Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
                Start();
                // Both enabled images must arrive in full before the saved settings are compared
                // with the server's text.
                WaitUntil(() => Landed("runner-deluxe.png") && Landed("tile-puzzle.png"));
                Assert.Equal(server.Settings, File.ReadAllText(SettingsFile));
                Assert.False(File.Exists(Path.Combine(DataPath, "sky-jumper.png")), "a disabled item's image is not fetched");

                Do("click Exit");
                Assert.Contains("button AppButton1 \"Open\" image 64x64", Screen);
                Assert.Contains("text AppText2: \"Tile Puzzle\"", Screen);
                Do("click AppButton2");
                Assert.Equal("url: market://details?id=com.example.tilepuzzle", LastLine);
                // Seed 0 draws the first app, as in the saved-settings test.
                UnityEngine.Random.Generator = new System.Random(0);
                Start("GameOver");
                Assert.Contains("button AppButton \"Open\" image 64x64", Screen);
                Assert.Contains("text AppText: \"Runner Deluxe\"", Screen);
                Do("click AppButton");
                Assert.Equal("url: market://details?id=com.example.runnerdeluxe", LastLine);

                // A settings file the server lacks gives the defaults.
                Environment.SetEnvironmentVariable("PROMO_SETTINGS_URL", server.Url("missing.xml"));
                Restart();
                // Waiting until ApplicationSettings is set makes the check run only after the
                // fetch of the missing file has been dealt with.
                WaitUntil(() => GameManager.instance.ApplicationSettings != null);
                Do("click Exit");
                Assert.DoesNotContain("App", Screen);
            }
            finally
            {
                Environment.SetEnvironmentVariable("PROMO_SETTINGS_URL", null);
            }
        }

        [Fact]
        public void AnalyticsGetsEventsScreenViewsAndScriptExceptions()
        {
            Start();
            Do("click Settings", "click Play");
            // The faulty script is created in the Game scene, and the half-second wait lets its
            // Start run and throw.
            new GameObject("Faulty", typeof(Faulty));
            Do("wait 0.5", "key Escape", "click Exit");

            var output = Output.ToString();
            Assert.Contains("analytics: screen com.example.princesstemplerun Menu", output);
            Assert.Contains("analytics: event Level 1 / com.example.princesstemplerun Level 1", output);
            Assert.Contains("analytics: screen com.example.princesstemplerun EndGame", output);
            Assert.Contains("exception: InvalidOperationException: broken script (in Faulty)", output);
            // The exception must reach analytics exactly once, with its type and message.
            var sent = Assert.Single(output.Split('\n'), l => l.StartsWith("analytics: exception"));
            Assert.Contains("InvalidOperationException: broken script", sent);
        }
    }
}
