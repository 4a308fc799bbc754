using System.IO;
using cn.bmob.api;
using FormulaBase;
using GameLogic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // In the battle: pausing, failing and reviving.
    public class InBattleTests
    {
        // Stage 1 (notes at 3, 5, 7 and 9 s of music) entered from the home screen, the music running.
        static UserInfo EnterStage()
        {
            UserInfo user = World.StartAtHome();
            GameGlobal.CurBattleId = 1;
            StageBattleComponent.Instance.SetStageId(1);
            StageBattleComponent.Instance.SetStageMode(StageMode.Free, -1);
            StageBattleComponent.Instance.Enter(1);
            Assert.True(FrameLoop.RunUntil(() => GameGlobal.gGameMusic.IsRunning(), 10f));
            return user;
        }

        static void Click(string path)
        {
            Assert.NotNull(GameObject.Find(path));
            Host.Commands.Click(path, TextWriter.Null);
            FrameLoop.Step();
        }

        static long UserField(string name)
        {
            return System.Convert.ToInt64(BmobStore.Current.Table("_User")[0][name]);
        }

        [Fact]
        public void PauseStopsTheMusicAndContinueResumesIt()
        {
            using (new World())
            {
                EnterStage();
                FrameLoop.Run(1f);
                Click("UI Root/UIManagers/FightMenuPanel(Clone)/PauseBtn");
                Assert.Equal(0f, Time.timeScale);
                decimal at = GameGlobal.gGameMusic.GetMusicTime();
                FrameLoop.Run(2f);
                Assert.Equal(at, GameGlobal.gGameMusic.GetMusicTime());
                Click("UI Root/UIManagers/PausePanel(Clone)/Continue");
                Assert.Null(GameObject.Find("UI Root/UIManagers/PausePanel(Clone)"));
                Assert.Equal(1f, Time.timeScale);
                FrameLoop.Run(1f);
                Assert.True(GameGlobal.gGameMusic.GetMusicTime() > at);
            }
        }

        [Fact]
        public void RestartCostsStaminaAndQuitLeavesToTheMenu()
        {
            using (new World())
            {
                UserInfo user = EnterStage();
                int physical = user.physical;
                FrameLoop.Run(4f);
                Click("UI Root/UIManagers/FightMenuPanel(Clone)/PauseBtn");
                Click("UI Root/UIManagers/PausePanel(Clone)/Restart");
                Assert.True(FrameLoop.RunUntil(() => GameGlobal.gGameMusic.IsRunning() && GameGlobal.gGameMusic.GetMusicTime() < 1m, 10f));
                FrameLoop.Run(1f);
                Assert.Equal(physical - GameGlobal.GamePhysicalCount, UserField("physical"));

                Click("UI Root/UIManagers/FightMenuPanel(Clone)/PauseBtn");
                Click("UI Root/UIManagers/PausePanel(Clone)/Quit");
                Assert.True(FrameLoop.RunUntil(() => FrameLoop.ActiveScene == "MainUIScene", 10f));
                Assert.Equal(1f, Time.timeScale);
            }
        }

        [Fact]
        public void RestartWithoutStaminaIsRefused()
        {
            using (new World())
            {
                UserInfo user = EnterStage();
                user.physical = GameGlobal.GamePhysicalCount - 1;
                Click("UI Root/UIManagers/FightMenuPanel(Clone)/PauseBtn");
                Click("UI Root/UIManagers/PausePanel(Clone)/Restart");
                FrameLoop.Run(1f);
                Assert.Equal(0f, Time.timeScale);
                Assert.NotNull(GameObject.Find("UI Root/PopupInfo"));
            }
        }
    }
}
