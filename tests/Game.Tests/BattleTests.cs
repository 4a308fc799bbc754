using FormulaBase;
using GameLogic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BattleTests
    {
        // Enters stage 1 (4 notes at 3, 5, 7 and 9 s of music) as SongManager does once the song is loaded.
        static void EnterStage(World world)
        {
            World.StartAtHome();
            GameGlobal.CurBattleId = 1;
            StageBattleComponent.Instance.SetStageId(1);
            StageBattleComponent.Instance.SetStageMode(StageMode.Free, -1);
            StageBattleComponent.Instance.Enter(1);
            Assert.True(FrameLoop.RunUntil(() => GameGlobal.gGameMusic.IsRunning(), 10f));
        }

        static void PressAt(decimal seconds)
        {
            Assert.True(FrameLoop.RunUntil(() => GameGlobal.gGameMusic.GetMusicTime() >= seconds, 20f));
            Input.PressKey(KeyCode.Space);
            FrameLoop.Step();
        }

        [Fact]
        public void HittingEveryNoteOnTimeGivesSSS()
        {
            using (World world = new World())
            {
                EnterStage(world);
                Assert.Equal(4, StageBattleComponent.Instance.GetMusicData().Count);
                PressAt(2.97m);
                PressAt(4.97m);
                PressAt(6.97m);
                PressAt(8.97m);
                Assert.True(FrameLoop.RunUntil(() => StageBattleComponent.Instance.IsGameEnd(), 10f));
                Assert.Equal(4, GameKernel.Instance.GetWholePerfect());
                Assert.Equal(0, GameKernel.Instance.GetWholeMiss());
                Assert.Equal(4, GameKernel.Instance.GetMaxCombo());
                Assert.Equal(400, GameKernel.Instance.GetWholeScore());
                Assert.Equal("SSS", GameKernel.Instance.GetFinalRank());
            }
        }

        [Fact]
        public void PressingNothingMissesEveryNote()
        {
            using (World world = new World())
            {
                EnterStage(world);
                Assert.True(FrameLoop.RunUntil(() => StageBattleComponent.Instance.IsGameEnd(), 20f));
                Assert.Equal(0, GameKernel.Instance.GetWholePerfect());
                Assert.Equal(4, GameKernel.Instance.GetWholeMiss() / 2);
                Assert.Equal(60f, BattleRoleAttributeComponent.Instance.GetHp());
                Assert.Equal("C", GameKernel.Instance.GetFinalRank());
            }
        }
    }
}
