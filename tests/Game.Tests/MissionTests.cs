/*
 * Drives the mission chain through the client's own screens. Each test seeds a UserTask row at
 * mission 2001 and logs in through RolesTests.LogIn. The test then either completes the mission by
 * play (buying a second role) or by calling MissionManager.MissionCheck directly, opens the
 * mission panel from the home screen's notice, and claims the reward. Assertions compare three
 * views that must stay in step: MissionManager's static fields, the panel and notice labels, and
 * the UserTask and _User rows in BmobStore.
 */
using System.Collections.Generic;
using System.Linq;
using cn.bmob.api;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MissionTests
    {
        const string Panel = "UI Root/MissionPanel/";
        const string Notice = "UI Root/MissionNoticePanel/MissionNoticePanel/";

        /// <summary>
        /// Single throws unless exactly one UserTask row exists, so every read also checks that
        /// completing or rewarding a mission updates the row instead of adding another.
        /// </summary>
        static Dictionary<string, object> Task()
        {
            return BmobStore.Current.Table("UserTask").Single();
        }

        // The row that the player's first start made (TaskUserManager.InitDefaultTaskUser), then the log-in.
        static void LogInOnTheFirstMission(World world, int diamond)
        {
            // Status 0 is the value the row returns to each time a new mission starts, so the
            // player begins with mission 2001 open.
            BmobStore.Current.Insert("UserTask", new Dictionary<string, object>
            {
                { "userName", SocialPlayer.Name }, { "nick", "tester" }, { "curTaskId", "2001" }, { "status", 0L },
            });
            RolesTests.LogIn(world, 0, diamond);
        }

        [Fact]
        public void BuyingASecondRoleCompletesTheFirstMissionItsRewardIsPaidAndTheNextStarts()
        {
            using (World world = new World())
            {
                // 150 diamonds is enough for the role bought later in this test, and the coin
                // balance starts at 0, so any coins come from the reward.
                LogInOnTheFirstMission(world, 150);
                Assert.Equal("2001", MissionManager.mCurMissionID);
                Assert.Equal("拥有2个角色", World.Label(Notice + "MissionDesc/Label"));
                SocialPlayer.Click(Notice + "MissionDescBtn");
                FrameLoop.Run(1f);
                // The player owns one role (1001) of the two this mission asks for.
                Assert.Equal("1 / 2", World.Label(Panel + "MissionInfo/Label/MissionProgress"));
                // Not complete yet: the reward button pays nothing.
                SocialPlayer.Click(Panel + "GetRewardBtn");
                FrameLoop.Run(1f);
                Assert.Equal(0, LoginManager.Instance.userInfo.coin);
                SocialPlayer.Click(Panel + "CloseBtn");

                // Opens the role screen the same way RolesTests.OpenRoles does; the second list
                // item's button then brings up the role buy popup.
                new GameObject("ShowRole", typeof(ShowRole)).SendMessage("OnClick");
                FrameLoop.Run(1f);
                GameObject.Find("_UIManager/UIScene_RoleSystem/PanelContainer/RoleList/ScrollRoot/Grid").transform.GetChild(1).Find("_updateButton").gameObject.SendMessage("OnClick");
                FrameLoop.Run(1f);
                SocialPlayer.Click("UI Root/BuyGoodsPopup/BuyGoods/BuyGoodsInfo/BuyGoodsBuyBtn");
                FrameLoop.Run(3f);
                SocialPlayer.Click("_UIManager/UIScene_RoleSystem/BackBtn");
                FrameLoop.Run(2f);
                Assert.True(MissionManager.mCurMissionState);
                // Completion shows both in the static state flag and as status 2 on the UserTask
                // row.
                Assert.Equal(2L, Task()["status"]);
                // Back on the home screen the notice keeps its text until the next check; its button opens the panel.
                SocialPlayer.Click(Notice + "MissionDescBtn");
                FrameLoop.Run(1f);
                Assert.Equal("2 / 2", World.Label(Panel + "MissionInfo/Label/MissionProgress"));
                SocialPlayer.Click(Panel + "GetRewardBtn");
                FrameLoop.Run(2f);
                // The 500-coin reward reaches both the client's userInfo and the _User row.
                Assert.Equal(500, LoginManager.Instance.userInfo.coin);
                Assert.Equal(500L, BmobStore.Current.Table("_User")[0]["coin"]);
                Assert.Equal("2002", Task()["curTaskId"]);
                Assert.Equal(0L, Task()["status"]);
                // _User.curTaskId holds the chain index and not a mission id: index 1 is 2002, the
                // second mission.
                Assert.Equal("1", BmobStore.Current.Table("_User")[0]["curTaskId"]);
                Assert.Equal("0 / 100", World.Label(Panel + "MissionInfo/Label/MissionProgress"));
                Assert.Equal("一局击中100个音符", World.Label(Notice + "MissionDesc/Label"));
                // A report for another mission or below the target leaves it open.
                MissionManager.Instance.MissionCheck("2006", 20000);
                MissionManager.Instance.MissionCheck("2002", 99);
                Assert.False(MissionManager.mCurMissionState);
                MissionManager.Instance.MissionCheck("2002", 120);
                Assert.True(MissionManager.mCurMissionState);
                SocialPlayer.NoErrors();
            }
        }

        [Fact]
        public void ASecondClickOnTheRewardButtonPaysTheRewardNoMoreThanOnce()
        {
            using (World world = new World())
            {
                LogInOnTheFirstMission(world, 0);
                MissionManager.Instance.MissionCheck("2001", 2);
                SocialPlayer.Click(Notice + "MissionStateBtn");
                GameObject button = GameObject.Find(Panel + "GetRewardBtn");
                // The second OnClick comes only 0.2 s of frames after the first; the single 500
                // coins at the end shows that the reward was paid once.
                button.SendMessage("OnClick");
                FrameLoop.Run(0.2f);
                button.SendMessage("OnClick");
                FrameLoop.Run(2f);
                Assert.Equal(500, LoginManager.Instance.userInfo.coin);
            }
        }
    
        // The chain's last mission rewarded: the player's index points at the chain's end, which the next start reads.
        [Fact]
        public void TheLastRewardSavesTheIndexOfTheChainsEnd()
        {
            using (World world = new World())
            {
                LogInOnTheFirstMission(world, 0);
                // Each report meets the target of the chain's current mission in turn (2001, 2002,
                // 2006), and each reward then moves the chain on.
                foreach (string[] report in new[] { new[] { "2001", "2" }, new[] { "2002", "120" }, new[] { "2006", "20000" } })
                {
                    MissionManager.Instance.MissionCheck(report[0], int.Parse(report[1]));
                    SocialPlayer.Click(Notice + "MissionStateBtn");
                    SocialPlayer.Click(Panel + "GetRewardBtn");
                    FrameLoop.Run(2f);
                }
                // After the last reward, UserTask holds 2000 and the _User index is 3, one past
                // the three missions.
                Assert.Equal("2000", Task()["curTaskId"]);
                Assert.Equal("3", BmobStore.Current.Table("_User")[0]["curTaskId"]);
                Assert.Equal("已全部完成", World.Label(Panel + "MissionInfo/Label/MissionProgress"));
                SocialPlayer.NoErrors();
            }
        }

        [Fact]
        public void AScoreBonusMissionStartsWithTheBonusInWholePercent()
        {
            using (World world = new World())
            {
                LogInOnTheFirstMission(world, 0);
                // A later stretch of the chain: the score bonus mission follows the first.
                MissionManager.Instance.MissionIDList.Insert(1, "2053");
                MissionManager.Instance.MissionCheck("2001", 2);
                SocialPlayer.Click(Notice + "MissionStateBtn");
                SocialPlayer.Click(Panel + "GetRewardBtn");
                FrameLoop.Run(2f);
                Assert.Equal("2053", Task()["curTaskId"]);
                // The progress value is the score bonus times 100, cut to an integer; for example,
                // 0.25 becomes 25 and the label reads "25 / 20". Because the bonus is already at
                // least 20, the mission is complete as soon as it starts.
                int bonus = (int)(CharUpdateManager.Instance.GetEveryTotalScoAdd() * 100);
                Assert.True(bonus >= 20, bonus.ToString());
                Assert.Equal(bonus + " / 20", World.Label(Panel + "MissionInfo/Label/MissionProgress"));
                Assert.True(MissionManager.mCurMissionState);
                SocialPlayer.NoErrors();
            }
        }
    }
}
