using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Common;
using Assets.Scripts.World;
using Play;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The level builders, each started by a scene of its own with blank prefabs.</summary>
    public class BuilderTests : GameTest
    {
        /// <summary>Blank prefabs, with the BlockController the path builders read.</summary>
        private static List<GameObject> Blanks(string name, int count) =>
            Enumerable.Range(0, count).Select(i => Scenes.Prefab(Scenes.Obj(name + i, null, typeof(BlockController)))).ToList();

        /// <summary>Clones of the field's prefab, or of its first count prefabs, along z.</summary>
        private static List<GameObject> Clones(string field, int count = 1) =>
            EngineHost.SceneRoots().Where(g => Enumerable.Range(0, count).Any(i => g.name == $"{field}{i}(Clone)"))
                .OrderBy(g => g.transform.position.z).ToList();

        /// <summary>The pieces a path builder names Kind_index, in index order.</summary>
        private static List<GameObject> Pieces() =>
            EngineHost.SceneRoots().Where(g => g.name.Contains('_')).OrderBy(Index).ToList();

        private static int Index(GameObject piece) => int.Parse(piece.name.Split('_')[1]);

        private static string Kind(GameObject piece) => piece.name.Split('_')[0];

        private static void Near(Vector3 expected, Vector3 actual) =>
            Assert.True((expected - actual).magnitude < 1e-3f, $"expected {expected}, was {actual}");

        /// <summary>From the menu at that level, loads the Loader, a Finish marker and the builder
        /// with a blank prefab in each prefab field, named after it (lists of 12, runners tagged).</summary>
        private void Load<T>(int level, Action<T> fill = null, bool finish = true) where T : Component
        {
            Start();
            GameManager.instance.Score.Level = level;
            EngineHost.RegisterScene(typeof(T).Name, () =>
            {
                Scenes.Loader();
                if (finish) Scenes.Obj("Finish").tag = ItemTags.Finish;
                var world = Scenes.Obj("World", null, typeof(T)).GetComponent<T>();
                foreach (var f in typeof(T).GetFields())
                    if (f.FieldType == typeof(GameObject)) f.SetValue(world, Blanks(f.Name, 1)[0]);
                    else if (f.FieldType == typeof(List<GameObject>)) f.SetValue(world, Blanks(f.Name, 12));
                foreach (var runner in (List<GameObject>)typeof(T).GetField("PlayerPrefabs")?.GetValue(world) ?? new List<GameObject>())
                    runner.tag = ItemTags.Player;
                fill?.Invoke(world);
            });
            Start(typeof(T).Name);
            Assert.DoesNotContain("exception", Output.ToString());
        }

        /// <summary>The road every 2 from z 2, the finish 2 past the end, and a coin every 2 from z
        /// 1.5 at height 0.7: 12 gold in the middle, then runs of 11 by turns silver at x -0.7 and
        /// gold at x 0.7.</summary>
        private static void AssertRoadAndCoins(float maxZ, float roadY)
        {
            Near(new Vector3(0, 0, maxZ + 2), GameObject.FindGameObjectWithTag(ItemTags.Finish).transform.position);
            Assert.Equal(Enumerable.Range(1, (int)maxZ / 2 - 1).Select(i => new Vector3(0, roadY, 2 * i)), Clones("RoadPrefab").Select(r => r.transform.position));
            var coins = Clones("GoldCoinPrefab").Concat(Clones("SilverCoinPrefab")).OrderBy(c => c.transform.position.z).ToList();
            Assert.Equal((int)maxZ / 2, coins.Count);
            for (var n = 0; n < coins.Count; n++)
            {
                var silver = n >= 12 && (n - 12) / 11 % 2 == 0;
                Assert.Equal(silver ? "SilverCoinPrefab0(Clone)" : "GoldCoinPrefab0(Clone)", coins[n].name);
                Near(new Vector3(n < 12 ? 0 : silver ? -0.7f : 0.7f, 0.7f, 1.5f + 2 * n), coins[n].transform.position);
            }
        }

        /// <summary>Scenery pairs each spacing from z 2, minX to maxX off the middle, of every land
        /// prefab (the last too), each removed by a RoadBlockController.</summary>
        private static void AssertLand(float maxZ, float spacing, float minX, float maxX, float minScale, float maxScale)
        {
            var land = Clones("LandPrefabs", 12);
            Assert.Equal(12, land.Select(g => g.name).Distinct().Count());
            var rows = (int)Math.Ceiling((maxZ - 2) / spacing);
            Assert.Equal(2 * rows, land.Count);
            Assert.Equal(rows, land.Count(g => g.transform.position.x < 0));
            Assert.All(land, g =>
            {
                Assert.InRange(Math.Abs(g.transform.position.x), minX, maxX);
                Assert.InRange(g.transform.localScale.x, minScale, maxScale);
                Assert.NotNull(g.GetComponent<RoadBlockController>());
            });
        }

        /// <summary>A barrier every 7.5 from z 10; a roll equal to the last is bumped, so no two
        /// neighbours are the same barrier in the same place.</summary>
        private static void AssertBarriers(float maxZ, string field = "BarriersPrefabs")
        {
            var barriers = Clones(field, 12);
            Assert.Equal(Enumerable.Range(0, (int)Math.Ceiling((maxZ - 10) / 7.5f)).Select(k => 10 + 7.5f * k), barriers.Select(b => b.transform.position.z));
            for (var i = 1; i < barriers.Count; i++)
                Assert.False(barriers[i].name == barriers[i - 1].name && barriers[i].transform.position.x == barriers[i - 1].transform.position.x, $"barrier {i}");
        }

        [Fact]
        public void DesertLevelLaysRoadCoinsLivesCactusesAndBarriersUpToTheFinishOfItsLevel()
        {
            Load<DesertLevelCreator>(2, _ => GameManager.instance.Settings.PlayerType = PlayerTypes.Type3);
            const float maxZ = 120; // 100 + 10 a level

            var runner = Assert.Single(GameObject.FindGameObjectsWithTag(ItemTags.Player));
            Assert.Equal("PlayerPrefabs2(Clone)", runner.name);
            Near(new Vector3(0, 0.02f, 0), runner.transform.position);
            AssertRoadAndCoins(maxZ, 0);
            // Gold coins count 2, silver ones 1: 34 gold, 26 silver.
            Assert.Equal(2 * Clones("GoldCoinPrefab").Count + Clones("SilverCoinPrefab").Count, GameManager.instance.Score.CurrentLevelMaxPoint);
            Assert.Equal(94, GameManager.instance.Score.CurrentLevelMaxPoint);
            var lives = Clones("LiveItemPrefab").Select(l => l.transform.position).ToList();
            Assert.Equal(3, lives.Count);
            Assert.All(lives, l => Assert.Equal(0.7f, l.y));
            Assert.InRange(lives[0].z, 10, 40);
            Assert.InRange(lives[1].z, 60, 80);
            Assert.InRange(lives[2].z, 100, 120);
            AssertLand(maxZ, 1.5f, 2, 5, 1, 1);
            AssertBarriers(maxZ);
        }

        [Fact]
        public void ForestLevelPlantsTreesOfEveryLandPrefabAndPlacesItsBarriers()
        {
            Load<ForestLevelCreator>(1);
            AssertLand(110, 2, 2, 4, 0.3f, 0.5f);
            AssertBarriers(110);
        }

        [Fact]
        public void SnowLevelPlantsTreesAndPlacesItsBarriers()
        {
            Load<SnowLevelCreator>(1);
            AssertLand(110, 2, 2, 4, 1, 1);
            AssertBarriers(110);
        }

        [Fact]
        public void WaterLevelHasNoSceneryOnlyItsBarriers()
        {
            Load<WaterLevelCreator>(1);
            Assert.Empty(Clones("LandPrefabs", 12));
            AssertBarriers(110);
        }

        [Fact]
        public void VulcanoLevelScattersStonesAndPlacesItsBarriers()
        {
            Load<VulcanoLevelCreator>(1);
            AssertLand(110, 1.5f, 2, 6, 0.5f, 1);
            AssertBarriers(110);
        }

        [Fact]
        public void WorldCreatorLaysRoadCoinsBarriersAndLivesUpToTheFinish()
        {
            Load<WorldCreator>(3);
            AssertRoadAndCoins(130, 0.02f);
            AssertBarriers(130, "RoadBlockPrefabs");
            var lives = Clones("LiveItemPrefab");
            Assert.Equal(3, lives.Count);
            Assert.All(lives, l => Assert.InRange(l.transform.position.z, 10, 130));
        }

        /// <summary>The way a piece leaves the path going: along z, or sideways after a bend.</summary>
        private static Vector3 Heading(GameObject piece)
        {
            var kind = Kind(piece);
            if (kind.EndsWith("ToForward") || kind.StartsWith("Forward") && !kind.Contains("To")) return Vector3.forward;
            return kind.Contains("Left") ? Vector3.left : Vector3.right;
        }

        private static GameObject Nearest(List<GameObject> pieces, GameObject item) =>
            pieces.OrderBy(p => new Vector2(p.transform.position.x - item.transform.position.x, p.transform.position.z - item.transform.position.z).magnitude).First();

        [Fact]
        public void WayWorldBuildsAStepByStepPathWithItsRunnerFinishAndForwardCoinPoints()
        {
            // A seed whose path bends both ways, climbs and ends on a climb.
            UnityEngine.Random.Generator = new System.Random(8);
            Load<BaseWayWorldCreator>(3, world =>
            {
                Scenes.Obj("RoadQuard", world.ForwardPrefab.transform, typeof(MeshRenderer));
                world.Materials = new List<Material> { new Material("Stone"), new Material("Sand") };
                // One runner and a type out of range: the fallback spawns the first.
                world.PlayerPrefabs.RemoveRange(1, 11);
                GameManager.instance.Settings.PlayerType = PlayerTypes.Type2;
            }, finish: false);

            Assert.Equal("PlayerPrefabs0(Clone)", Assert.Single(GameObject.FindGameObjectsWithTag(ItemTags.Player)).name);
            // 30 pieces and 5 a level, each 2.7 on the way the one before left, 0.914 up after a climb.
            var pieces = Pieces();
            Assert.Equal(Enumerable.Range(0, 45), pieces.Select(Index));
            Assert.Contains(pieces, p => Kind(p).EndsWith("Up"));
            var at = Vector3.zero;
            var heading = Vector3.forward;
            foreach (var piece in pieces)
            {
                at += heading * 2.7f;
                Near(at, piece.transform.position);
                if (Kind(piece).EndsWith("Up")) at.y += 0.914f;
                heading = Heading(piece);
            }
            var end = Assert.Single(EngineHost.SceneRoots(), g => g.name == "Finish");
            Near(at + heading * 7.4f, end.transform.position);
            Near(heading, end.transform.forward);
            // The road material by level is set on the prefab, so on every copy.
            Assert.Equal("Sand", pieces.First(p => Kind(p) == "Forward").transform.FindChild("RoadQuard").GetComponent<Renderer>().sharedMaterial.name);
            // Three coins to a piece; only those on pieces running forward count, gold 2, silver 1.
            var coins = Clones("GoldCoinPrefab").Concat(Clones("SilverCoinPrefab")).ToList();
            Assert.All(coins.GroupBy(c => Nearest(pieces, c)), g => Assert.Equal(3, g.Count()));
            var points = coins.Where(c => Heading(Nearest(pieces, c)) == Vector3.forward).Sum(c => c.name.StartsWith("Gold") ? 2 : 1);
            Assert.True(points > 0);
            Assert.Equal(points, GameManager.instance.Score.CurrentLevelMaxPoint);
            // Boxes only on straight pieces from the eleventh on, and none on Easy.
            var boxes = Clones("BarriersPrefab", 12);
            Assert.NotEmpty(boxes);
            Assert.All(boxes.Select(b => Nearest(pieces, b)), p => Assert.True(Index(p) >= 10 && Kind(p) is "Forward" or "LeftHorizontal" or "RightHorizontal", p.name));
            GameManager.instance.Settings.Difficulty = Difficulties.Easy;
            Start(nameof(BaseWayWorldCreator));
            Assert.NotEmpty(Pieces());
            Assert.Empty(Clones("BarriersPrefab", 12));
            AssertStepBlocks();
            // On Easy, a seed whose 90-piece road climbs past eleven steps, where the summed
            // height falls just short of whole steps.
            GameManager.instance.Score.Level = 12;
            UnityEngine.Random.Generator = new System.Random(7);
            Start(nameof(BaseWayWorldCreator));
            Assert.Contains(Pieces(), p => p.transform.position.y > 11 * 0.914f - 1e-3f);
            AssertStepBlocks();
        }

        /// <summary>Under every piece but a climb, one step block per step of its height, from 0.31
        /// up, 0.914 apart.</summary>
        private static void AssertStepBlocks()
        {
            var blocks = Clones("StepBlockPrefab");
            var pieces = Pieces();
            int Steps(GameObject p) => Kind(p).EndsWith("Up") ? 0 : (int)Math.Round(p.transform.position.y / 0.914f);
            Assert.All(pieces, p => Assert.Equal(
                Enumerable.Range(0, Steps(p)).Select(k => Math.Round(0.31 + 0.914 * k, 2)),
                blocks.Where(b => b.transform.position.x == p.transform.position.x && b.transform.position.z == p.transform.position.z)
                    .Select(b => Math.Round(b.transform.position.y, 2)).OrderBy(y => y)));
            // And none anywhere else.
            Assert.Equal(pieces.Sum(Steps), blocks.Count);
        }

        [Fact]
        public void HexagonWorldCreatesItsRunnerAndAPathWhoseCoinsAndBoxesLeaveTheTilesInPlace()
        {
            // A seed whose path bends right and has boxes.
            UnityEngine.Random.Generator = new System.Random(2);
            Load<HexagonWorldCreator>(1, finish: false);

            Assert.Equal("PlayerPrefabs0(Clone)", Assert.Single(GameObject.FindGameObjectsWithTag(ItemTags.Player)).name);
            // Tiles at height 0: straight ones 3.522 on along z, bends and sideways ones 3.048
            // across (right is +x) and 1.76 along.
            var tiles = Pieces();
            Assert.Equal(Enumerable.Range(0, 30), tiles.Select(Index));
            Assert.Contains(tiles, t => Kind(t) == "ForwardToRight");
            var at = Vector3.zero;
            foreach (var tile in tiles)
            {
                var across = Kind(tile) is "ForwardToLeft" or "LeftHorizontal" ? -1 : Kind(tile) is "ForwardToRight" or "RightHorizontal" ? 1 : 0;
                at += across == 0 ? new Vector3(0, 0, 3.522f) : new Vector3(across * 3.048f, 0, 1.76f);
                Near(at, tile.transform.position);
            }
            // Nine gold coins a tile at height 1: three rows ahead of it, in three columns.
            var coins = Clones("GoldCoinPrefab").Select(c => c.transform.position).ToList();
            Assert.Equal(9 * tiles.Count, coins.Count);
            Assert.All(tiles.SelectMany(t => from row in new[] { 1, 2, 3 } from column in new[] { -1, 0, 1 } select t.transform.position + new Vector3(column, 1, row)),
                spot => Assert.Contains(coins, c => (c - spot).magnitude < 1e-3f));
            // Boxes only by straight tiles 4, 9, 14..., level with them, in rows and columns 2 apart
            // from them, none on another.
            var boxes = Clones("BoxPrefab");
            Assert.NotEmpty(boxes);
            Assert.All(boxes, b =>
            {
                var tile = tiles.Where(t => Index(t) % 5 == 4 && Kind(t) == "Forward").Single(t => Math.Abs(t.transform.position.x - b.transform.position.x) <= 2.001f
                    && b.transform.position.z - t.transform.position.z is >= -1e-3f and <= 4.001f);
                var offset = b.transform.position - tile.transform.position;
                Assert.Contains(new[] { -2f, 0f, 2f }, x => Math.Abs(offset.x - x) < 1e-3f && offset.y == 0);
                Assert.Contains(new[] { 0f, 2f, 4f }, z => Math.Abs(offset.z - z) < 1e-3f);
            });
            Assert.Equal(boxes.Count, boxes.Select(b => b.transform.position).Distinct().Count());
        }
    }
}
