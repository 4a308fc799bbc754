/*
 * Checks the notice panel. Notices seeded in NoticeInfo are shown ordered by their index. Closing
 * the panel writes PlayerPrefs key NoticeShowInfo as the short date followed by "|0" when the
 * today toggle was clicked, or "|1" otherwise. LoginManager.IsShowAbleToday reflects that value.
 * The last test checks that reopening the notice leaves the user centre panel open.
 */
using System;
using System.Collections.Generic;
using cn.bmob.api;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class NoticeTests
    {
        const string Panel = "UI Root/UIManagers/NoticePanel(Clone)";

        static void Notice(int index, string content)
        {
            Dictionary<string, object> row = new Dictionary<string, object>();
            // index is stored as a long, like the other numeric columns these tests seed.
            row["index"] = (long)index;
            row["content"] = content;
            BmobStore.Current.Insert("NoticeInfo", row);
        }

        [Fact]
        public void NoticesShowAndClosingWithTheTodayToggleStoresTheDay()
        {
            using (World world = new World())
            {
                // The notices are inserted out of index order, so the joined text
                // "1.First\n2.Second" shows the panel sorts by index and not by insertion.
                Notice(2, "Second");
                Notice(1, "First");
                SocialPlayer.LogIn("Me");
                Assert.True(LoginManager.Instance.IsShowAbleToday());

                UIManagers.Instance.OpenUI(UIType.NoticePanel);
                FrameLoop.Run(1f);
                Assert.Equal("1.First\n2.Second", World.Label(Panel + "/Info/NoticeWindow/NoticeArea"));

                // The toggle is clicked before CloseBtn because the stored flag is written when
                // the panel closes.
                SocialPlayer.Click(Panel + "/Info/TodayShowToggle");
                SocialPlayer.Click(Panel + "/Info/CloseBtn");
                Assert.Null(Host.Commands.Find(Panel));
                // The expected value uses DateTime.Now's short date, the same format the stored
                // value starts with.
                Assert.Equal(DateTime.Now.ToShortDateString() + "|0", PlayerPrefs.GetString("NoticeShowInfo"));
                Assert.True(LoginManager.Instance.isNoticeShowed);
                Assert.False(LoginManager.Instance.IsShowAbleToday());

                // Opened again the same day, it closes itself.
                UIManagers.Instance.OpenUI(UIType.NoticePanel);
                FrameLoop.Run(1f);
                Assert.Null(Host.Commands.Find(Panel));
                SocialPlayer.NoErrors();
            }
        }

        [Fact]
        public void ClosingWithoutTheToggleKeepsTheDayShowable()
        {
            using (World world = new World())
            {
                Notice(1, "First");
                SocialPlayer.LogIn("Me");
                UIManagers.Instance.OpenUI(UIType.NoticePanel);
                FrameLoop.Run(1f);
                SocialPlayer.Click(Panel + "/Info/CloseBtn");
                Assert.Equal(DateTime.Now.ToShortDateString() + "|1", PlayerPrefs.GetString("NoticeShowInfo"));
                Assert.True(LoginManager.Instance.IsShowAbleToday());
                SocialPlayer.NoErrors();
            }
        }
    
        [Fact]
        public void OpeningTheNoticeAgainLeavesTheUserCentreOpen()
        {
            using (World world = new World())
            {
                Notice(1, "First");
                SocialPlayer.LogIn("Me");
                // The user centre is opened first, so the check below shows that closing and
                // reopening the notice over it leaves it in place.
                UIManagers.Instance.OpenUI(UIType.UserCenterPanel);
                UIManagers.Instance.OpenUI(UIType.NoticePanel);
                FrameLoop.Run(1f);
                SocialPlayer.Click(Panel + "/Info/CloseBtn");
                FrameLoop.Run(1f);
                UIManagers.Instance.OpenUI(UIType.NoticePanel);
                FrameLoop.Run(2f);
                Assert.NotNull(Host.Commands.Find(Panel));
                Assert.NotNull(Host.Commands.Find("UI Root/UIManagers/UserCenterPanel(Clone)"));
                SocialPlayer.NoErrors();
            }
        }
    }
}
