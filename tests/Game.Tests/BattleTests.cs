/*
 * Drives the battle through FrameLoop and simulated Space presses, then checks the kernel's
 * counters, the role's HP, the result panel and the rows written to BmobStore. Each test works
 * inside a World disposed by its using block, and reaches the stage either directly through
 * InBattleTests.EnterStage or from the chapter list after SocialPlayer.LogIn. PressAt is the
 * shared timing step: it waits on the music clock and presses 0.03 s before each note's time. The
 * chapter-list helpers hand back the SuccessPanel after the game has ended and six more seconds
 * have run, and Row and Shown read the resulting store and panel state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using cn.bmob.api;
using FormulaBase;
using GameLogic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BattleTests
    {
        /// <summary>
        /// Polls the music clock, with RunUntil's limit of 20f, until it reaches the given time,
        /// and fails the test if that never happens; then presses Space. Callers pass a time 0.03 s
        /// before a note, e.g. 2.97 for a note at 3 s.
        /// </summary>
        internal static void PressAt(decimal seconds)
        {
            Assert.True(FrameLoop.RunUntil(() => GameGlobal.gGameMusic.GetMusicTime() >= seconds, 20f));
            Input.PressKey(KeyCode.Space);
            // One step right after the press lets the frame loop handle it before the caller waits
            // for the next time.
            FrameLoop.Step();
        }

        [Fact]
        public void HittingEveryNoteOnTimeGivesSSS()
        {
            using (World world = new World())
            {
                InBattleTests.EnterStage();
                // The stage must hold exactly four notes, so the four presses below cover every
                // one of them.
                Assert.Equal(4, StageBattleComponent.Instance.GetMusicData().Count);
                PressAt(2.97m);
                PressAt(4.97m);
                PressAt(6.97m);
                PressAt(8.97m);
                Assert.True(FrameLoop.RunUntil(() => StageBattleComponent.Instance.IsGameEnd(), 10f));
                Assert.Equal(4, GameKernel.Instance.GetWholePerfect());
                Assert.Equal(0, GameKernel.Instance.GetWholeMiss());
                Assert.Equal(4, GameKernel.Instance.GetMaxCombo());
                // 400 for four perfects, 100 each; the hard-level test below gets 100 for its
                // single perfect.
                Assert.Equal(400, GameKernel.Instance.GetWholeScore());
                Assert.Equal("SSS", GameKernel.Instance.GetFinalRank());
            }
        }

        [Fact]
        public void PressingNothingMissesEveryNote()
        {
            using (World world = new World())
            {
                InBattleTests.EnterStage();
                // No presses at all; the test only waits for the game to end.
                Assert.True(FrameLoop.RunUntil(() => StageBattleComponent.Instance.IsGameEnd(), 20f));
                Assert.Equal(0, GameKernel.Instance.GetWholePerfect());
                // The miss total is halved before the comparison, so four unhit notes must leave
                // GetWholeMiss at 8 (or 9, by integer division).
                Assert.Equal(4, GameKernel.Instance.GetWholeMiss() / 2);
                // HP is 60 after four missed notes; the press-run test ends at 80 with two.
                Assert.Equal(60f, BattleRoleAttributeComponent.Instance.GetHp());
                Assert.Equal("C", GameKernel.Instance.GetFinalRank());
            }
        }

        [Fact]
        public void APressRunScoresWhileHeldAndMissesOnceReleased()
        {
            using (World world = new World())
            {
                // Stage 9: a note at 3 s, then a press run at 4, 4.5, 5 and 5.5 s.
                InBattleTests.EnterStage(9);
                PressAt(2.97m);
                // This press lands on the run's first point at 4 s; from here the key is held
                // instead of tapped.
                PressAt(3.97m);
                Input.HoldKey(KeyCode.Space, true);
                // Held to 4.8 s, the run has scored its 4 and 4.5 s points, which with the 3 s
                // note gives three perfects and a combo of three.
                Assert.True(FrameLoop.RunUntil(() => GameGlobal.gGameMusic.GetMusicTime() >= 4.8m, 10f));
                Assert.Equal(3, GameKernel.Instance.GetWholePerfect());
                Assert.Equal(3, GameKernel.Instance.GetMaxCombo());

                // Released at 4.8 s, the 5 and 5.5 s points go unpressed: by 6 s the perfects stay
                // at three and the halved miss count is two.
                Input.HoldKey(KeyCode.Space, false);
                Assert.True(FrameLoop.RunUntil(() => GameGlobal.gGameMusic.GetMusicTime() >= 6m, 10f));
                Assert.Equal(3, GameKernel.Instance.GetWholePerfect());
                Assert.Equal(2, GameKernel.Instance.GetWholeMiss() / 2);
                Assert.Equal(80f, BattleRoleAttributeComponent.Instance.GetHp());
                // The run's end took its head away.
                Assert.Null(EnemyManager.Instance.GetObj(1));
                // Joining FrameLoop.Errors into one string and comparing it with empty puts any
                // logged error text into the failure message.
                Assert.Equal("", string.Join("\n", FrameLoop.Errors));
            }
        }

        // Stage 20 (ten notes every 0.5 s from 3 s): two perfects, the note at 4 s passes, three perfects.
        [Fact]
        public void APerfectRunAfterAMissCountsFromItsFirstPerfect()
        {
            using (World world = new World())
            {
                InBattleTests.EnterStage(20);
                PressAt(2.97m);
                PressAt(3.47m);
                // No press at 3.97, so the 4 s note passes and this press opens a new run.
                PressAt(4.47m);
                PressAt(4.97m);
                PressAt(5.47m);
                Assert.Equal(5, GameKernel.Instance.GetWholePerfect());
                // Runs of two (3, 3.5 s) and three (4.5, 5, 5.5 s): the maximum is 3 while the
                // total perfect count is 5.
                Assert.Equal(3, GameKernel.Instance.GetMaxPerfectCombo());
            }
        }

        // The first song of chapter 1 started from the chapter list as the player does it.
        static void StartFromChapterList(DifficultyType difficulty = DifficultyType.Easy)
        {
            // Opens song select at the given difficulty for chapter 1, then clicks StartGameBtn on
            // the InterfaceButtons found in the scene; the scene change comes later, so callers
            // run the loop afterwards.
            Songs.OpenSongSelect(difficulty, 1);
            Songs.Click(UnityEngine.Object.FindObjectOfType<InterfaceButtons>(), "StartGameBtn");
        }

        // Plays the stage from the chapter list, pressing on every note or not at all, until the
        // result panel has shown its info, rank and stars.
        static SuccessPanel PlayFromChapterList(bool hit)
        {
            // Logging in first makes the rows written after the game belong to SocialPlayer.Name,
            // which Row looks up.
            SocialPlayer.LogIn("乐手");
            StartFromChapterList();
            // Waits for both GameScene and running music, since PressAt reads the music clock.
            Assert.True(FrameLoop.RunUntil(() => FrameLoop.ActiveScene == "GameScene" && GameGlobal.gGameMusic.IsRunning(), 10f));
            if (hit)
            {
                PressAt(2.97m);
                PressAt(4.97m);
                PressAt(6.97m);
                PressAt(8.97m);
                // The combo label is read right after the fourth press, before the game has ended.
                Assert.Equal("4", CharPanel.Instance.comboLabel.text);
            }
            Assert.True(FrameLoop.RunUntil(() => StageBattleComponent.Instance.IsGameEnd(), 20f));
            FrameLoop.Run(6f);
            SocialPlayer.NoErrors();
            return SuccessPanel.Instance;
        }

        /// <summary>
        /// Returns the single row whose user column matches, reading userName if the row has it and
        /// username otherwise. A negative id skips the id check; Single throws when no row or
        /// several rows match, so a missing or duplicated record fails the test.
        /// </summary>
        static Dictionary<string, object> Row(string table, string user, int id = -1)
        {
            return BmobStore.Current.Table(table).Single(r => user == (string)(r.ContainsKey("userName") ? r["userName"] : r["username"])
                && (id < 0 || Convert.ToInt32(r["id"]) == id));
        }

        /// <summary>
        /// Uses activeInHierarchy, so a child counts as hidden when any parent is inactive; a wrong
        /// path makes Find return null and the call throws.
        /// </summary>
        static bool Shown(Component panel, string path)
        {
            return panel.transform.Find(path).gameObject.activeInHierarchy;
        }

        [Fact]
        public void FullHitFromTheChapterListRecordsTheSongAndReturns()
        {
            using (World world = new World())
            {
                SuccessPanel panel = PlayFromChapterList(true);
                string user = SocialPlayer.Name;
                // Physical 25 after one play; the stamina test starts at 30 (3 left after taking
                // 27), so one play costs 5.
                Assert.Equal(25L, Convert.ToInt64(Row("_User", user)["physical"]));
                Assert.Equal("400", Songs.Text(panel, "Info/Score"));
                Assert.Equal("4", Songs.Text(panel, "Info/Perfect"));
                Assert.Equal("0", Songs.Text(panel, "Info/Miss"));
                Assert.Equal("4", Songs.Text(panel, "Info/Combo"));
                Assert.Equal("30", Songs.Text(panel, "Info/Money"));
                Assert.Equal("Stage 1", Songs.Text(panel, "Info/Tally/SongName"));
                Assert.True(Shown(panel, "Level/SSS"));
                Assert.False(Shown(panel, "Level/C"));
                Assert.Equal("分数达到300", Songs.Text(panel, "Info/StarInfoPanel/Star1"));
                Assert.True(Shown(panel, "Info/StarInfoPanel/Star1/Sprite") && Shown(panel, "Info/StarInfoPanel/Star2/Sprite") && Shown(panel, "Info/StarInfoPanel/Star3/Sprite"));
                // The award grid's first child is named tongyaoshi, and the backpack row with id
                // 301001 is checked further down for a count of 1.
                Assert.Equal("tongyaoshi", panel.transform.Find("Info/NormalInfo/AwardList/awardGrid").GetChild(0).name);

                Dictionary<string, object> song = Row("SongUserInfo", user, 1);
                Assert.Equal(400, Convert.ToInt32(song["userRecord"]));
                Assert.True((bool)song["levelStar1"] && (bool)song["levelStar2"] && (bool)song["levelStar3"]);
                Assert.Equal(400, Convert.ToInt32(Row("UserWeekHighScore", user, 1)["weekHighScore"]));
                // SongBaseInfo is matched by id alone, because it names the week's record holder
                // in a column instead of being owned by the user.
                Dictionary<string, object> record = BmobStore.Current.Table("SongBaseInfo").Single(r => Convert.ToInt32(r["id"]) == 1);
                Assert.Equal(400, Convert.ToInt32(record["weekRecordScore"]));
                Assert.Equal(user, record["weekRecordUserName"]);
                Assert.Equal(400, Convert.ToInt32(Row("GameScore", user)["score"]));
                Assert.Equal(1, Convert.ToInt32(BmobStore.Current.Table("BackpackInfo").Single(r => Convert.ToInt32(r["id"]) == 301001)["count"]));
                Dictionary<string, object> player = Row("_User", user);
                Assert.Equal(3L, Convert.ToInt64(player["star"]));
                Assert.Equal(30L, Convert.ToInt64(player["coin"]));

                Songs.Click(panel, "ContinueBtn");
                Assert.True(FrameLoop.RunUntil(() => FrameLoop.ActiveScene == "MainUIScene" && ChapterSongSelect.Instance != null && ChapterSongSelect.Instance.gameObject.activeInHierarchy, 10f));
                FrameLoop.Run(1f);
                SocialPlayer.NoErrors();
                // After returning to song select, SongManager's in-memory record also shows 400,
                // not only the stored row.
                Assert.Equal(400, SongManager.Instance.GetSongUserInfo(1).userRecord);
            }
        }

        [Fact]
        public void NoPressesFromTheChapterListEndWithMissesAndRankC()
        {
            using (World world = new World())
            {
                // Nothing pressed: score, money and stars are all zero and the award grid stays
                // empty.
                SuccessPanel panel = PlayFromChapterList(false);
                Assert.Equal("0", Songs.Text(panel, "Info/Score"));
                Assert.Equal("4", Songs.Text(panel, "Info/Miss"));
                Assert.Equal("0", Songs.Text(panel, "Info/Money"));
                Assert.True(Shown(panel, "Level/C"));
                Assert.False(Shown(panel, "Level/SSS"));
                Assert.False(Shown(panel, "Info/StarInfoPanel/Star1/Sprite") || Shown(panel, "Info/StarInfoPanel/Star2/Sprite") || Shown(panel, "Info/StarInfoPanel/Star3/Sprite"));
                Assert.Equal(0, panel.transform.Find("Info/NormalInfo/AwardList/awardGrid").childCount);
                Dictionary<string, object> song = Row("SongUserInfo", SocialPlayer.Name, 1);
                // A SongUserInfo row is still written for song 1, holding a record of 0 and no
                // stars.
                Assert.Equal(0, Convert.ToInt32(song["userRecord"]));
                Assert.False((bool)song["levelStar1"] || (bool)song["levelStar2"] || (bool)song["levelStar3"]);
                Assert.Equal(0L, Convert.ToInt64(Row("_User", SocialPlayer.Name)["star"]));

                // The tally's continue leaves through its animator's closing state.
                Songs.Click(panel, "Info/Tally/ContinueBox");
                Assert.True(FrameLoop.RunUntil(() => FrameLoop.ActiveScene == "MainUIScene" && ChapterSongSelect.Instance != null && ChapterSongSelect.Instance.gameObject.activeInHierarchy, 10f));
            }
        }

        // Hard level 1 is stage 2 (notes at 3, 4.5, 6, 7.5, 9 and 10.5 s): one perfect.
        [Fact]
        public void AHardSongIsRecordedUnderItsOwnLevel()
        {
            using (World world = new World())
            {
                SocialPlayer.LogIn("乐手");
                StartFromChapterList(DifficultyType.Hard);
                Assert.True(FrameLoop.RunUntil(() => FrameLoop.ActiveScene == "GameScene" && GameGlobal.gGameMusic.IsRunning(), 10f));
                PressAt(2.97m);
                Assert.True(FrameLoop.RunUntil(() => StageBattleComponent.Instance.IsGameEnd(), 20f));
                FrameLoop.Run(6f);
                // The hard level is recorded under id 1200001 with 100 for its one perfect, and
                // Assert.Single shows no row for the easy id 1 was written.
                Assert.Equal(100, Convert.ToInt32(Row("SongUserInfo", SocialPlayer.Name, 1200001)["userRecord"]));
                Assert.Single(BmobStore.Current.Table("SongUserInfo"));
            }
        }

        [Fact]
        public void NotEnoughStaminaIsRefused()
        {
            using (World world = new World())
            {
                SocialPlayer.LogIn("乐手");
                // Takes 27 from physical, which leaves the 3 checked below; a play costs 5, so the
                // start is refused.
                Assert.True(LoginManager.Instance.OnUpdateUserInfo(UserInfoType.physical, -27));
                FrameLoop.Run(1f);
                StartFromChapterList();
                FrameLoop.Run(2f);
                // After two seconds the scene is still MainUIScene and the stamina popup is shown
                // instead.
                Assert.Equal("MainUIScene", FrameLoop.ActiveScene);
                Assert.True(PopupInfo.Instance.gameObject.activeInHierarchy);
                Assert.Equal("体力不足", Songs.Text(PopupInfo.Instance, "Popup/PopupName"));
                // Physical is still 3, so nothing was charged, and SongManager.isGoto stays false.
                Assert.Equal(3L, Convert.ToInt64(Row("_User", SocialPlayer.Name)["physical"]));
                Assert.False(SongManager.isGoto);
            }
        }
    }
}
