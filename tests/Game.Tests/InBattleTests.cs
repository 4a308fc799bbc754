/*
 * Drives stage battles through the client's own frame loop. Each test starts at home, enters a
 * stage in free mode, then steps frames with FrameLoop while clicking UI paths. It checks the
 * music clock, Time.timeScale, hit points and the BmobStore rows. EnterStage and FailStage leave a
 * running or a failed battle, and OpenBuffShop leaves the pre-start shop; Click, UserField and
 * Backpack then act on or read the state these leave. Every test wraps its steps in a World using
 * block, and most waits go through RunUntil with a time limit, so a hang becomes a failed
 * assertion.
 */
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
        // Stage 1 (notes at 3, 5, 7 and 9 s of music; stage 20: ten notes every 0.5 s from 3 s) entered
        // from the home screen, the music running.
        internal static UserInfo EnterStage(uint id = 1)
        {
            // The stage id goes into both GameGlobal.CurBattleId and the battle component before
            // Enter. The wait fails the test if the music has not started within 10 s of stepped
            // time.
            UserInfo user = World.StartAtHome();
            GameGlobal.CurBattleId = id;
            StageBattleComponent.Instance.SetStageId(id);
            StageBattleComponent.Instance.SetStageMode(StageMode.Free, -1);
            StageBattleComponent.Instance.Enter(id);
            Assert.True(FrameLoop.RunUntil(() => GameGlobal.gGameMusic.IsRunning(), 10f));
            return user;
        }

        /// <summary>
        /// Asserts the object exists first, so a wrong path fails here and not as a silent no-op
        /// click. One frame is then stepped so the click's effects are in place before the next
        /// check.
        /// </summary>
        static void Click(string path)
        {
            Assert.NotNull(GameObject.Find(path));
            Host.Commands.Click(path, TextWriter.Null);
            FrameLoop.Step();
        }

        /// <summary>
        /// Reads a column of the first _User row as a long. It relies on the store holding only the
        /// player seeded by StartAtHome, and it reads the stored value, not the in-memory UserInfo.
        /// </summary>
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
                // One second in, the pause button must set timeScale to 0. Two more seconds of
                // frames must leave the music clock exactly where it was, and Continue must close
                // the panel, restore timeScale 1 and let the clock advance again.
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
                // Stamina is read before the restart so that the stored value can be compared with
                // it less GamePhysicalCount.
                int physical = user.physical;
                FrameLoop.Run(4f);
                Click("UI Root/UIManagers/FightMenuPanel(Clone)/PauseBtn");
                Click("UI Root/UIManagers/PausePanel(Clone)/Restart");
                // The restart is recognised by the music running again with its clock back under 1
                // s. The extra second lets the stamina charge reach the _User row.
                Assert.True(FrameLoop.RunUntil(() => GameGlobal.gGameMusic.IsRunning() && GameGlobal.gGameMusic.GetMusicTime() < 1m, 10f));
                FrameLoop.Run(1f);
                Assert.Equal(physical - GameGlobal.GamePhysicalCount, UserField("physical"));

                // Quit from a second pause must land in MainUIScene with timeScale back at 1, not
                // left at the paused 0.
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
                // The in-memory stamina is set one below the restart cost, so Restart is refused:
                // the game stays at timeScale 0 and a PopupInfo shows.
                user.physical = GameGlobal.GamePhysicalCount - 1;
                Click("UI Root/UIManagers/FightMenuPanel(Clone)/PauseBtn");
                Click("UI Root/UIManagers/PausePanel(Clone)/Restart");
                FrameLoop.Run(1f);
                Assert.Equal(0f, Time.timeScale);
                Assert.NotNull(GameObject.Find("UI Root/PopupInfo"));
            }
        }
        const string Fail = "UI Root/UIManagers/FailPanel(Clone)/";

        // Stage 1 with the girl at 10 hit points: the first note passing her puts her down (with a
        // perfect on the note at 3 s, the one at 5 s).
        static UserInfo FailStage(int diamond, bool hitFirst = false)
        {
            // The diamond balance is set only in memory, so revive prices are checked against this
            // value. The extra Step after the Black panel appears lets the fail state settle
            // before the paused timeScale and the closed fight menu are asserted.
            UserInfo user = EnterStage();
            user.diamond = diamond;
            BattleRoleAttributeComponent.Instance.AddHp(-90);
            if (hitFirst)
            {
                BattleTests.PressAt(2.97m);
            }
            Assert.True(FrameLoop.RunUntil(() => GameObject.Find(Fail + "Black") != null, 10f));
            FrameLoop.Step();
            Assert.Equal(0f, Time.timeScale);
            Assert.False(GameObject.Find("UI Root/UIManagers/FightMenuPanel(Clone)") != null);
            return user;
        }

        [Fact]
        public void ReviveForDiamondsResumesTheMusicWithInvincibleTime()
        {
            using (new World())
            {
                FailStage(100);
                // The music time at the fall is kept to show that the revive countdown does not
                // move the music on.
                decimal at = GameGlobal.gGameMusic.GetMusicTime();
                Click(Fail + "Black/continueBtn");
                FrameLoop.Run(1f);
                // 100 diamonds less 30 for the revive leaves 70 in the _User row.
                Assert.Equal(70L, UserField("diamond"));
                Assert.NotNull(GameObject.Find("UI Root/UIManagers/FightMenuPanel(Clone)/ReGo/DownCounter"));
                Assert.Equal(at, GameGlobal.gGameMusic.GetMusicTime());

                // When the countdown ends, time runs again and the countdown invoke is no longer
                // scheduled. Hit points are back at 100, and the first timed buff row shows the
                // invincible label.
                Assert.True(FrameLoop.RunUntil(() => Time.timeScale == 1f, 5f));
                Assert.False(FightMenuPanel.Instance.reviveCounter.IsInvoking("StartDownCounter"));
                Assert.Equal(100f, BattleRoleAttributeComponent.Instance.GetHp());
                Assert.Equal("角色无敌", World.Label("UI Root/UIManagers/FightMenuPanel(Clone)/TimingBuffTabel/Row1/Label"));
                // The music stopped where the girl went down: the note at 5 s passes her in her
                // invincible time, the one at 7 s hurts.
                Assert.True(FrameLoop.RunUntil(() => GameGlobal.gGameMusic.GetMusicTime() >= 6m, 10f));
                // The checks at 6 s (100) and at 7.5 s (90) show that one unblocked note costs 10
                // hit points.
                Assert.Equal(100f, BattleRoleAttributeComponent.Instance.GetHp());
                Assert.True(FrameLoop.RunUntil(() => GameGlobal.gGameMusic.GetMusicTime() >= 7.5m, 10f));
                Assert.Equal(90f, BattleRoleAttributeComponent.Instance.GetHp());
                Assert.Equal("", string.Join("\n", FrameLoop.Errors));
            }
        }

        [Fact]
        public void ALastNoteThatPutsTheGirlDownEndsInTheFailPanelOnly()
        {
            using (new World())
            {
                // Stage 20 is played with no presses, so all ten notes pass the girl. At 10 points
                // each, the tenth note, at 7.5 s, takes her from 100 to 0. The three further
                // seconds give a success panel or a saved SongUserInfo row time to show up, and
                // neither may.
                EnterStage(20);
                Assert.True(FrameLoop.RunUntil(() => GameObject.Find(Fail + "Black") != null, 20f));
                FrameLoop.Run(3f);
                Assert.Null(GameObject.Find("UI Root/UIManagers/SuccessPanel(Clone)"));
                Assert.Empty(BmobStore.Current.Table("SongUserInfo"));
            }
        }

        [Fact]
        public void ReviveWithoutDiamondsPromptsAndTheCountLeavesToTheMenu()
        {
            using (new World())
            {
                // 10 diamonds is below the 30 a revive costs, so continue opens WarmPanel. payBtn
                // then spends nothing and the battle scene stays, until the countdown alone takes
                // the player to MainUIScene within 12 s.
                FailStage(10);
                Click(Fail + "Black/continueBtn");
                Assert.NotNull(GameObject.Find(Fail + "WarmPanel"));
                Click(Fail + "Black/payBtn");
                FrameLoop.Run(1f);
                Assert.Equal(10, LoginManager.Instance.userInfo.diamond);
                Assert.Equal("GameScene", FrameLoop.ActiveScene);
                Assert.True(FrameLoop.RunUntil(() => FrameLoop.ActiveScene == "MainUIScene", 12f));
            }
        }

        [Fact]
        public void TheFailPanelShowsTheScoreMadeBeforeTheFall()
        {
            using (new World())
            {
                // The press at 2.97 s scores a perfect, worth 100, on the 3 s note before the
                // fall. The label is read 1.5 s later because it counts up.
                FailStage(100, true);
                FrameLoop.Run(1.5f); // the score counts up for a second
                Assert.Equal("100", World.Label(Fail + "Black/Score/ScoreNumber"));
            }
        }

        [Fact]
        public void GivingUpLeavesToTheMenu()
        {
            using (new World())
            {
                FailStage(100);
                // Refusing the revive goes back to the menu and must restore timeScale 1 from the
                // paused 0.
                Click(Fail + "Black/refuseBtn");
                Assert.True(FrameLoop.RunUntil(() => FrameLoop.ActiveScene == "MainUIScene", 5f));
                Assert.Equal(1f, Time.timeScale);
            }
        }
        const string Pay = "UI Root/UIManagers/payPanel(Clone)/";

        // The buff shop as it opens by itself over the battle before the start, with this many
        // diamonds; it holds the start.
        static UserInfo OpenBuffShop(int diamond)
        {
            // Enters like EnterStage but does not wait for the music. The shop's ReadyBtn must
            // appear with timeScale at 0, and three more seconds of frames must not start the
            // music while the shop stays open.
            UserInfo user = World.StartAtHome();
            user.diamond = diamond;
            StageBattleComponent.Instance.SetStageId(1);
            StageBattleComponent.Instance.SetStageMode(StageMode.Free, -1);
            StageBattleComponent.Instance.Enter(1);
            Assert.True(FrameLoop.RunUntil(() => GameObject.Find(Pay + "ReadyBtn") != null, 10f));
            Assert.Equal(0f, Time.timeScale);
            FrameLoop.Run(3f);
            Assert.False(GameGlobal.gGameMusic.IsRunning());
            return user;
        }

        /// <summary>
        /// Returns -1 when the player has no row for the item. This tells a never-bought item apart
        /// from one bought and then used up, which reads 0.
        /// </summary>
        static long Backpack(int id)
        {
            foreach (var row in BmobStore.Current.Table("BackpackInfo"))
            {
                if (System.Convert.ToInt64(row["id"]) == id)
                {
                    return System.Convert.ToInt64(row["count"]);
                }
            }
            return -1;
        }

        [Fact]
        public void ALifeBuffBoughtForDiamondsRaisesHitPointsInTheBattle()
        {
            using (new World())
            {
                // 20 diamonds less the 5 shown on the confirm panel leaves 15. The bought buff
                // lands as one 101002 backpack item, and the tool's number label shows 1.
                OpenBuffShop(20);
                Click(Pay + "Tools/AddLiftAdditionForeverBuff");
                Assert.Equal("5", World.Label(Pay + "BuyConfirmPanel/Price"));
                Click(Pay + "BuyConfirmPanel/BuyConfirmBtn");
                FrameLoop.Run(1f);
                Assert.Equal(15L, UserField("diamond"));
                Assert.Equal(1L, Backpack(101002));
                Assert.Equal("1", World.Label(Pay + "Tools/AddLiftAdditionForeverBuff/Number"));

                // Ready starts the battle and uses the buff up: hit points become 120 (compared to
                // 3 decimal places), the backpack count drops to 0, and the first buff slot shows
                // the buff's sprite.
                Click(Pay + "ReadyBtn");
                FrameLoop.Run(1f);
                Assert.Equal(1f, Time.timeScale);
                Assert.Equal(120f, BattleRoleAttributeComponent.Instance.GetHp(), 3);
                Assert.Equal(0L, Backpack(101002));
                Assert.Equal("PowerRes", GameObject.Find("UI Root/UIManagers/FightMenuPanel(Clone)/Buffs/Buff1/Sprite").GetComponent<UISprite>().spriteName);
                Assert.True(FrameLoop.RunUntil(() => GameGlobal.gGameMusic.IsRunning(), 10f));
            }
        }

        [Fact]
        public void AHeldGoldBuffAndABoughtScoreBuffRaiseTheGoldAndTheScore()
        {
            using (new World())
            {
                // The gold buff 101003 is already held, so only the score buff is bought, spending
                // all 5 diamonds. After Ready both backpack rows read 0, showing that both buffs
                // went into the battle.
                Home.Own("BackpackInfo", 101003, 1);
                OpenBuffShop(5);
                Click(Pay + "Tools/AddGoldAdditionForeverBuff");
                Click(Pay + "Tools/AddScoreAdditionForeverBuff");
                Click(Pay + "BuyConfirmPanel/BuyConfirmBtn");
                FrameLoop.Run(1f);
                Assert.Equal(0L, UserField("diamond"));
                Click(Pay + "ReadyBtn");
                Assert.True(FrameLoop.RunUntil(() => GameGlobal.gGameMusic.IsRunning(), 10f));
                FrameLoop.Run(1f);
                Assert.Equal(0L, Backpack(101001));
                Assert.Equal(0L, Backpack(101003));

                // Four perfects: 100 points each raised by 10%, 5 gold each doubled.
                foreach (decimal at in new[] { 2.97m, 4.97m, 6.97m, 8.97m })
                {
                    // Each press comes 0.03 s before a note at 3, 5, 7 and 9 s. Worked: 100 × 1.1
                    // = 110 per perfect, and 4 × 110 = 440 score; 5 × 2 = 10 gold per perfect, and
                    // 4 × 10 = 40 gold.
                    Assert.True(FrameLoop.RunUntil(() => GameGlobal.gGameMusic.GetMusicTime() >= at, 10f));
                    Input.PressKey(KeyCode.Space);
                    FrameLoop.Step();
                }
                Assert.Equal(4, GameKernel.Instance.GetWholePerfect());
                Assert.Equal(440, GameKernel.Instance.GetWholeScore());
                Assert.Equal(40, GameKernel.Instance.GetWholeGold());
                Assert.Equal("", string.Join("\n", FrameLoop.Errors));
            }
        }

        [Fact]
        public void APlayerWithNothingToTakeOrBuyStartsWithoutTheShop()
        {
            using (new World())
            {
                // With only the balances StartAtHome leaves, and no buffs or diamonds set here,
                // the pay panel must not open.
                EnterStage();
                Assert.Null(GameObject.Find("UI Root/UIManagers/payPanel(Clone)"));
            }
        }

        [Fact]
        public void ABuffWithoutEnoughDiamondsOffersTheShop()
        {
            using (new World())
            {
                // 2 diamonds is under the 5 the score buff costs. The confirm opens PayConfirm
                // instead, no 101001 row is created (-1, not 0), and the in-memory balance stays
                // 2.
                OpenBuffShop(2);
                Click(Pay + "Tools/AddScoreAdditionForeverBuff");
                Click(Pay + "BuyConfirmPanel/BuyConfirmBtn");
                FrameLoop.Run(1f);
                Assert.NotNull(GameObject.Find(Pay + "PayConfirm"));
                Assert.Equal(-1L, Backpack(101001));
                Assert.Equal(2, LoginManager.Instance.userInfo.diamond);
            }
        }
    }
}
