using Xunit;

namespace Game.Tests
{
    public class BuildTests
    {
        [Fact]
        public void GameAssemblyLoads()
        {
            Assert.Equal("Game", typeof(UnityEngine.Object).Assembly.GetName().Name);
        }
    }
}
