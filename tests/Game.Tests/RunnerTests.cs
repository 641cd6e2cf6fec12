/*
 * Plays one level from the Start screen through Play and Start to its finish, then checks that the
 * game state is EndLevel, that Score.Live is 1 and that the Skip button shows.
 */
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
