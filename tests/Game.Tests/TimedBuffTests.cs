using FormulaBase;
using GameLogic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // In the battle: the bottles' timed buffs, the gold note and the teaching stage with its locks.
    public class TimedBuffTests
    {
        const string Menu = "UI Root/UIManagers/FightMenuPanel(Clone)/";

        static void RunTo(decimal seconds)
        {
            Assert.True(FrameLoop.RunUntil(() => GameGlobal.gGameMusic.GetMusicTime() >= seconds, 20f));
        }

        static void PressAt(decimal seconds)
        {
            RunTo(seconds);
            Input.PressKey(KeyCode.Space);
            FrameLoop.Step();
        }

        static string Row(int n)
        {
            return World.Label(Menu + "TimingBuffTabel/Row" + n + "/Label");
        }

        // Stage 18: a score bottle at 3 s, a note at 5, an attack bottle at 7, a gold note at 9,
        // an invincible bottle at 11 and a note at 13.
        [Fact]
        public void BottlesGiveTheirTimedBuffs()
        {
            using (new World())
            {
                InBattleTests.EnterStage(18);
                Assert.NotNull(GameObject.Find("demo_scene_model/Weather/effect_weather_1(Clone)"));

                // A perfect on the score bottle: the next hits score five times.
                PressAt(2.97m);
                Assert.Equal(100, GameKernel.Instance.GetWholeScore());
                Assert.Equal("分数加成", Row(1));
                PressAt(4.97m);
                Assert.Equal(600, GameKernel.Instance.GetWholeScore());

                // A great on the attack bottle; then a great on the gold note counts as a perfect.
                PressAt(6.83m);
                Assert.Equal(1, GameKernel.Instance.GetWholeGreat());
                Assert.Equal("攻击加成", Row(2));
                PressAt(8.83m);
                Assert.Equal(1100, GameKernel.Instance.GetWholeScore());
                Assert.Equal(1, GameKernel.Instance.GetWholeGreat());
                Assert.Equal(3, GameKernel.Instance.GetWholePerfect());
                Assert.Equal(17, GameKernel.Instance.GetWholeGold());
                Assert.Equal(0.06f, GameObject.Find(Menu + "FerverPlayerLife/progressBar").GetComponent<UISlider>().value, 3);

                // The invincible bottle let pass costs one miss, then the girl is invincible.
                RunTo(11.5m);
                Assert.Equal(90f, BattleRoleAttributeComponent.Instance.GetHp());
                Assert.Equal("角色无敌", Row(3));
                RunTo(13.5m);
                Assert.Equal(90f, BattleRoleAttributeComponent.Instance.GetHp());
                Assert.Equal(1, GameKernel.Instance.GetWholeMiss() / 2);
                // Ten seconds after the hit the score bottle's buff is gone.
                Assert.Equal("攻击加成", Row(1));
                Assert.Equal("", string.Join("\n", FrameLoop.Errors));
            }
        }

        [Fact]
        public void ACoolOnABottleGivesNoBuff()
        {
            using (new World())
            {
                InBattleTests.EnterStage(18);
                PressAt(2.78m);
                Assert.Equal(1, GameKernel.Instance.GetWholeBad());
                Assert.Null(Row(1));
                PressAt(4.97m);
                Assert.Equal(120, GameKernel.Instance.GetWholeScore());
            }
        }

        [Fact]
        public void ARestartEndsTheTimedBuffs()
        {
            using (new World())
            {
                InBattleTests.EnterStage(18);
                PressAt(2.97m);
                Assert.Equal("分数加成", Row(1));
                Host.Commands.Click(Menu + "PauseBtn", System.IO.TextWriter.Null);
                FrameLoop.Step();
                Host.Commands.Click("UI Root/UIManagers/PausePanel(Clone)/Restart", System.IO.TextWriter.Null);
                Assert.True(FrameLoop.RunUntil(() => GameGlobal.gGameMusic.IsRunning() && GameGlobal.gGameMusic.GetMusicTime() < 1m, 10f));
                Assert.Null(Row(1));
                PressAt(2.97m);
                PressAt(4.97m);
                Assert.Equal(600, GameKernel.Instance.GetWholeScore());
            }
        }

        // Stage 19, the teaching stage: notes at 3 and 5 s, then a teacher note at 9 s, which comes
        // in two seconds ahead.
        [Fact]
        public void TheTeacherNoteStartsTheTeachingStage()
        {
            using (new World())
            {
                InBattleTests.EnterStage(19);
                PressAt(2.97m);
                PressAt(4.97m);
                RunTo(7.5m);
                GameObject teacher = GameObject.Find("demo_scene_model/Nodes/Node2");
                Assert.NotNull(teacher.GetComponent<TeacherController>());
                Assert.Equal(new Vector3(4.3f, 1.4f, 0f), teacher.transform.Find("TeachBeat").localPosition);
                Assert.Equal(new Vector3(0.7f, 1.4f, 0f), teacher.transform.Find("TeachJump").localPosition);

                // The teacher note has locked the beat and the jump: a press on it is not taken, and
                // it passes the girl without a miss.
                Debug.Lines.Clear();
                PressAt(8.96m);
                Assert.Contains(Debug.Lines, l => l.Contains("not taken: the beat is locked"));
                Assert.True(FrameLoop.RunUntil(() => StageBattleComponent.Instance.IsGameEnd(), 10f));
                Assert.Equal(0, GameKernel.Instance.GetWholeMiss());
                Assert.Equal(200, GameKernel.Instance.GetWholeScore());
                Assert.Equal("A", GameKernel.Instance.GetFinalRank());
            }
        }
    }
}
