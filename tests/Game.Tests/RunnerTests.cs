using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Common;
using Assets.Scripts.Player;
using Assets.Scripts.World;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class RunnerTests : GameTest
    {
        private static PlayerController Runner =>
            GameObject.FindGameObjectWithTag(ItemTags.Player).GetComponent<PlayerController>();

        /// <summary>Runs frames, swiping at each corner the way the road bends, until the level ends
        /// or the runner dies.</summary>
        private void RunToTheEnd(float seconds = 120)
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

        [Fact]
        public void ASwipedRunReachesTheFinish()
        {
            Start();
            Do("click Play", "click Start");
            RunToTheEnd();
            Assert.Equal(GameState.EndLevel, GameManager.instance.State);
            Assert.Equal(1, GameManager.instance.Score.Live);
            Assert.Contains("button SkipButton", Screen);
        }
    }
}
