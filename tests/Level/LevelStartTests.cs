using SYDATO.Game;
using SYDATO.Game.Logic;
using UnityEngine;
using Xunit;

namespace Game.Tests.Level
{
    [Collection("Host")]
    public class LevelStartTests
    {
        [Fact]
        public void StartedLevelTicksThePlayerBrain()
        {
            var level = new LevelBuilder();
            var hall = level.Room("hall");
            var woody = level.Woody(hall, 5f);
            level.Start(30);

            Assert.True(level.Logic.IsCurrentLevelInitialized);
            Assert.Same(woody, level.Logic.GetPlayer().Brain);
            Assert.False(woody.Entity.IsHidden);
        }
    }
}
