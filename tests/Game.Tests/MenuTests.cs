using System.IO;
using Xunit;

namespace Game.Tests
{
    public class MenuTests : Play
    {
        [Fact]
        public void StartScreenLeadsToMenuWithNewRole()
        {
            Start();
            Assert.Contains("UIStart", Do("show"));
            ToMenu();
            var screen = Do("show");
            Assert.Contains("UILogin", screen);
            Assert.Contains("lrmb", screen);
            Assert.NotNull(MainData.role);
            Assert.True(File.Exists(Path.Combine(dataDir, "SaveData.dat")));
        }
    }
}
