/*
 * Each test builds a small scene and checks one script by moving objects and stepping time. Load
 * registers a scene called "Behaviour" that lays out the Loader and then runs the test's build
 * callback, which stores the objects it makes in the test's locals. After that the test steps time
 * with Do("wait ...") or EngineHost.Frame and asserts on the result. Tests that need
 * GameManager.instance, settings or the main camera call Start() first. The checks rely on a
 * destroyed object comparing equal to null.
 */
using System;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Common;
using Assets.Scripts.Player;
using Play;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The small scripts, each in a scene of the Loader and what it works on, run by frames.</summary>
    public class BehaviourTests : GameTest
    {
        /// <summary>
        /// The callback runs only while the scene is being built, so the locals it assigns are
        /// still null until Start("Behaviour") returns.
        /// </summary>
        private void Load(Action build)
        {
            EngineHost.RegisterScene("Behaviour", () => { Scenes.Loader(); build(); });
            Start("Behaviour");
        }

        /// <summary>
        /// Makes a root object with no parent, holding the given component types.
        /// </summary>
        private static GameObject Obj(string name, params Type[] components) => Scenes.Obj(name, null, components);

        [Fact]
        public void RoadBlocksGoOnceTheRunnerIsMoreThanThreePastThem()
        {
            GameObject runner = null, block = null;
            Load(() =>
            {
                runner = Obj("Runner");
                runner.tag = ItemTags.Player;
                block = Obj("Block", typeof(RoadBlockController));
            });

            // The block stays where it was made, so 2.9 along z is still within three of it and
            // 3.1 is past.
            runner.transform.position = new Vector3(0, 0, 2.9f);
            Do("wait 0.1");
            Assert.True(block != null);
            runner.transform.position = new Vector3(0, 0, 3.1f);
            Do("wait 0.1");
            Assert.True(block == null);
        }

        [Fact]
        public void CartoonEffectsSpinGoWhenSpentOrChildlessAndHoldEmissionForAFrame()
        {
            GameObject spinner = null, spent = null, hidden = null, parent = null, child = null, fix = null;
            ParticleSystem inner = null;
            Load(() =>
            {
                spinner = Obj("Spinner", typeof(CFX2_AutoRotate));
                spent = Obj("Spent", typeof(CFX_AutoDestructShuriken));
                hidden = Obj("Hidden", typeof(CFX_AutoDestructShuriken));
                // With OnlyDeactivate set, the spent system is switched off rather than destroyed,
                // as the asserts after the second second show.
                hidden.GetComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = true;
                parent = Obj("Parent", typeof(CFX_AutodestructWhenNoChildren));
                child = Scenes.Obj("Child", parent.transform);
                fix = Obj("Fix", typeof(CFX_ShurikenThreadFix));
                inner = Scenes.Obj("Inner", fix.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            });
            // The duration is set after loading. At 1 s the 1.2 s has not run out, so both objects
            // are still there; by 2 s it has.
            spent.GetComponent<ParticleSystem>().duration = hidden.GetComponent<ParticleSystem>().duration = 1.2f;

            // 40 degrees a second about y; the particles are looked at every half second.
            var yaw = spinner.transform.eulerAngles.y;
            Do("wait 1");
            // The y angle changes by 40 degrees a second over one second, so it moves by 40,
            // checked to one decimal place.
            Assert.Equal(40, spinner.transform.eulerAngles.y - yaw, 1);
            Assert.True(spent != null && hidden.activeSelf);
            Do("wait 1");
            Assert.True(spent == null);
            Assert.True(hidden != null && !hidden.activeSelf);

            // Removing the only child leaves the parent childless, and it is gone within 0.05 s.
            UnityEngine.Object.Destroy(child);
            Assert.True(parent != null);
            Do("wait 0.05");
            Assert.True(parent == null);

            // Enabled again, the spent system starts over a frame later.
            Assert.False(inner.IsAlive(true));
            // The inner system is already spent here, so IsAlive turning true after the toggle and
            // one frame shows that it restarted.
            fix.SetActive(false);
            fix.SetActive(true);
            Assert.False(inner.enableEmission);
            EngineHost.Frame();
            Assert.True(inner.enableEmission && inner.IsAlive(true));
        }

        [Fact]
        public void ColorAndMaterialControllersSwingRedBetweenHalfAndThree()
        {
            // Both materials start with red at 1. shared goes onto the renderer's sharedMaterial,
            // and asset is handed to the MaterialController directly.
            var shared = new Material("Lava") { color = new Color(1, 0, 0, 1) };
            var asset = new Material("Glow") { color = new Color(1, 0, 0, 1) };
            Renderer own = null;
            Load(() =>
            {
                own = Obj("Own", typeof(MeshRenderer), typeof(ColorController)).GetComponent<Renderer>();
                own.sharedMaterial = shared;
                Obj("Asset", typeof(MaterialController)).GetComponent<MaterialController>().Material = asset;
            });

            // 0.02 a frame, up past 3 and down below 0.5, and back.
            var reds = Enumerable.Range(0, 300).Select(_ => { EngineHost.Frame(); return (own: own.material.color.r, asset: asset.color.r); }).ToList();
            // Each red sequence gets the same checks: a first step of 0.02, a peak at most one
            // step past 3 and a low at most one step below 0.5. The 300 frames are enough because
            // going from 1 up to 3 takes about 100 steps and coming down to 0.5 about 125 more.
            foreach (var red in new[] { reds.Select(r => r.own).ToList(), reds.Select(r => r.asset).ToList() })
            {
                Assert.Equal(0.02f, red[1] - red[0], 4);
                Assert.InRange(red.Max(), 3f, 3.021f);
                Assert.InRange(red.Min(), 0.479f, 0.5f);
            }
            // The ColorController changes its own copy, not the material it shares.
            Assert.Equal(1f, shared.color.r);
        }

        [Fact]
        public void AnimationPositionControllerPinsTheChosenAxesToTheStart()
        {
            GameObject go = null;
            Load(() =>
            {
                go = Obj("Animated", typeof(AnimationPositionController));
                // The position is set during the build, so (1,2,3) is the start the controller
                // pins to. After the move to (5,6,7), only the free y keeps its new value.
                go.transform.position = new Vector3(1, 2, 3);
                go.GetComponent<AnimationPositionController>().OvverideX = true;
                go.GetComponent<AnimationPositionController>().OvverideZ = true;
            });

            go.transform.position = new Vector3(5, 6, 7);
            Do("wait 0.05");
            Assert.Equal(new Vector3(1, 6, 3), go.transform.position);
        }

        [Fact]
        public void CameraFollowsTheRunnerFromBehindTurnsFastAfterABendAndStopsAtTheEnd()
        {
            // With the level started, the camera sits 10 above the runner and 10 behind it along
            // z.
            Start();
            Do("click Play", "click Start", "wait 1");
            var camera = GameObject.FindGameObjectWithTag(ItemTags.MainCamera).GetComponent<SmoothFollowScript>();
            var runner = Runner.transform.position;
            Assert.Equal(new Vector3(runner.x, 10, runner.z - 10), camera.transform.position);

            // The damping reads 7 just after SetRotation and is back to 0.8 about half a second
            // later.
            camera.SetRotation();
            Do("wait 0.1");
            Assert.Equal(7, camera.rotationDamping);
            Do("wait 0.5");
            Assert.Equal(0.8f, camera.rotationDamping);

            // In EndLevel, moving the runner 5 forward leaves the camera where it was.
            GameManager.instance.State = GameState.EndLevel;
            var before = camera.transform.position;
            Runner.transform.position += new Vector3(0, 0, 5);
            Do("wait 0.1");
            Assert.Equal(before, camera.transform.position);
        }

        [Fact]
        public void HeroScoresPointItemsAndLosesALifeOnEnemyItems()
        {
            Start();
            var score = GameManager.instance.Score;
            // Live starts at 2, so one enemy touch leaves 1. All the objects are made at the same
            // spot and gravity is off, so the hero overlaps each of them.
            score.Live = 2;
            GameObject point = null, enemy = null, wall = null;
            Load(() =>
            {
                var hero = Obj("Hero", typeof(CapsuleCollider), typeof(UnityGameApp.HeroController));
                hero.GetComponent<Rigidbody>().useGravity = false;
                point = Obj("Point", typeof(BoxCollider));
                point.tag = "PointItem";
                enemy = Obj("Enemy", typeof(BoxCollider));
                enemy.tag = "EnemyItem";
                wall = Obj("Wall", typeof(BoxCollider));
            });

            Assert.Equal((1, 1), (score.LevelPoints, score.Live));
            // The point and enemy items are removed. The untagged wall is left in place.
            Assert.True(point == null && enemy == null && wall != null);
        }

        [Fact]
        public void MusicManagerKeepsOneInstanceAtTheSavedVolumeAndIsSilentWhenMusicIsOff()
        {
            Start();
            // The volume is set before the managers are built, so the kept one plays at 0.4.
            GameManager.instance.Settings.MusicVolume = 0.4f;
            GameObject first = null, second = null;
            Load(() =>
            {
                first = Obj("MusicManager", typeof(AudioSource), typeof(MusicManagerController));
                second = Obj("MusicManager2", typeof(AudioSource), typeof(MusicManagerController));
            });

            // Of the two managers, the later one is destroyed and the first one becomes the
            // instance.
            Assert.True(second == null);
            var music = MusicManagerController.instance;
            Assert.Same(first.GetComponent<MusicManagerController>(), music);
            music.StartPlayMusic();
            GameManager.instance.Settings.MusicMode = SoundMode.SoundOff;
            music.StopPlayMusic();
            music.StartPlayMusic();
            // Assert.Single over the lines starting "audio:" shows that only the first start
            // played. Neither the stop nor the start made with music off adds an audio line.
            Assert.Equal("audio: play MusicManager (volume 0.4)", Assert.Single(Output.ToString().Split('\n'), l => l.StartsWith("audio:")));
        }

        [Fact]
        public void SoundManagerStaysOneAcrossScenesAndClicksOnlyWithSoundOn()
        {
            Start();
            var sounds = SoundManagerController.instance;
            Do("click Settings");
            Assert.Contains("sound: Click", Output.ToString());
            // The second SoundManager is removed, so just one scene root holds the component after
            // the new scene.
            Load(() => Obj("SoundManager2", typeof(SoundManagerController)));
            Assert.Same(sounds, SoundManagerController.instance);
            Assert.Single(EngineHost.SceneRoots(), g => g.GetComponent<SoundManagerController>() != null);

            GameManager.instance.Settings.SoundMode = SoundMode.SoundOff;
            Start();
            // Output is cleared after Start, so only what the click produces is checked.
            Output.GetStringBuilder().Clear();
            Do("click Settings");
            // The Settings screen shows that the click did arrive, so the missing sound comes from
            // SoundOff and not from a lost click.
            Assert.StartsWith("== Settings ==", Screen);
            Assert.DoesNotContain("sound:", Output.ToString());
        }
    }
}
