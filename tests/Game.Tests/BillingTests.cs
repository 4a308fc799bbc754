/*
 * Exercises the paying paths against scripted answers. A static AnswerPaid switch decides whether
 * a purchase comes back paid or failed, and Paid turns it on for one action only. Each flow
 * therefore sees an unpaid answer first and then a paid one, whose delivery is counted. Tests
 * click through the diamond shop and the pay confirm panel, send result strings straight to
 * CpManager, and start each channel on a built "SDK Interface" object. They then check the store
 * row, userInfo, popup texts, log lines and TalkingDataGA's recorded calls. Further tests cover
 * the channel row's pay prompt, the analytics call shapes, the gift key fetched from a local
 * GiftPackServer, and the version row.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using cn.bmob.api;
using UnityEngine;
using Xunit;
using ZenleRex;

namespace Game.Tests
{
    // Billing (the diamond shop and Migu, the channels, the older carrier managers), the pay prompt,
    // analytics, the gift-code key of activity 1007 and the log capture, each against its stand-in.
    public class BillingTests
    {
        static List<string> Texts(Transform popup)
        {
            // Inactive labels are included, so a text that is still present but hidden also
            // counts; callers count exact matches to prove a message appeared once.
            return popup.GetComponentsInChildren<UILabel>(true).Select(l => l.text).ToList();
        }

        // A fresh world with the client started.
        static World Started()
        {
            World world = new World();
            world.StartGame();
            // One step after StartGame lets the start-up objects run their first frame before a
            // test looks them up.
            FrameLoop.Step();
            return world;
        }

        // Runs with billing answering paid (this test's own call), then back to unpaid.
        internal static void Paid(Action run)
        {
            BillingStandIn.AnswerPaid = true;
            try
            {
                run();
            }
            finally
            {
                // Resetting in finally means a throwing action cannot leave later billing calls
                // answering paid.
                BillingStandIn.AnswerPaid = false;
            }
        }

        static long DiamondRow()
        {
            // Reads diamond straight from the store row of "device-1"; Convert.ToInt64 accepts
            // either an int or a long.
            return Convert.ToInt64(BmobStore.Current.Table("_User").First(r => (string)r["username"] == "device-1")["diamond"]);
        }

        // The diamond shop from the home screen's top bar: BuyGridItem -> BillManager -> MiguManager -> the SDK.
        [Fact]
        public void DiamondShopFromHomeAnswersUnpaidThenAPaidAnswerDeliversOnce()
        {
            using (World world = new World())
            {
                int before = World.StartAtHome().diamond;
                // Only lines logged after this count are searched below, so lines from start-up
                // cannot satisfy the asserts.
                int lines = Debug.Lines.Count;
                Host.Commands.Click("UI Root/TopBar/DiamondBG/DiamondBtn", TextWriter.Null);
                FrameLoop.Run(1f);
                const string item = "UI Root/UIManagers/BuyDiamondPopup(Clone)/BuyDiamond/BuyDiamondScrollView/BuyDiamondGrid/BuyGridItem(Clone)/SpriteBtn";
                Host.Commands.Click(item, TextWriter.Null);
                FrameLoop.Run(2f);
                // The result string is index|code|word; code 2 is the unpaid answer, and neither
                // userInfo nor the row changes.
                Assert.Contains("[BillManager] BillingResult=001|2|failed", Debug.Lines.Skip(lines));
                Assert.Equal(before, LoginManager.Instance.userInfo.diamond);
                Assert.Equal(before, DiamondRow());

                Paid(() => Host.Commands.Click(item, TextWriter.Null));
                // Waits up to 5 seconds of frames for the row to move, then runs 3 more, so a
                // second delivery would have time to show in the log count and the totals.
                Assert.True(FrameLoop.RunUntil(() => DiamondRow() != before, 5f));
                FrameLoop.Run(3f);
                Assert.Equal(1, Debug.Lines.Skip(lines).Count(l => l == "[BillManager] Billing success"));
                // Item 001 gives 60 diamonds, and the row, userInfo and the top bar label each
                // rise by exactly 60.
                Assert.Equal(before + 60, DiamondRow());
                Assert.Equal(before + 60, LoginManager.Instance.userInfo.diamond);
                Assert.Equal((before + 60).ToString(), World.Label("UI Root/TopBar/DiamondBG/DiamondNum"));
                Assert.Equal(1, Texts(GameObject.Find("UI Root/PopupText").transform).Count(t => t == "充值成功，获得60钻石"));
            }
        }

        // ZenleRex.InitializeOnLoad's hook (run by the host before the first scene) hands error logs to DebugHelper.
        [Fact]
        public void LogCaptureHooksRunAtStart()
        {
            using (World world = Started())
            {
                Assert.NotNull(GameObject.Find("Instance"));
                Debug.LogError("captured at start");
                // Reads DebugHelper's private static _LogContents through reflection; the error
                // appears wrapped in a red color tag and ends with a newline.
                StringBuilder captured = (StringBuilder)typeof(DebugHelper).GetField("_LogContents", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                Assert.Contains("<color=red>captured at start\n", captured.ToString());
            }
        }

        [Fact]
        public void MiguPayConfirmAnswersUnpaidThenAPaidAnswerSucceedsOnce()
        {
            using (World world = new World())
            {
                World.StartAtHome();
                Transform popup = GameObject.Find("UI Root/PopupText").transform;
                // The panel is built by hand, with its confirm and close buttons wired into its
                // fields before activation.
                GameObject panel = Host.Scenes.Make("PayConfirmPanel", null);
                PayConfirmPanel pay = panel.AddComponent<PayConfirmPanel>();
                pay.mPayConfirmBtn = Host.Scenes.Label<UIButton>("ConfirmBtn", panel.transform).gameObject;
                pay.mCloseBtn = Host.Scenes.Label<UIButton>("CloseBtn", panel.transform).gameObject;
                panel.SetActive(true);
                FrameLoop.Step();
                panel.SetActive(true);

                Host.Commands.Click("PayConfirmPanel/ConfirmBtn", TextWriter.Null);
                // An unpaid confirm shows only the failure text in PopupText and logs the failed
                // 001 result.
                Assert.Equal(new[] { "充值失败" }, Texts(popup));
                Assert.Contains("[BillManager] BillingResult=001|2|failed", Debug.Lines);

                Paid(() => Host.Commands.Click("PayConfirmPanel/ConfirmBtn", TextWriter.Null));
                Assert.Equal(1, Texts(popup).Count(t => t == "充值成功"));
                // A paid confirm shows the success text once and leaves the panel open; only
                // CloseBtn hides it.
                Assert.True(panel.activeSelf);

                Host.Commands.Click("PayConfirmPanel/CloseBtn", TextWriter.Null);
                Assert.False(panel.activeSelf);
            }
        }

        [Fact]
        public void MiguResultStringsMoreGamesAndExit()
        {
            using (World world = Started())
            {
                string seen = "";
                BillManager.Instance.SetBillingCancel(() => seen += "C");
                BillManager.Instance.BillingWithIndex("002", () => seen += "S", () => seen += "F");
                // The SDK's answers by name, as the plugin sends them.
                GameObject.Find("CpManager").SendMessage("OnBillingResult", "002|3|cancel");
                GameObject.Find("CpManager").SendMessage("OnBillingResult", "002|1|success");
                GameObject.Find("CpManager").SendMessage("OnBillingResult", "002|9|odd");
                // "CSC" shows that code 3 calls the cancel handler, code 1 the success one, and
                // the unknown code 9 the cancel one too; the handlers stay attached after the
                // first answer.
                Assert.Equal("CSC", seen);

                // The older entry answers "Main Camera": nothing is there, nothing is charged.
                MiguManager.Billing("001");
                FrameLoop.Step();
                // The answer is addressed to an object named "Main Camera"; with none active, a
                // step only logs it.
                Assert.Contains("[Billing] no active object \"Main Camera\" for OnBillingResult(001|2|failed)", Debug.Lines);

                string quit = null;
                // The quit request is captured here; ExitWithUi takes effect only on the next
                // frame, which is why quit is still null before the Step.
                FrameLoop.QuitHandler = q => quit = q;
                BillManager.Instance.ShowMoreGames();
                BillManager.Instance.ExitWithUi();
                Assert.Null(quit);
                FrameLoop.Step();
                Assert.Equal("quit", quit);
            }
        }

        // A channel as the scene holds it: on the SDK interface object, registered with IAPManager.
        static YijieSDKInterface StartChannel(Type channel, List<string> seen)
        {
            // The object carries the interface and the channel component together; the handlers
            // below are static, so each call replaces the ones set before.
            GameObject go = Host.Scenes.Make("SDK Interface", null, typeof(YijieSDKInterface), channel);
            go.SetActive(true);
            YijieSDKInterface.SuccessInitHandler = () => seen.Add("init ok");
            YijieSDKInterface.FailInitHandler = () => seen.Add("init fail");
            YijieSDKInterface.SuccessBillingHandler = () => seen.Add("paid");
            YijieSDKInterface.FailBillingHandler = () => seen.Add("fail");
            YijieSDKInterface.CancelBillingHandler = () => seen.Add("cancel");
            YijieSDKInterface.Instance.InitYijieSdk();
            // 0.2 seconds of frames let the channel's init answer arrive before the caller checks
            // seen.
            FrameLoop.Run(0.2f);
            return YijieSDKInterface.Instance;
        }

        [Theory]
        [InlineData(typeof(TelAndroidChannel))]
        [InlineData(typeof(UnicomAndroidChannel))]
        [InlineData(typeof(MobileBaseAndroidChannel))]
        public void ChannelStartsAndBillsUnpaidThenPaidOnce(Type channel)
        {
            using (World world = Started())
            {
                TalkingDataGA.Recorded.Clear();
                List<string> seen = new List<string>();
                YijieSDKInterface sdk = StartChannel(channel, seen);
                Assert.Equal(new[] { "init ok" }, seen);

                sdk.BillingWithIndex("001");
                FrameLoop.Run(0.2f);
                Assert.Equal(new[] { "init ok", "fail" }, seen);

                Paid(() => { sdk.BillingWithIndex("001"); FrameLoop.Run(0.2f); });
                Assert.Equal(new[] { "init ok", "fail", "paid" }, seen);
                // Both the unpaid and the paid attempt record a charge request for item 001 (6
                // CNY, 60 virtual currency), but only the paid one records a success.
                Assert.Equal(2, TalkingDataGA.Recorded.Count(r => r.StartsWith("TDGAVirtualCurrency.OnChargeRequest(") && r.Contains(", 60个钻石, 6, CNY, 60, Android)")));
                Assert.Equal(1, TalkingDataGA.Recorded.Count(r => r == "TDGAVirtualCurrency.OnChargeSuccess(001)"));
            }
        }

        [Fact]
        public void StoreChannelAnswersNotBoughtAndTheEmptyChannelPaysAtOnce()
        {
            using (World world = Started())
            {
                List<string> seen = new List<string>();
                YijieSDKInterface sdk = StartChannel(typeof(AppStoreChannel), seen);
                sdk.BillingWithIndex("001");
                FrameLoop.Run(0.2f);
                sdk.BillingWithIndex("999");
                FrameLoop.Run(0.2f);
                // The store channel answers "fail" for 001 and nothing at all for the unknown 999,
                // which is only logged.
                Assert.Equal(new[] { "init ok", "fail" }, seen);
                Assert.Contains("No Such Billing Index!", Debug.Lines);

                // DestroyImmediate removes the store channel before EmptyChannel is added, so only
                // the new channel remains on the object.
                UnityEngine.Object.DestroyImmediate(sdk.GetComponent<AppStoreChannel>());
                sdk.gameObject.AddComponent<EmptyChannel>();
                seen.Clear();
                sdk.InitYijieSdk();
                sdk.BillingWithIndex("004");
                // EmptyChannel answers init and pay within the same calls, without any frames
                // being run.
                Assert.Equal(new[] { "init ok", "paid" }, seen);
            }
        }

        // YiJie's alias comes from its own table: with an index the telecom table lacks, billing still
        // reaches the SDK's native pay call (no native library here).
        [Fact]
        public void YiJieChannelTakesTheAliasFromItsOwnTable()
        {
            using (World world = Started())
            {
                // Index 001 is removed from the shared telecom table to show that YiJie's channel
                // does not use it; finally restores the entry, so other tests still find it.
                TelpayIndexConverter.IndexToAlias.Remove("001");
                try
                {
                    Host.Scenes.Make("SDK Interface", null, typeof(YijieSDKInterface), typeof(YiJieAndroidChannel)).SetActive(true);
                    // DllNotFoundException shows that the call got past the alias lookup and
                    // reached the native pay call.
                    Assert.Throws<DllNotFoundException>(() => YijieSDKInterface.Instance.BillingWithIndex("001"));
                }
                finally
                {
                    TelpayIndexConverter.IndexToAlias["001"] = "TOOL1";
                }
            }
        }

        [Fact]
        public void OlderCarrierManagersAnswerThroughTheActivity()
        {
            using (World world = new World())
            {
                Host.Scenes.Make("TelpayManager", null, typeof(TelpayManager)).SetActive(true);
                Host.Scenes.Make("UnipayManager", null, typeof(UnipayManager)).SetActive(true);
                Host.Scenes.Make("OppoPayManager", null, typeof(OppoPayManager)).SetActive(true);
                List<string> seen = new List<string>();
                TelpayManager.Instance.InitTelpay(() => seen.Add("tel init"));
                TelpayManager.Instance.TelPayWithIndex("010", r => seen.Add("tel " + r));
                UnipayManager.Instance.UnipayOffline("002", r => seen.Add("uni " + r));
                OppoPayManager.Instance.OppoBillWithIndex("004", r => seen.Add("oppo " + r));
                FrameLoop.Step();
                Paid(() => OppoPayManager.Instance.OppoBillWithIndex("001", r => seen.Add("oppo " + r)));
                FrameLoop.Step();
                // One step delivers the queued answers in the order the calls were made; each
                // manager has its own form, e.g. telecom's alias TOOL10 for index 010.
                Assert.Equal(new[] { "tel init", "tel TOOL10|2|failed", "uni 002|2|failed", "oppo OPPO|月卡|2|failed", "oppo OPPO|60个钻石|1|success" }, seen);
                // Index 011 is missing from the Oppo manager's table, so the lookup throws before
                // any answer is sent.
                Assert.Throws<KeyNotFoundException>(() => OppoPayManager.Instance.OppoBillWithIndex("011", null));
            }
        }

        static void BlackChannel(int showPos, int payPoint)
        {
            // Sets isBlackApk, showPos and payPoint1 on channel 0's row, with an endTime far ahead
            // in the store's Date object form.
            Dictionary<string, object> row = BmobStore.Current.Table("ChannelInfo").First(r => Convert.ToInt32(r["channelId"]) == 0);
            Dictionary<string, object> fields = new Dictionary<string, object>();
            fields["isBlackApk"] = true;
            fields["showPos"] = (long)showPos;
            fields["payPoint1"] = (long)payPoint;
            fields["endTime"] = new Dictionary<string, object> { { "__type", "Date" }, { "iso", "2099-12-31 23:59:59" } };
            BmobStore.Current.Merge("ChannelInfo", (string)row["objectId"], fields);
        }

        [Fact]
        public void PayPromptShowsOnABlackChannelAndItsPurchaseAnswersUnpaid()
        {
            using (World world = new World())
            {
                BlackChannel(1, 100);
                world.StartGame();
                FrameLoop.Step();
                ChannelManager channels = GameObject.Find("LoginManager").AddComponent<ChannelManager>();
                // ChannelManager is added after start, and half a second of frames lets it load
                // the channel row.
                FrameLoop.Run(0.5f);
                Assert.True(channels.IsEnableBlackApk());
                Assert.Equal(100, channels.currentChannelInfo.payPoint1);

                GameObject prompt = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/MainUI/JFPanelUI"));
                // Renaming drops "(Clone)" so the click paths below reach the prompt.
                prompt.name = "JFPanelUI";
                int started = 0;
                JFPanelUI.Instance.jfGameDel = () => started++;
                JFPanelUI.Instance.type = JFType.ordinary;
                JFPanelUI.Instance.ShowJF();
                FrameLoop.Step();
                Transform first = prompt.transform.Find("JFJiemian1");
                Assert.True(first.gameObject.activeSelf);
                Assert.False(prompt.transform.Find("JFJiemian2").gameObject.activeSelf);

                Host.Commands.Click("JFPanelUI/JFJiemian1/JFBg/JFOKBtn", TextWriter.Null);
                Assert.Contains("[BillManager] BillingResult=006|2|failed", Debug.Lines);
                Assert.False(first.gameObject.activeSelf);
                // Even the unpaid answer to 006 hides the first panel and calls jfGameDel once.
                Assert.Equal(1, started);

                JFPanelUI.Instance.ShowJF();
                // The mask button also buys; the paid answer likewise continues the game, bringing
                // the count to 2.
                Paid(() => Host.Commands.Click("JFPanelUI/JFJiemian1/maskBtn", TextWriter.Null));
                Assert.Contains("[BillManager] BillingResult=006|1|success", Debug.Lines);
                Assert.Equal(2, started);
                Assert.False(first.gameObject.activeSelf);
            }
        }

        [Fact]
        public void NoPayPromptOnAnOrdinaryChannel()
        {
            using (World world = Started())
            {
                ChannelManager channels = GameObject.Find("LoginManager").AddComponent<ChannelManager>();
                FrameLoop.Run(0.5f);
                // The unchanged row is the one named "normal", and it turns the prompt off.
                Assert.Equal("normal", channels.currentChannelInfo.channelName);
                Assert.False(channels.IsEnableBlackApk());
            }
        }

        [Fact]
        public void AnalyticsRecordsAccountMissionCurrencyAndItems()
        {
            using (World world = Started())
            {
                TalkingDataGA.Recorded.Clear();
                Engin_TalkingDataGA td = Engin_TalkingDataGA.Instance;
                td.SetRegisterAccount("u1", "ann");
                td.SetScorePlus(1500);
                td.OnBegin("12");
                td.OnFailed("dead");
                td.OnGetInventedBi(60, GetInventedBi_Type.BuyGet);
                td.OnUseInventedBi(UseInventedBi_Type.BuyGold, 1, 20);
                td.OnUse("key", 2);
                // SetScorePlus(1500) is recorded as SetLevel 999, and OnFailed reuses mission 12
                // from the earlier OnBegin.
                string[] expected = { "TDGAAccount.SetAccount(u1)", "TDGAAccount.SetAccountName(u1, ann)", "TDGAAccount.SetLevel(u1, 999)",
                    "TDGAMission.OnBegin(12)", "TDGAMission.OnFailed(12, dead)", "TDGAVirtualCurrency.OnReward(60, 钻石获取：购买钻石)",
                    "TDGAItem.OnPurchase(钻石消耗：购买金币, 1, 20)", "TDGAItem.OnUse(key, 2)" };
                // Except leaves only the expected calls that were not recorded; extra recorded
                // calls and their order are not checked.
                Assert.Empty(expected.Except(TalkingDataGA.Recorded));
            }
        }

        static int FreePort()
        {
            // Port 0 lets the OS choose a free port; stopping the listener frees it for the
            // server.
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        static bool StepUntil(Func<bool> done)
        {
            // Waits on the wall clock for up to 10 seconds, sleeping 5 ms between frames, because
            // the HTTP reply arrives in real time rather than with frame time.
            DateTime end = DateTime.UtcNow.AddSeconds(10);
            while (!done() && DateTime.UtcNow < end)
            {
                FrameLoop.Step();
                Thread.Sleep(5);
            }
            return done();
        }

        [Fact]
        public void GiftKeyOfActivity1007ComesFromTheServerAndIsCopied()
        {
            using (World world = new World())
            using (GiftPackServer server = new GiftPackServer("SGS-A", "SGS-B"))
            {
                server.Start(FreePort());
                Dictionary<string, object> row = BmobStore.Current.Table("ActivityInfo").First(r => Convert.ToInt32(r["id"]) == 1007);
                // Activity 1007's content becomes the server's URL, which is where the client
                // fetches the key.
                BmobStore.Current.Merge("ActivityInfo", (string)row["objectId"], new Dictionary<string, object> { { "content", server.Url } });
                world.StartGame();
                FrameLoop.Step();
                LoginManager.Instance.userInfo = new UserInfo();
                // userInfo is set by hand so that the request carries this user name.
                LoginManager.Instance.userInfo.userName = "device-1";
                GameObject managers = GameObject.Find("LoginManager");
                managers.AddComponent<ActivityInfoManager>();
                managers.AddComponent<WWWManager>();
                Assert.True(FrameLoop.RunUntil(() => ActivityInfoManager.Instance.GetActivityInfo(1007) != null, 2f));

                GameObject copy = Host.Scenes.Make("ActivityShowCopy", null);
                GameObject code = Host.Scenes.Make("CodeSprite", copy.transform);
                Host.Scenes.Label<UILabel>("CodeLabel", code.transform);
                code.SetActive(true);
                Host.Scenes.Label<UIButton>("CopyBtn", copy.transform);
                // The component is added after its children exist and before activation, so the
                // children are already there when it starts.
                copy.AddComponent<ActivityShowCopy>();
                copy.SetActive(true);

                Assert.True(StepUntil(() => LoginManager.isReqThreeKingdomsSuccess));
                FrameLoop.Step();
                Assert.Equal("SGS-A", World.Label("ActivityShowCopy/CodeSprite/CodeLabel"));
                Assert.Equal(new[] { "device-1" }, server.Users);
                // The server saw a single request with body "user_id=device-1&platform=0", and the
                // label shows the first key, SGS-A.
                Assert.Equal(new[] { "user_id=device-1&platform=0" }, server.Texts);
                Host.Commands.Click("ActivityShowCopy/CopyBtn", TextWriter.Null);
                Assert.Equal("SGS-A", ClipboardToolsJavaSide.Clipboard);

                // The same player gets the same code again; a bad address answers no code.
                string again = null;
                WWWManager.Instance.GetThreeKingdomsKillCdKey(server.Url, (ok, key) => again = ok + key);
                Assert.True(StepUntil(() => again != null));
                // The callback joins ok and key: "True" + "SGS-A", the same key as before.
                Assert.Equal("TrueSGS-A", again);
                string none = null;
                WWWManager.Instance.GetThreeKingdomsKillCdKey(string.Empty, (ok, key) => none = ok + key);
                // An empty URL answers at once, without any frames: "False" with no key text.
                Assert.Equal("False", none);
            }
        }

        [Fact]
        public void ReviewAnswersBothHandlersAndVersionFollowsTheChannelRow()
        {
            using (World world = Started())
            {
                string seen = "";
                ReviewController review = new GameObject("Review").AddComponent<ReviewController>();
                review.Review(() => seen += "ok", () => seen += "fail");
                ShareController share = new GameObject("Share").AddComponent<ShareController>();
                share.Share(() => seen += "shared", () => seen += "not shared");
                // The first controller calls both of its handlers in order, while
                // ShareController's Share calls neither.
                Assert.Equal("okfail", seen);

                VersionManager.Instance.channel = VersionManager.AppChannel.yidong;
                string latest = null;
                VersionManager.Instance.GetAppVersionByCloud(v => latest = v);
                FrameLoop.Run(0.2f);
                Assert.Equal("1.0", latest);
                Assert.Equal("yidong", VersionManager.Instance.currentChannelVersion.channelName);
                // After 0.2 seconds of frames, the yidong row gives version 1.0, which counts as
                // latest but not as an audit version.
                Assert.True(VersionManager.Instance.IsLatestVersion());
                Assert.False(VersionManager.Instance.IsAuditVersion());
            }
        }
    }
}
