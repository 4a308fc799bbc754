/*
 * Drives whole client start-ups against the in-memory Bmob store and checks what each leaves
 * behind: the home screen labels, the stored _User, RoleInfo and LoginLogInfo rows, and the lock
 * table. Each test builds a World, which resets the frame loop and the store, then calls StartGame
 * and steps frames until the home screen shows or a time limit passes. AtHome is the shared finish
 * line. Rows reads a table straight from the store, and Lock seeds a ban row before start-up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using cn.bmob.api;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        const string Bar = "UI Root/TopBar/";

        /// <summary>
        /// The home screen counts as reached only when the main scene is active and the top bar's
        /// role name label holds text.
        /// </summary>
        static bool AtHome()
        {
            return FrameLoop.ActiveScene == "MainUIScene" && !string.IsNullOrEmpty(World.Label(Bar + "PlayerInfo/RoleName"));
        }

        static List<Dictionary<string, object>> Rows(string table)
        {
            return BmobStore.Current.Table(table);
        }

        /// <summary>
        /// Writes a lock row for this device whose window is the seven days ending at end; with end
        /// set to yesterday, the window runs from eight days ago to yesterday and is already over.
        /// </summary>
        static void Lock(bool permanent, DateTime end)
        {
            Dictionary<string, object> row = new Dictionary<string, object>();
            row["userName"] = SystemInfo.deviceUniqueIdentifier;
            row["isPermanent"] = permanent;
            row["lockBeginTime"] = World.Date(end.AddDays(-7));
            row["lockEndTime"] = World.Date(end);
            BmobStore.Current.Insert("LockUserInfo", row);
        }

        [Fact]
        public void FirstStartRegistersTheDeviceAndShowsTheHomeScreen()
        {
            using (World world = new World())
            {
                world.StartGame();
                FrameLoop.Step();
                Assert.Equal("正在加载游戏...", World.Label("UI Root/warmLabel"));
                // RunUntil returns false if AtHome has not held within the 120 limit, so a stalled
                // login fails here.
                Assert.True(FrameLoop.RunUntil(AtHome, 120f));
                FrameLoop.Run(1f);

                Dictionary<string, object> user = Rows("_User").Single();
                Assert.Equal(SystemInfo.deviceUniqueIdentifier, user["username"]);
                UserInfo info = LoginManager.Instance.userInfo;
                Assert.Equal(user["nickname"], info.nickName);
                Assert.Equal(info.nickName, World.Label(Bar + "PlayerInfo/RoleName"));
                Assert.Equal("30", World.Label(Bar + "PhysicalBG/PhysicalNum"));
                Assert.Equal(info.coin.ToString(), World.Label(Bar + "CoinBG/CoinNum"));
                Assert.Equal(info.diamond.ToString(), World.Label(Bar + "DiamondBG/DiamondNum"));
                Assert.NotNull(GameObject.Find("UI Root/UIManagers/ManiInterfaceUI(Clone)/ExhibitionWindow/FerrModeItemBtn"));
                Assert.Equal("拥有2个角色", World.Label("UI Root/MissionNoticePanel/MissionNoticePanel/MissionDesc/Label"));
                Assert.Equal(3, Rows("RoleInfo").Count);
                // A first start records exactly one login log row with loginDays at 1; the
                // next-day test expects the same row at 2.
                Assert.Equal(1L, Convert.ToInt64(Rows("LoginLogInfo").Single()["loginDays"]));
                Assert.Empty(FrameLoop.Errors);
            }
        }

        [Fact]
        public void NextDayStartLogsTheSamePlayerInAndCountsTheDay()
        {
            using (World world = new World())
            {
                world.StartGame();
                // Also waiting for the login log row makes sure the first session has stored its
                // day before the reset below.
                Assert.True(FrameLoop.RunUntil(() => AtHome() && Rows("LoginLogInfo").Count == 1, 120f));
                string nick = LoginManager.Instance.userInfo.nickName;

                // The frame loop and store are reset here, yet the assertions below expect the
                // first session's rows to still be there.
                FrameLoop.Reset();
                BmobStore.Reset();
                BmobStore.Clock = () => DateTime.Now.AddDays(1);
                try
                {
                    world.StartGame();
                    Assert.True(FrameLoop.RunUntil(AtHome, 120f));
                    FrameLoop.Run(1f);
                }
                finally
                {
                    // The clock is restored even on failure, because tests run one after another
                    // in one process and would inherit the shifted date.
                    BmobStore.Clock = () => DateTime.Now;
                }
                Assert.False(LoginManager.Instance.isFirstLogin);
                Assert.Equal(nick, World.Label(Bar + "PlayerInfo/RoleName"));
                Assert.Single(Rows("_User"));
                Assert.Equal(3, Rows("RoleInfo").Count);
                Assert.Equal(2L, Convert.ToInt64(Rows("LoginLogInfo").Single()["loginDays"]));
            }
        }

        [Fact]
        public void AppNewerThanTheServersLatestVersionStartsWithoutTheUpdatePrompt()
        {
            using (World world = new World())
            {
                string version = Application.version;
                // Version strings compare as "1.10" before "1.9" by character, but component by
                // component 10 is greater than 9, so the test expects no update prompt.
                Rows("AndroidVersion").ForEach(r => r["latestVersion"] = "1.9");
                Application.version = "1.10";
                try
                {
                    world.StartGame();
                    Assert.True(FrameLoop.RunUntil(AtHome, 120f), "1.10 is held older than 1.9: " + FrameLoop.ActiveScene);
                }
                finally
                {
                    Application.version = version;
                }
            }
        }

        [Fact]
        public void ABuildForTheReviewLogsInWithItsAccount()
        {
            using (World world = new World())
            {
                world.StartGame();
                FrameLoop.Step();
                // The flag is set after the first frame and before the wait, and the stored user
                // is then expected to carry the GDJ account name instead of the device identifier.
                LoginManager.Instance.isApplyForGDJ = true;
                Assert.True(FrameLoop.RunUntil(AtHome, 120f));
                Assert.Equal(LoginManager.GDJ_Account_1, Rows("_User").Single()["username"]);
            }
        }

        [Fact]
        public void PermanentLockStopsTheLogin()
        {
            using (World world = new World())
            {
                // The lock ended yesterday, but isPermanent keeps it in force.
                Lock(true, DateTime.Now.AddDays(-1));
                world.StartGame();
                Assert.True(FrameLoop.RunUntil(() => World.Label("UI Root/warmLabel") == "抱歉您的账号已被禁用！", 30f));
                // Ten more units of run time confirm that the client stays on the start scene
                // instead of moving on later.
                FrameLoop.Run(10f);
                Assert.Equal("StartScene", FrameLoop.ActiveScene);
                Assert.Empty(Rows("_User"));
                Assert.Single(Rows("LockUserInfo"));
            }
        }

        [Fact]
        public void ExpiredLockIsDeletedAndTheLoginGoesOn()
        {
            using (World world = new World())
            {
                // A non-permanent lock whose end has passed is removed during start-up, and
                // registration then proceeds.
                Lock(false, DateTime.Now.AddDays(-1));
                world.StartGame();
                Assert.True(FrameLoop.RunUntil(AtHome, 120f));
                Assert.Empty(Rows("LockUserInfo"));
                Assert.Single(Rows("_User"));
            }
        }
    }
}
