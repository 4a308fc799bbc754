/*
 * Drives the activity popup through simulated clicks against the World's store. Helpers seed
 * ActivityInfo rows, open and close the popup from the top bar, and read back which entries
 * ActivityUserInfo records as claimed. Each test works inside its own World, disposed by its using
 * block. The tests cover what a fresh install shows, the login-day rewards, and the beta, level
 * and big-spender pages. They check labels and buttons in the popup as well as coin and diamond,
 * both in LoginManager.Instance.userInfo and in the _User row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using cn.bmob.api;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ActivityTests
    {
        /// <summary>
        /// Path prefix of the popup's content node; every lookup below appends a child path to it,
        /// and Close checks that the whole node has gone.
        /// </summary>
        const string Info = "UI Root/UIManagers/ActivityPopup(Clone)/ActivityInfo/";

        // An activity row as the admin console's activity panel writes it, open from yesterday for a month;
        // like the panel, it replaces the row already held under that id.
        static void Activity(int id, string name, string content)
        {
            Dictionary<string, object> row = new Dictionary<string, object>();
            // The id is stored as a long and read back through Convert.ToInt32, so the lookup
            // below matches rows whose id is held as either int or long.
            row["id"] = (long)id;
            row["name"] = name;
            row["content"] = content;
            row["describe"] = name;
            // Starting a day back and ending thirty days ahead keeps the current time inside the
            // activity's window for the whole test; World.Date gives both values the form the
            // store holds.
            row["beginTime"] = World.Date(DateTime.Now.AddDays(-1));
            row["endTime"] = World.Date(DateTime.Now.AddDays(30));
            Dictionary<string, object> held = BmobStore.Current.Table("ActivityInfo").FirstOrDefault(r => Convert.ToInt32(r["id"]) == id);
            if (held != null)
            {
                // Merging into the held row instead of inserting keeps one row per id, so a test
                // can replace an id the fresh install already seeds, such as 1001.
                BmobStore.Current.Merge("ActivityInfo", (string)held["objectId"], row);
                return;
            }
            BmobStore.Current.Insert("ActivityInfo", row);
        }

        static void Open()
        {
            // One second of frames after the click lets the popup be built and filled before the
            // caller asserts on it.
            SocialPlayer.Click("UI Root/TopBar/ContainerBtn/ActivityBtn");
            FrameLoop.Run(1f);
        }

        static void Close()
        {
            SocialPlayer.Click(Info + "ActivityCloseBtn");
            FrameLoop.Run(1f);
            // Requiring the info node to be gone means the next Open works on a popup built again,
            // not on the one left from before.
            Assert.Null(GameObject.Find(Info));
        }

        static bool Shown(string path)
        {
            // A null answer from Host.Commands.Find means nothing is at that path; the tests use
            // this for claim buttons and done markers that appear or vanish with claim state.
            return Host.Commands.Find(Info + path) != null;
        }

        static string Got(int activity)
        {
            // SingleOrDefault allows at most one claim row per activity, so a duplicate row makes
            // the call throw; itemsGot lists the claimed entry numbers, e.g. "1" after the first
            // claim and "1,2" after the second.
            Dictionary<string, object> row = BmobStore.Current.Table("ActivityUserInfo").SingleOrDefault(r => Convert.ToInt32(r["activityId"]) == activity);
            return row == null ? null : (string)row["itemsGot"];
        }

        [Fact]
        public void OnAFreshInstallTheSeededActivitiesOpenFromTheHomeScreen()
        {
            using (World world = new World())
            {
                World.StartAtHome();
                Open();
                Assert.True(Shown("HelpBtn"));
                // Both dates go through ToShortDateString, so the expected label follows whatever
                // culture the test runs in.
                Assert.Equal("活动时间：" + new DateTime(2016, 1, 1).ToShortDateString() + "--" + new DateTime(2099, 12, 31).ToShortDateString(), World.Label(Info + "ActivityTime"));
                Assert.Equal("X1000", World.Label(Info + "ActivityShowSign/SignItem1/RewardCount"));
                Assert.True(Shown("ActivityShowSign/SignItem1/ReceiveBtn"));
                foreach (string page in new[] { "BetaBtn", "UpgradeBtn", "RegalBtn" })
                {
                    Assert.True(Shown("ActivityBtnScrollView/" + page + "/ActivityBtn"));
                }
                SocialPlayer.Click(Info + "ActivityBtnScrollView/RegalBtn/ActivityBtn");
                // The seeded big-spender activity yields two rows in its grid.
                Assert.Equal(2, GameObject.Find(Info + "ActivityShowRegal/RegalScrollView/RegalGrid").transform.childCount);
                SocialPlayer.NoErrors();
            }
        }

        [Fact]
        public void LoginDaysRewardsAreClaimedOnceEachUpToTheDaysLoggedIn()
        {
            using (World world = new World())
            {
                // Three entries separated by '|'; each starts with its day number and ends with
                // its amount, so day 1 grants 1000 and day 2 grants 10.
                Activity(1001, "累计登录", "1,302001,jinbi,1000|2,302002,zuanshi,10|3,302002,zuanshi,20");
                Dictionary<string, object> log = new Dictionary<string, object>();
                log["userName"] = SocialPlayer.Name;
                log["loginDays"] = 1L;
                // The log already counts one day, last seen yesterday, so today's login makes a
                // second day: items 1 and 2 are offered and item 3 is not.
                log["lastLoginTime"] = World.Date(DateTime.Now.AddDays(-1));
                BmobStore.Current.Insert("LoginLogInfo", log);
                RolesTests.LogIn(world, 0, 0);
                Open();
                const string Sign = "ActivityShowSign/";
                Assert.StartsWith("活动时间：", World.Label(Info + "ActivityTime"));
                Assert.Equal("X1000", World.Label(Info + Sign + "SignItem1/RewardCount"));
                Assert.True(Shown(Sign + "SignItem1/ReceiveBtn") && Shown(Sign + "SignItem2/ReceiveBtn"));
                Assert.False(Shown(Sign + "SignItem3/ReceiveBtn"));
                Assert.Equal("3天", World.Label(Info + Sign + "SignItem3/DayNum"));

                SocialPlayer.Click(Info + Sign + "SignItem1/ReceiveBtn");
                // Two seconds of frames let the claim reach userInfo and the store before the
                // checks.
                FrameLoop.Run(2f);
                // The first entry's 1000 goes to coin, and itemsGot for activity 1001 becomes "1".
                Assert.Equal(1000, LoginManager.Instance.userInfo.coin);
                Assert.Equal("1", Got(1001));
                Assert.True(Shown(Sign + "SignItem1/ReceiveOk"));

                // Opened again: the first day is taken, the second still offered.
                Close();
                Open();
                Assert.False(Shown(Sign + "SignItem1/ReceiveBtn"));
                Assert.True(Shown(Sign + "SignItem1/ReceiveOk"));
                SocialPlayer.Click(Info + Sign + "SignItem2/ReceiveBtn");
                FrameLoop.Run(2f);
                Assert.Equal(10, LoginManager.Instance.userInfo.diamond);
                // The second claim appends its day to give "1,2", while the _User row still holds
                // the first claim's 1000 coins, so the second claim left coin untouched.
                Assert.Equal("1,2", Got(1001));
                Assert.Equal(1000L, BmobStore.Current.Table("_User")[0]["coin"]);
                SocialPlayer.NoErrors();
            }
        }

        [Fact]
        public void EachButtonShowsItsPageAndEachPageKeepsItsRule()
        {
            using (World world = new World())
            {
                Activity(1001, "累计登录", "1,302001,jinbi,1000|2,302002,zuanshi,10|3,302002,zuanshi,20");
                Activity(1002, "公测礼包", "1,302001,jinbi,500|2,302002,zuanshi,5");
                // The last field of each level entry (2 and 5) is the level it needs, which the
                // page compares with the role's level 3.
                Activity(1003, "升级有礼", "1,302002,zuanshi,10,0,0,角色达到2级,0,2|2,302002,zuanshi,50,0,0,角色达到5级,0,5");
                // The big-spender entry's last field, 1000, is the coin gain it needs.
                Activity(1004, "土豪有礼", "1,302002,zuanshi,20,0,0,获得1000金币,1,1000");
                RolesTests.LogIn(world, 0, 0, new Dictionary<string, object>
                {
                    { "userName", SocialPlayer.Name }, { "id", 2002L }, { "level", 3L }, { "grade", 1L },
                });
                Open();
                Assert.True(Shown("ActivityShowSign"));
                // The sign page shows first and has no button of its own in the scroll view.
                Assert.False(Shown("ActivityBtnScrollView/SignBtn/ActivityBtn"));

                // The beta gift: once a day.
                SocialPlayer.Click(Info + "ActivityBtnScrollView/BetaBtn/ActivityBtn");
                Assert.False(Shown("ActivityShowSign"));
                Assert.Equal("500", World.Label(Info + "ActivityShowBeta/GoodsItem1/GoodsCount"));
                SocialPlayer.Click(Info + "ActivityShowBeta/BetaReceiveBtn");
                FrameLoop.Run(2f);
                Assert.Equal(500, LoginManager.Instance.userInfo.coin);
                // One beta claim grants both of its entries: 500 coin and 5 diamonds.
                Assert.Equal(5, LoginManager.Instance.userInfo.diamond);

                // The level gifts: a role at level 3 reaches the first, not the second.
                SocialPlayer.Click(Info + "ActivityBtnScrollView/UpgradeBtn/ActivityBtn");
                Assert.False(Shown("ActivityShowBeta"));
                Transform grid = GameObject.Find(Info + "ActivityShowUpgrade/UpgradeScrollView/UpgradeGrid").transform;
                Assert.Equal(2, grid.childCount);
                // The label is current level over target, 3 against 2, so the first button is
                // enabled while the second row (target 5) stays disabled.
                Assert.Equal("3/2", grid.GetChild(0).Find("UpgradeLevel").GetComponent<UILabel>().text);
                Assert.False(grid.GetChild(1).Find("UpgradeBtn").GetComponent<UIButton>().isEnabled);
                // Grid rows are reached by index, so the click is sent straight to the button's
                // OnClick handler.
                grid.GetChild(0).Find("UpgradeBtn").gameObject.SendMessage("OnClick");
                FrameLoop.Run(2f);
                // 15 is the beta gift's 5 plus this entry's 10.
                Assert.Equal(15, LoginManager.Instance.userInfo.diamond);
                Assert.Equal("1", Got(1003));

                // The big spender gift counts the coins gained while it runs.
                SocialPlayer.Click(Info + "ActivityBtnScrollView/RegalBtn/ActivityBtn");
                Transform regal = GameObject.Find(Info + "ActivityShowRegal/RegalScrollView/RegalGrid").transform;
                // Progress so far is the beta gift's 500 coins against the 1000 target, so the
                // claim button is still off.
                Assert.Equal("500/1000", regal.GetChild(0).Find("RegalLevel").GetComponent<UILabel>().text);
                Assert.False(regal.GetChild(0).Find("RegalBtn").GetComponent<UIButton>().isEnabled);
                // Two gains in one frame both count.
                LoginManager.Instance.OnUpdateUserInfo(UserInfoType.coin, 250);
                LoginManager.Instance.OnUpdateUserInfo(UserInfoType.coin, 250);
                FrameLoop.Run(1f);
                // The row reaching 1000 from 500 shows that both 250 updates were applied and
                // neither was lost.
                Assert.Equal(1000L, BmobStore.Current.Table("_User")[0]["coin"]);

                // Opened again: what was claimed stays claimed.
                Close();
                Open();
                SocialPlayer.Click(Info + "ActivityBtnScrollView/BetaBtn/ActivityBtn");
                // Reopening the same day shows the beta gift as taken, so only its done marker
                // remains.
                Assert.False(Shown("ActivityShowBeta/BetaReceiveBtn"));
                Assert.True(Shown("ActivityShowBeta/BetaReceiveOk"));
                SocialPlayer.Click(Info + "ActivityBtnScrollView/UpgradeBtn/ActivityBtn");
                grid = GameObject.Find(Info + "ActivityShowUpgrade/UpgradeScrollView/UpgradeGrid").transform;
                Assert.True(grid.GetChild(0).Find("UpgradeOk").gameObject.activeSelf);
                Assert.False(grid.GetChild(0).Find("UpgradeBtn").gameObject.activeSelf);
                SocialPlayer.Click(Info + "ActivityBtnScrollView/RegalBtn/ActivityBtn");
                regal = GameObject.Find(Info + "ActivityShowRegal/RegalScrollView/RegalGrid").transform;
                // The two 250 gains bring progress to 1000/1000, which enables the claim.
                Assert.Equal("1000/1000", regal.GetChild(0).Find("RegalLevel").GetComponent<UILabel>().text);
                regal.GetChild(0).Find("RegalBtn").gameObject.SendMessage("OnClick");
                FrameLoop.Run(2f);
                // 35 is the earlier 15 plus this entry's 20.
                Assert.Equal(35, LoginManager.Instance.userInfo.diamond);
                Assert.Equal("1", Got(1004));
                SocialPlayer.NoErrors();
            }
        }
    }
}
