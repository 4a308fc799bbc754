// Fight-song mode from the home screen: regions and slots, pass and seize into the battle, the calls
// the result screen makes after it, the failed seize and its panel, and the held slot's output.
using System;
using System.Collections.Generic;
using System.Linq;
using cn.bmob.api;
using cn.bmob.io;
using FormulaBase;
using GameLogic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class FightSongTests
    {
        const string Me = SocialPlayer.Name;
        /// <summary>
        /// Path of the home screen's fight-song button; the held-output test appends its child
        /// paths to it.
        /// </summary>
        const string ModeButton = "UI Root/UIManagers/ManiInterfaceUI(Clone)/ExhibitionWindow/FightSongModeItemBtn";

        /// <summary>
        /// Unlike BattleTests' Row, this returns null when no row matches (FirstOrDefault) and
        /// reads only userName, so tests can poll for a row to appear or assert that it is absent.
        /// </summary>
        static Dictionary<string, object> Row(string table, string user, int id)
        {
            return BmobStore.Current.Table(table).FirstOrDefault(r => (string)r["userName"] == user && Convert.ToInt32(r["id"]) == id);
        }

        // A new player at home (slot 57 unlocked at the first login); passed slot 57 when asked, and slot 57
        // held by a rival with this score; the manager reads the rows again as the regions do.
        static void Start(bool passed, int rivalScore)
        {
            // Both fields are static and keep their values from one test to the next, so they are
            // reset before the world starts; with nowRegion 3 the popup's region label reads C.
            FightSongManager.isFSGoto = false;
            FightSongManager.nowRegion = 3;
            World.StartAtHome();
            // The first login creates the slot-57 row; the test waits for it before editing it.
            Assert.True(FrameLoop.RunUntil(() => Row("FightSongUser", Me, 57) != null, 10f));
            if (passed)
            {
                // Merge sets only isPass on the row found by its objectId.
                BmobStore.Current.Merge("FightSongUser", (string)Row("FightSongUser", Me, 57)["objectId"], new Dictionary<string, object> { { "isPass", true } });
            }
            if (rivalScore > 0)
            {
                // The rival gets both a FightSong row, whose nick and score the slot shows, and
                // its own FightSongUser row marked as occupying.
                BmobStore.Current.Insert("FightSong", new Dictionary<string, object> { { "id", 57L }, { "userName", "rival" }, { "userNick", "对手" },
                    { "roleId", 1001L }, { "equipId", 0L }, { "score", (long)rivalScore }, { "isOccupy", true }, { "beginTime", World.Date(DateTime.Now) } });
                BmobStore.Current.Insert("FightSongUser", new Dictionary<string, object> { { "id", 57L }, { "userName", "rival" }, { "isPass", true },
                    { "isOccupy", true }, { "isRobbed", false }, { "award", 0L }, { "roundAward", 5L }, { "awardLimit", 100L }, { "lastTime", World.Date(DateTime.Now) } });
            }
            // Fight-song info is fetched first and user info only in its callback; the loop then
            // runs a second so both replies are in.
            FightSongManager.Instance.GetAllFightSongInfoByCloud(() => FightSongManager.Instance.GetAllFightSongUserInfoByCloud());
            FrameLoop.Run(1f);
        }

        static void OpenMode()
        {
            SocialPlayer.Click(ModeButton);
            FrameLoop.Run(1f);
            Assert.True(FightSongModePopup.Instance != null && FightSongModePopup.Instance.gameObject.activeInHierarchy);
            SocialPlayer.NoErrors();
        }

        static FightSongItem Slot(int id)
        {
            // Slots are found by the number on their label, not by order; First throws when no
            // slot shows that number.
            return UnityEngine.Object.FindObjectsOfType<FightSongItem>().First(i => i.transform.Find("ShowObject/ItemNumBg/ItemNum").GetComponent<UILabel>().text == id.ToString());
        }

        static Transform Popup(string path)
        {
            return FightSongModePopup.Instance.transform.Find("FightSongItemPopup/" + path);
        }

        static string Text(string path)
        {
            return Popup(path).GetComponent<UILabel>().text;
        }

        static void Click(Component c)
        {
            // SendMessage calls the object's OnClick as a click would; half a second then lets the
            // popup update.
            c.gameObject.SendMessage("OnClick");
            FrameLoop.Run(0.5f);
        }

        // Clicks the popup's button, then plays stage 1 (notes at 3, 5, 7, 9 s), pressing every note when asked.
        static void Battle(string button, StageMode mode, bool play)
        {
            // The popup button sets isFSGoto before the scene changes, so it is checked straight
            // after the click.
            Click(Popup(button));
            Assert.True(FightSongManager.isFSGoto);
            Assert.True(FrameLoop.RunUntil(() => FrameLoop.ActiveScene == "GameScene" && GameGlobal.gGameMusic.IsRunning(), 10f));
            // Both the stage mode and fight id 57 are checked, which tells a pass from a seize.
            Assert.Equal(mode, StageBattleComponent.Instance.stageMode);
            Assert.Equal(57, StageBattleComponent.Instance.currentFightId);
            // The four note times are walked whether or not Space is pressed, and FrameLoop.Step
            // runs each time either way.
            foreach (decimal at in new decimal[] { 2.97m, 4.97m, 6.97m, 8.97m })
            {
                Assert.True(FrameLoop.RunUntil(() => GameGlobal.gGameMusic.GetMusicTime() >= at, 20f));
                if (play)
                {
                    Input.PressKey(KeyCode.Space);
                }
                FrameLoop.Step();
            }
            Assert.True(FrameLoop.RunUntil(() => StageBattleComponent.Instance.IsGameEnd(), 20f));
        }

        static void BackToMode(Action leave)
        {
            // leave is the panel's way out; afterwards the mode popup must be shown again and
            // isFSGoto cleared.
            leave();
            Assert.True(FrameLoop.RunUntil(() => FrameLoop.ActiveScene == "MainUIScene" && FightSongModePopup.Instance != null, 20f));
            FrameLoop.Run(1f);
            Assert.True(FightSongModePopup.Instance.gameObject.activeInHierarchy);
            Assert.False(FightSongManager.isFSGoto);
            SocialPlayer.NoErrors();
        }

        // The result screen after its opening animation (it makes the mode's calls as it shows its info).
        static SuccessPanel Result()
        {
            // Result and Failed each assert that the other panel is absent, so a test fails when
            // the outcome goes the other way.
            FrameLoop.Run(6f);
            Assert.Null(OccupyFailPanel.Instance);
            Assert.True(SuccessPanel.Instance != null && SuccessPanel.Instance.gameObject.activeInHierarchy);
            SocialPlayer.NoErrors();
            return SuccessPanel.Instance;
        }

        static OccupyFailPanel Failed()
        {
            // Three seconds here, against Result's six.
            FrameLoop.Run(3f);
            Assert.Null(SuccessPanel.Instance);
            Assert.True(OccupyFailPanel.Instance != null && OccupyFailPanel.Instance.gameObject.activeInHierarchy);
            SocialPlayer.NoErrors();
            return OccupyFailPanel.Instance;
        }

        [Fact]
        public void RegionsShowHoldersAndLockedSlots()
        {
            using (new World())
            {
                // Slot 57 not passed, held by a rival with 300.
                Start(false, 300);
                OpenMode();
                Assert.Equal("C", FightSongModePopup.Instance.transform.Find("FightSongOther/listShowBg/ListNum").GetComponent<UILabel>().text);
                // All 57 slot items are built; slot 57 is unlocked, 56 is locked, and the locked
                // slot's name label shows its number.
                Assert.Equal(57, UnityEngine.Object.FindObjectsOfType<FightSongItem>().Length);
                Assert.False(Slot(57).transform.Find("LockBig").gameObject.activeSelf);
                Assert.Equal("对手", Slot(57).transform.Find("UserInfoBg/UserName").GetComponent<UILabel>().text);
                Assert.True(Slot(56).transform.Find("LockBig").gameObject.activeSelf);
                Assert.Equal("56", Slot(56).transform.Find("UserInfoBg/UserName").GetComponent<UILabel>().text);

                // The first login's row carries real times (UnlockFightSong).
                Dictionary<string, object> mine = Row("FightSongUser", Me, 57);
                // Only the year prefix of each iso time is compared with now.
                Assert.StartsWith(DateTime.Now.ToString("yyyy-"), (string)((Dictionary<string, object>)mine["lastTime"])["iso"]);
                Assert.StartsWith(DateTime.Now.ToString("yyyy-"), (string)((Dictionary<string, object>)mine["endTime"])["iso"]);
                Assert.Equal(5L, Convert.ToInt64(mine["roundAward"]));

                // Slot 57's popup: target 100, holder 对手 with 300, and with the slot not passed
                // the seize button is disabled.
                Click(Slot(57));
                Assert.Equal("57", Text("ItemNum"));
                Assert.Equal("100", Text("ScoreAndPrestigeInit/TargetScore"));
                Assert.Equal("对手", Text("UserSeizeInit/SeizeName"));
                Assert.Equal("300", Text("UserSeizeInit/SeizeScore"));
                Assert.False(Popup("UserSeizeInit/SeizeBtn").GetComponent<UIButton>().isEnabled);

                // The locked slot shows its unlock text and, having no holder, 无 as the seize
                // name.
                Click(Slot(56));
                Assert.True(Popup("LockFightSong").gameObject.activeSelf);
                Assert.Equal("通关57号区域解锁", Text("LockFightSong/Tgqy"));
                Assert.Equal("无", Text("UserSeizeInit/SeizeName"));
                SocialPlayer.NoErrors();
            }
        }

        [Fact]
        public void PassUnlocksTheNextSlotAndReturnsToTheMode()
        {
            using (new World())
            {
                // A rival score of 0 makes Start skip both rival inserts.
                Start(false, 0);
                OpenMode();
                Click(Slot(57));
                Battle("ScoreAndPrestigeInit/PassThroughBtn", StageMode.Pass, true);
                // Stamina is charged on entering the battle: 30 down to 25.
                Assert.Equal(25, LoginManager.Instance.userInfo.physical);
                // Prestige is read before the result screen so the 10 it grants can be checked
                // afterwards.
                long prestige = Convert.ToInt64(Home.UserRow()["prestige"]);

                SuccessPanel panel = Result();
                Assert.Equal("100", Songs.Text(panel, "Info/PassInfo/targetScore"));
                Assert.Equal("10", Songs.Text(panel, "Info/PassInfo/Award/prestigeLabel"));
                // The pass creates slot 56's row, so the test polls until it appears.
                Assert.True(FrameLoop.RunUntil(() => Row("FightSongUser", Me, 56) != null, 10f));
                Assert.Equal(true, Row("FightSongUser", Me, 57)["isPass"]);
                Assert.Equal(false, Row("FightSongUser", Me, 56)["isPass"]);
                Assert.Equal(prestige + 10, Convert.ToInt64(Home.UserRow()["prestige"]));

                BackToMode(() => Songs.Click(panel, "ContinueBtn"));
                // Passing 57 unlocks 56 only; 55 stays locked.
                Assert.False(Slot(56).transform.Find("LockBig").gameObject.activeSelf);
                Assert.True(Slot(55).transform.Find("LockBig").gameObject.activeSelf);
            }
        }

        [Fact]
        public void PassBelowTheTargetShowsTheFailPanel()
        {
            using (new World())
            {
                Start(false, 0);
                OpenMode();
                Click(Slot(57));
                // No presses, so the score stays below the target of 100.
                Battle("ScoreAndPrestigeInit/PassThroughBtn", StageMode.Pass, false);
                OccupyFailPanel panel = Failed();
                Assert.Equal("100", panel.targetScoreLabel.text);
                Assert.Equal(false, Row("FightSongUser", Me, 57)["isPass"]);
                // No row for 56: a failed pass unlocks nothing.
                Assert.Null(Row("FightSongUser", Me, 56));
            }
        }

        [Fact]
        public void SeizeTakesTheSlotFromItsHolder()
        {
            using (new World())
            {
                // Passed, and a rival holding the slot with 50.
                Start(true, 50);
                OpenMode();
                Click(Slot(57));
                Assert.Equal("抢占", Text("UserSeizeInit/SeizeBtn/Label"));
                Battle("UserSeizeInit/SeizeBtn", StageMode.Occupy, true);

                SuccessPanel panel = Result();
                // The result shows the holder's 50 that was beaten.
                Assert.Equal("50", Songs.Text(panel, "Info/OccupyInfo/occupyScore"));
                // currentFightSongId is polled because it changes only after the result screen's
                // calls.
                Assert.True(FrameLoop.RunUntil(() => LoginManager.Instance.userInfo.currentFightSongId == 57, 10f));
                // Single: the FightSong table still has one row, now Me's with 400 (four perfects
                // of 100).
                Dictionary<string, object> place = BmobStore.Current.Table("FightSong").Single();
                Assert.Equal(Me, place["userName"]);
                Assert.Equal(400L, Convert.ToInt64(place["score"]));
                Assert.Equal(true, Row("FightSongUser", Me, 57)["isOccupy"]);
                // The rival's row loses isOccupy and gains isRobbed.
                Assert.Equal(false, Row("FightSongUser", "rival", 57)["isOccupy"]);
                Assert.Equal(true, Row("FightSongUser", "rival", 57)["isRobbed"]);
                Assert.Equal(57L, Convert.ToInt64(Home.UserRow()["currentFightSongId"]));

                BackToMode(() => Songs.Click(panel, "ContinueBtn"));
                Assert.Equal(LoginManager.Instance.userInfo.nickName, Slot(57).transform.Find("UserInfoBg/UserName").GetComponent<UILabel>().text);
            }
        }

        [Fact]
        public void FailedSeizeKeepsTheHolderAndOffersRetryOrBack()
        {
            using (new World())
            {
                // Rival at 500, above the 400 that hitting every note scores.
                Start(true, 500);
                OpenMode();
                Click(Slot(57));
                Battle("UserSeizeInit/SeizeBtn", StageMode.Occupy, true);

                // 400 does not beat the holder's 500: the fail panel, and the slot stays the holder's.
                OccupyFailPanel panel = Failed();
                // The fail panel shows the slot, the holder's 500 to beat and the player's 400.
                Assert.Equal("57号区域", panel.danceId2.text);
                Assert.Equal("500", panel.targetScoreLabel.text);
                Assert.Equal("400", panel.scoreLabel.text);
                Assert.Equal("rival", BmobStore.Current.Table("FightSong").Single()["userName"]);
                Assert.Equal(false, Row("FightSongUser", Me, 57)["isOccupy"]);
                Assert.Equal(0L, Convert.ToInt64(Home.UserRow()["currentFightSongId"]));

                // Retry costs stamina and plays again; back returns to the mode.
                Click(panel.continueBtn);
                Assert.True(FrameLoop.RunUntil(() => GameGlobal.gGameMusic.IsRunning() && !StageBattleComponent.Instance.IsGameEnd(), 10f));
                // After the retry click, stamina goes from 25 to 20 both in memory and in the user
                // row.
                Assert.Equal(20, LoginManager.Instance.userInfo.physical);
                Assert.Equal(20L, Convert.ToInt64(Home.UserRow()["physical"]));
                // No Battle call for the retry, so nothing is pressed and the second score is 0.
                Assert.True(FrameLoop.RunUntil(() => StageBattleComponent.Instance.IsGameEnd(), 30f));
                panel = Failed();
                Assert.Equal("0", panel.scoreLabel.text);
                BackToMode(() => Click(panel.backBtn));
                Assert.Equal("对手", Slot(57).transform.Find("UserInfoBg/UserName").GetComponent<UILabel>().text);
                Assert.Equal("rival", BmobStore.Current.Table("FightSong").Single()["userName"]);
            }
        }

        [Fact]
        public void HeldSlotOutputIsCollectedOnce()
        {
            using (new World())
            {
                // Passed and no rival, so slot 57 starts without a holder.
                Start(true, 0);
                // Slot 57 (5 coins a 120-s round, up to 100) held for 250 s: two rounds.
                BmobStore.Current.Merge("FightSongUser", (string)Row("FightSongUser", Me, 57)["objectId"], new Dictionary<string, object>
                    { { "isOccupy", true }, { "lastTime", World.Date(DateTime.Now.AddSeconds(-250)) } });
                // Sets the current slot, then waits until the user row shows 57 before reading its
                // output.
                FightSongManager.Instance.SetCurrentFightSongId(57);
                Assert.True(FrameLoop.RunUntil(() => Convert.ToInt64(Home.UserRow()["currentFightSongId"]) == 57, 10f));
                FightSongModeItemBtn button = GameObject.Find(ModeButton).GetComponent<FightSongModeItemBtn>();
                // UpdateInfo is the callback that refreshes the button's output label.
                FightSongManager.Instance.GetCurrentFightSongUser(button.UpdateInfo);
                FrameLoop.Run(1f);
                // 250 s at 120 s a round is two whole rounds, 2 × 5 = 10 of the limit 100.
                Assert.Equal("10/100", GameObject.Find(ModeButton + "/OutGoodsInfo/OutGoodsCount").GetComponent<UILabel>().text);
                long coin = Convert.ToInt64(Home.UserRow()["coin"]);

                // Collecting adds the 10 coins, sets the row's award to 0 and shows 0/100.
                SocialPlayer.Click(ModeButton + "/OutGoodsInfo/OutGoodsBtn");
                FrameLoop.Run(2f);
                Assert.Equal(coin + 10, Convert.ToInt64(Home.UserRow()["coin"]));
                Assert.Equal(0L, Convert.ToInt64(Row("FightSongUser", Me, 57)["award"]));
                Assert.Equal("0/100", GameObject.Find(ModeButton + "/OutGoodsInfo/OutGoodsCount").GetComponent<UILabel>().text);

                // A second click adds nothing: coin stays at its first total plus 10.
                SocialPlayer.Click(ModeButton + "/OutGoodsInfo/OutGoodsBtn");
                FrameLoop.Run(2f);
                Assert.Equal(coin + 10, Convert.ToInt64(Home.UserRow()["coin"]));
                SocialPlayer.NoErrors();
            }
        }
    }
}
