using System.Linq;
using cn.bmob.api;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartSceneChecksTheVersionAndLooksTheDeviceUp()
        {
            using (World world = new World())
            {
                world.StartGame();
                FrameLoop.Step();
                Assert.Equal("正在加载游戏...", World.Label("UI Root/warmLabel"));
                Assert.True(FrameLoop.RunUntil(() => Debug.Lines.Contains("FindLockUser return count>>0"), 20f));
                Assert.Equal("SStartScene", "S" + FrameLoop.ActiveScene);
            }
        }
    }
}
