/*
 * Exercises the settings panel inside a fresh World per test: it opens the panel through
 * UIManagers, clicks widgets by scene path through SocialPlayer, advances time with FrameLoop, and
 * then checks globals, log lines and BmobStore tables. Active and Redeem are shared helpers;
 * Redeem drives the code-redemption dialog and returns its message. The code test seeds award and
 * code records first, then redeems in an order where later messages depend on the earlier
 * successful claim.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using cn.bmob.api;
using GameLogic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// Ends in a slash so child paths can be appended directly; the clone suffix matches the
        /// instantiated panel.
        /// </summary>
        const string Panel = "UI Root/UIManagers/SettingPanel(Clone)/";

        static bool Active(string path)
        {
            // Uses the same Host.Commands lookup as SocialPlayer.Click, so an object counts as
            // active exactly when the click command could reach it.
            return Host.Commands.Find(path) != null;
        }

        static string Redeem(string code)
        {
            // Sets the UIInput's value directly instead of typing, then presses the get button.
            GameObject.Find(Panel + "Info/CodeInput").GetComponent<UIInput>().value = code;
            SocialPlayer.Click(Panel + "Info/GetBtn");
            // Two seconds of frames let the lookup complete before the warning dialog's label is
            // read.
            FrameLoop.Run(2f);
            string msg = World.Label(Panel + "Info/CodeWarm/Info/msgLabel");
            // The message is read first, then the dialog is dismissed so the next call starts from
            // the input field again.
            SocialPlayer.Click(Panel + "Info/CodeWarm/Info/OkBtn");
            return msg;
        }

        [Fact]
        public void MusicAndSoundSwitchesHelpAndClose()
        {
            using (World world = new World())
            {
                SocialPlayer.LogIn("Me");
                UIManagers.Instance.OpenUI(UIType.SettingPanel);
                FrameLoop.Run(1f);
                // The Bg child shows only while music is off, so it is absent on a fresh open.
                Assert.False(Active(Panel + "Info/MusicSwitch/Bg"));

                SocialPlayer.Click(Panel + "Info/MusicSwitch");
                SocialPlayer.Click(Panel + "Info/SoundSwitch");
                // One click on each switch turns both states off; the second pair of clicks below
                // turns them back on, so each switch toggles.
                Assert.False(GameGlobal.GameMusicState);
                Assert.False(GameGlobal.GameSoundState);
                Assert.True(Active(Panel + "Info/MusicSwitch/Bg"));
                // Turning music off stops the AudioSource on GameInit.
                Assert.False(GameObject.Find("GameInit").GetComponent<AudioSource>().isPlaying);
                SocialPlayer.Click(Panel + "Info/MusicSwitch");
                SocialPlayer.Click(Panel + "Info/SoundSwitch");
                Assert.True(GameGlobal.GameMusicState);
                Assert.True(GameGlobal.GameSoundState);

                SocialPlayer.Click(Panel + "Info/HelpBtn");
                Assert.True(Active(Panel + "HelpPanel/HelpText"));
                SocialPlayer.Click(Panel + "HelpPanel/CloseBtn");
                // Half a second lets the help panel finish closing before its absence is checked.
                FrameLoop.Run(0.5f);
                Assert.False(Active(Panel + "HelpPanel"));

                SocialPlayer.Click(Panel + "Info/CloseBtn");
                FrameLoop.Run(1f);
                Assert.False(Active(Panel));
                // Fails with the first exception recorded inside frames, which plain asserts would
                // not see.
                SocialPlayer.NoErrors();
            }
        }

        // The hidden test purchase button, shown as a test build would show it.
        [Fact]
        public void TestPurchaseAnswersNotBoughtUnlessTheStorePays()
        {
            using (World world = new World())
            {
                SocialPlayer.LogIn("Me");
                UIManagers.Instance.OpenUI(UIType.SettingPanel);
                FrameLoop.Run(1f);
                // transform.Find reaches the inactive child that GameObject.Find cannot, and
                // activating it lets the click command find it.
                GameObject.Find(Panel + "Info").transform.Find("testIAPBtn").gameObject.SetActive(true);
                SocialPlayer.Click(Panel + "Info/testIAPBtn");
                // Without payment, the click logs the failure line for item a000; wrapping the
                // same click in BillingTests.Paid yields the success line.
                Assert.Contains("OnBuyTestComplete>>> 购买失败:a000", Debug.Lines);
                BillingTests.Paid(() => SocialPlayer.Click(Panel + "Info/testIAPBtn"));
                Assert.Contains("OnBuyTestComplete>>> 购买成功:a000", Debug.Lines);
            }
        }

        [Fact]
        public void AdminCodeGrantsItsPackOnceAndBadCodesGetTheirMessages()
        {
            using (World world = new World())
            {
                // Kept to compare the in-memory coin count with the stored row.
                UserInfo me = SocialPlayer.LogIn("Me");
                // What the admin console's award and code pages store.
                AwardInfo pack = new AwardInfo();
                pack.id = 1;
                pack.name = "新手礼包";
                // Entries are separated by "|" and each one is an item id and a count; the asserts
                // below expect 100 coins and 20 diamonds from this pack.
                pack.content = "302001,100|302002,20";
                pack.endDate = DateTime.Now.AddDays(30);
                CodeManager.Instance.AddAwardInfoCloud(pack);
                string[] codes = { "GIFT1", "GIFT2", "OLD1" };
                for (int i = 0; i < codes.Length; i++)
                {
                    CodeInfo code = new CodeInfo();
                    code.code = codes[i];
                    code.name = pack.name;
                    code.awardId = 1;
                    // OLD1 ended yesterday, so it is expired; GIFT1 and GIFT2 stay valid for 30
                    // days.
                    code.endDate = codes[i] == "OLD1" ? DateTime.Now.AddDays(-1) : DateTime.Now.AddDays(30);
                    CodeManager.Instance.AddCodeInfoCloud(code);
                    // Half a second per save lets each cloud add finish before the next one
                    // starts.
                    FrameLoop.Run(0.5f);
                }

                UIManagers.Instance.OpenUI(UIType.SettingPanel);
                FrameLoop.Run(1f);
                Assert.Equal(" 成功领取礼包:金币x100,钻石x20,请注意查收！", Redeem("GIFT1"));
                // An extra second lets the user row update land before it is read.
                FrameLoop.Run(1f);
                Dictionary<string, object> user = BmobStore.Current.Table("_User").Single();
                Assert.Equal(100L, Convert.ToInt64(user["coin"]));
                Assert.Equal(20L, Convert.ToInt64(user["diamond"]));
                Assert.Equal(100, me.coin);
                // A single AwardUserInfo row records that this user has claimed award 1.
                Assert.Single(BmobStore.Current.Table("AwardUserInfo"));

                // The order matters: GIFT1 is now used, and GIFT2 is a different code for the same
                // award id, so it is refused because of the claim recorded above.
                Assert.Equal("该激活码已被使用过了。", Redeem("GIFT1"));
                Assert.Equal("您已经领取过相同的礼包了！", Redeem("GIFT2"));
                Assert.Equal("该激活码已经过期。", Redeem("OLD1"));
                Assert.Equal("该激活码不存在。", Redeem("NOPE"));
                Assert.Equal("激活码不能为空！", Redeem(""));
                // Coin is still 100, so none of the refused codes paid anything out.
                Assert.Equal(100L, Convert.ToInt64(BmobStore.Current.Table("_User").Single()["coin"]));
                SocialPlayer.NoErrors();
            }
        }
    }
}
