/*
 * Drives the admin console through its widgets, found by path under UI Root, and then checks three
 * things: the resulting rows in the Bmob store, the manager singletons' caches and the text in
 * each panel's message window. Every test builds a World in a using block and logs in through
 * OpenConsole, or through LogIn for the refusal case, before it touches a panel. Most assertions
 * follow a click directly, with no frames run in between, so the tests count on those handlers
 * finishing within the click. FrameLoop.Run and RunUntil appear where the console has to wait on
 * time.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using cn.bmob.api;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The admin console (--admin): login against the seeded adminInfo row, then each panel's own buttons.
    public class AdminTests
    {
        /// <summary>
        /// Paths are given relative to UI Root. The command's written output goes to
        /// TextWriter.Null, so only its effect on the scene matters.
        /// </summary>
        static void Type(string path, string text)
        {
            Host.Commands.Type("UI Root/" + path, text, TextWriter.Null);
        }

        static void Click(string path)
        {
            Host.Commands.Click("UI Root/" + path, TextWriter.Null);
        }

        /// <summary>
        /// Reads the NoticeArea label of the panel's message window. The panel tests look for one
        /// logged line in it with Contains, because other lines may already be there.
        /// </summary>
        static string Log(string panel)
        {
            return World.Label("UI Root/" + panel + "/Info/msgWin/NoticeArea");
        }

        // The rows of a table whose column holds the value (other areas seed rows of their own).
        static List<Dictionary<string, object>> Rows(string table, string column, object value)
        {
            // Both sides go through Convert.ToString, so an int from the test matches a long
            // stored in the row: Rows("CodeInfo", "awardId", 7) finds a row whose awardId is 7L,
            // because both become "7". Rows that lack the column, or hold null in it, never match.
            return BmobStore.Current.Table(table).Where(r => r.ContainsKey(column) && r[column] != null
                && System.Convert.ToString(r[column]) == System.Convert.ToString(value)).ToList();
        }

        /// <summary>
        /// One second of frames lets the login panel appear before its inputs are typed into. The
        /// click only submits the form; callers wait for its outcome themselves.
        /// </summary>
        static void LogIn(World world, string password)
        {
            world.StartGame(true);
            FrameLoop.Run(1f);
            Type("AdminLogin/AccountInput", "admin");
            Type("AdminLogin/PswInput", password);
            Click("AdminLogin/LoginBtn");
        }

        static void OpenConsole(World world)
        {
            // The test fails unless RunUntil reports that, within 30 seconds of frame time, the
            // AdminScene became active and its menu bar exists.
            LogIn(world, "admin123");
            Assert.True(FrameLoop.RunUntil(() => FrameLoop.ActiveScene == "AdminScene" && GameObject.Find("UI Root/FunctionBtns") != null, 30f));
        }

        [Fact]
        public void AdminLoginOpensTheConsoleWhoseMenuSwitchesPanels()
        {
            // The user panel is open on entry. Choosing the code button swaps it for the code
            // panel and marks that button with selectedImg. The quit handler maps a null reason to
            // "quit", so the final assertion holds even when quitting passes no reason.
            using (World world = new World())
            {
                OpenConsole(world);
                Assert.NotNull(GameObject.Find("UI Root/UserPanel"));
                Click("FunctionBtns/codeBtn");
                Assert.NotNull(GameObject.Find("UI Root/CodePanel"));
                Assert.Null(GameObject.Find("UI Root/UserPanel"));
                Assert.NotNull(GameObject.Find("UI Root/FunctionBtns/codeBtn/selectedImg"));
                string reason = null;
                FrameLoop.QuitHandler = r => reason = r ?? "quit";
                Click("FunctionBtns/quitBtn");
                Assert.NotNull(reason);
            }
        }

        [Fact]
        public void WrongPasswordIsRefused()
        {
            // After 20 seconds, the wrong-password line must have been logged, no GameManager may
            // exist, and the start scene with its login panel must still be showing.
            using (World world = new World())
            {
                LogIn(world, "wrong");
                FrameLoop.Run(20f);
                Assert.Contains("密码错误", Debug.Lines);
                Assert.Null(GameObject.Find("GameManager"));
                Assert.Equal("StartScene", FrameLoop.ActiveScene);
                Assert.NotNull(GameObject.Find("UI Root/AdminLogin"));
            }
        }

        [Fact]
        public void MailPanelStoresASystemMailAndAPlayerMail()
        {
            // The system toggle is clicked twice. The first generate runs with it on and stores a
            // system mail in EmailInfo with addresser "system". The second runs with it off, plus
            // a receiver, and stores a player mail in EmailUser. Single on each query proves each
            // mail was written exactly once.
            using (World world = new World())
            {
                OpenConsole(world);
                Click("FunctionBtns/emailBtn");
                Type("EmailPanel/Info/contentInput", "hello");
                Click("EmailPanel/Info/systemEmailToggle");
                Click("EmailPanel/Info/generateBtn");
                Click("EmailPanel/Info/systemEmailToggle");
                Type("EmailPanel/Info/receiverInput", "player-1");
                Click("EmailPanel/Info/generateBtn");
                Assert.Equal("system", Rows("EmailInfo", "content", "hello").Single()["addresser"]);
                Assert.Equal("hello", Rows("EmailUser", "receiver", "player-1").Single()["content"]);
                Assert.Contains(EmailManager.Instance.EmailInfoDict.Values, m => m.content == "hello");
                Assert.Contains("添加系统邮件完成", Log("EmailPanel"));
            }
        }

        [Fact]
        public void MarketPanelUploadsAndDeletesTheShopTables()
        {
            using (World world = new World())
            {
                OpenConsole(world);
                // The seeded count is read before anything is uploaded, because the wait after the
                // deletes is sized by it.
                int seeded = BmobStore.Current.Table("CommodityInfo").Count;
                Click("MarketPanel/Info/updateCommodityBtn");
                Click("MarketPanel/Info/updateMarketBtn");
                // Each of cargo 1 to 3 must appear exactly once, so uploading adds rows that were
                // not already seeded under those ids.
                for (int cargo = 1; cargo <= 3; cargo++)
                {
                    Assert.Single(Rows("CommodityInfo", "cargoId", cargo));
                }
                Assert.Single(Rows("MarketInfo", "cargoId", 2));
                Assert.Equal(302002, CommodityManager.Instance.GetCommodityInfo(3).propId);
                Click("MarketPanel/Info/deleteCommodityBtn");
                Click("MarketPanel/Info/deleteMarketBtn");
                // Frame time allowed for the deletes is 0.3 seconds per seeded row, e.g. 10 seeded
                // rows give 3 seconds. The table must then be empty, seeded rows included, along
                // with the manager's cache.
                FrameLoop.Run(seeded * 0.3f);
                Assert.Empty(BmobStore.Current.Table("CommodityInfo"));
                Assert.Empty(Rows("MarketInfo", "cargoId", 2));
                Assert.Empty(CommodityManager.Instance.CommodityDict);
            }
        }

        static string Input(string path)
        {
            // Reads the live value of a UIInput in the channel panel, which the get button fills
            // in.
            return GameObject.Find("UI Root/ChannelPanel/Info/" + path).GetComponent<UIInput>().value;
        }

        [Fact]
        public void ChannelPanelGetsTheTypedChannelAndClearsItsLog()
        {
            using (World world = new World())
            {
                // The seeded row for channel 0 is given payPoint2 30 and textColor "255,0,0,128"
                // before login, so the later get has known values to show.
                Dictionary<string, object> row = Rows("ChannelInfo", "channelId", 0).Single();
                BmobStore.Current.Merge("ChannelInfo", (string)row["objectId"], new Dictionary<string, object> { { "payPoint2", 30L }, { "textColor", "255,0,0,128" } });
                OpenConsole(world);
                Type("ChannelPanel/Info/channelIdInput", "0");
                Click("ChannelPanel/Info/getBtn");
                Assert.Equal("2016-01-01 23:59:59", Input("endDtInput"));
                // The color string is split into its parts: r 255, g 0, a 128. rateInput1 shows
                // the seeded 0 and rateInput2 the merged 30.
                Assert.Equal(new[] { "0", "30", "255", "0", "128" }, new[] { Input("rateInput1"), Input("rateInput2"), Input("rInput"), Input("gInput"), Input("aInput") });
                Assert.Contains("渠道信息:0, normal", Log("ChannelPanel"));
                Type("ChannelPanel/Info/channelIdInput", "9");
                Click("ChannelPanel/Info/getBtn");
                // Getting channel 9 must leave rateInput2 at the 30 from channel 0.
                Assert.Equal("30", Input("rateInput2"));
                Click("ChannelPanel/Info/clearLogBtn");
                Assert.Equal("", Log("ChannelPanel"));
            }
        }

        [Fact]
        public void ChannelPanelSavesTheTypedChannelThatGetBringsBack()
        {
            using (World world = new World())
            {
                OpenConsole(world);
                string[] typed = { "channelIdInput 3", "beginDtInput 2024-01-01 08:00:00", "endDtInput 2024-02-01 22:00:00", "rInput 255", "gInput 128", "bInput 0", "aInput 200",
                    "rateInput1 1", "rateInput2 2", "rateInput3 3", "rateInput4 4", "rateInput5 5", "rateInput6 6", "rateInput7 7" };
                foreach (string t in typed)
                {
                    // Each entry is split at its first space only, so a value may itself contain
                    // spaces: "endDtInput 2024-02-01 22:00:00" types "2024-02-01 22:00:00" into
                    // endDtInput.
                    Type("ChannelPanel/Info/" + t.Substring(0, t.IndexOf(' ')), t.Substring(t.IndexOf(' ') + 1));
                }
                Click("ChannelPanel/Info/blackToggle");
                Click("ChannelPanel/Info/toggle2");
                Click("ChannelPanel/Info/toggle6");
                Click("ChannelPanel/Info/saveBtn");
                // A save writes a debug line starting with "et:"; the test only checks that one
                // appeared.
                Assert.Contains(Debug.Lines, l => l.StartsWith("et:"));
                Type("ChannelPanel/Info/rateInput2", "20");
                // The second save, with rateInput2 changed to 20, must update channel 3 rather
                // than add a row, as the Single below proves.
                Click("ChannelPanel/Info/saveBtn");
                // Getting channel 1 first replaces the typed values, so the values read after
                // getting channel 3 again come from the store, not from what was typed.
                Type("ChannelPanel/Info/channelIdInput", "1");
                Click("ChannelPanel/Info/getBtn");
                Type("ChannelPanel/Info/channelIdInput", "3");
                Click("ChannelPanel/Info/getBtn");
                Assert.Equal(new[] { "2024-02-01 22:00:00", "20", "7", "128", "200" }, new[] { Input("endDtInput"), Input("rateInput2"), Input("rateInput7"), Input("gInput"), Input("aInput") });
                UIToggle[] toggles = GameObject.Find("UI Root/ChannelPanel/Info").GetComponentsInChildren<UIToggle>();
                // The clicked day toggles come back checked. toggle2 and toggle6 are stored as
                // showDays "2,6".
                Assert.Equal("blackToggle toggle2 toggle6", string.Join(" ", toggles.Where(t => t.value).Select(t => t.name)));
                Assert.Equal("2,6", Rows("ChannelInfo", "channelId", 3).Single()["showDays"]);
            }
        }

        [Fact]
        public void NoticePanelWritesReadsAndDeletesANotice()
        {
            using (World world = new World())
            {
                OpenConsole(world);
                Click("FunctionBtns/noticeBtn");
                Type("NoticePanel/Info/idInput", "1");
                Type("NoticePanel/Info/contentInput", "welcome");
                Click("NoticePanel/Info/updateCloudBtn");
                Click("NoticePanel/Info/curNoticeBtn");
                // The current-notice button logs the notice as its index, a dot, then its content.
                Assert.Contains("1.welcome", Log("NoticePanel"));
                Type("NoticePanel/Info/clearIdInput", "1");
                Click("NoticePanel/Info/clearCloudBtn");
                Assert.Empty(Rows("NoticeInfo", "index", 1));
            }
        }

        [Fact]
        public void UserPanelLocksAPlayerLooksTheLockUpAndLiftsIt()
        {
            using (World world = new World())
            {
                OpenConsole(world);
                // The player exists only in _User. Locking "nobody" must fail with the
                // no-such-user message and write no lock.
                BmobStore.Current.Insert("_User", new Dictionary<string, object> { { "username", "player-1" }, { "nickname", "Nick" } });
                Type("UserPanel/Info/addLockUserInput", "nobody");
                Click("UserPanel/Info/pemernentToggle");
                Click("UserPanel/Info/updateCloudBtn");
                Assert.Contains("用户不存在", Log("UserPanel"));
                Type("UserPanel/Info/addLockUserInput", "player-1");
                Click("UserPanel/Info/updateCloudBtn");
                Type("UserPanel/Info/queryUserLockInput", "player-1");
                Click("UserPanel/Info/queryUserLockBtn");
                Assert.Contains("限制用户：player-1,永久封号", Log("UserPanel"));
                // Turning the permanent toggle off and giving a date of 2030-1-2 updates the same
                // lock row. Single checks that there is still one row and that isPermanent is now
                // false.
                Click("UserPanel/Info/pemernentToggle");
                Type("UserPanel/Info/yearInput", "2030");
                Type("UserPanel/Info/monthInput", "1");
                Type("UserPanel/Info/dayInput", "2");
                Click("UserPanel/Info/updateCloudBtn");
                Assert.Equal(false, Rows("LockUserInfo", "userName", "player-1").Single()["isPermanent"]);
                Type("UserPanel/Info/clearUserInput", "player-1");
                Click("UserPanel/Info/clearCloudBtn");
                Assert.Empty(Rows("LockUserInfo", "userName", "player-1"));
            }
        }

        [Fact]
        public void CodePanelGeneratesSavesUploadsAndClearsCodes()
        {
            using (World world = new World())
            {
                OpenConsole(world);
                Click("FunctionBtns/codeBtn");
                // Asks for 3 codes of 8 characters under the name "spring".
                Type("CodePanel/Info/codeNumInput", "3");
                Type("CodePanel/Info/codeLenghtInput", "8");
                Type("CodePanel/Info/codeNameInput", "spring");
                Click("CodePanel/Info/generateBtn");
                Click("CodePanel/Info/saveBtn");
                // Saving writes exactly one file named spring_ followed by something, with a .txt
                // extension, into the world's data directory. Three of its lines must be 8
                // characters long.
                string file = Directory.GetFiles(world.DataDir, "spring_*.txt").Single();
                Assert.Equal(3, File.ReadAllLines(file).Count(l => l.Length == 8));
                Type("CodePanel/Info/awardIdInput", "7");
                Type("CodePanel/Info/yearInput", "2030");
                Type("CodePanel/Info/monthInput", "1");
                Type("CodePanel/Info/dayInput", "1");
                Click("CodePanel/Info/saveCloudBtn");
                // Uploading with award id 7 and an end date of 2030-1-1 stores one CodeInfo row
                // per generated code, so 3 rows.
                Assert.Equal(3, Rows("CodeInfo", "awardId", 7).Count);
                Type("CodePanel/Info/clearIdInput", "7");
                Click("CodePanel/Info/clearCloudBtn");
                Assert.Empty(Rows("CodeInfo", "awardId", 7));
            }
        }

        [Fact]
        public void AwardPanelAddsListsAndClearsAGiftPack()
        {
            using (World world = new World())
            {
                OpenConsole(world);
                Click("FunctionBtns/awardBtn");
                Type("AwardPanel/Info/awardIdInput", "7");
                Type("AwardPanel/Info/awardNameInput", "pack");
                Type("AwardPanel/Info/yearInput", "2030");
                Type("AwardPanel/Info/monthInput", "1");
                Type("AwardPanel/Info/dayInput", "1");
                Type("AwardPanel/Info/awardListInput", "302001:100");
                Click("AwardPanel/Info/generateBtn");
                Click("AwardPanel/Info/updateCloudBtn");
                // The award list entry typed as "302001:100" is logged after the pack id.
                Assert.Contains("7, 302001:100", Log("AwardPanel"));
                Type("AwardPanel/Info/clearIdInput", "7");
                Click("AwardPanel/Info/clearCloudBtn");
                Assert.Empty(Rows("AwardInfo", "id", 7));
            }
        }

        [Fact]
        public void ActivityPanelWritesListsAndClearsAnActivity()
        {
            using (World world = new World())
            {
                OpenConsole(world);
                Click("FunctionBtns/activityBtn");
                string[] fields = { "activityIdInput", "5", "activityNameInput", "spring", "beginYearInput", "2024", "beginMonthInput", "1", "beginDayInput", "1",
                    "endYearInput", "2030", "endMonthInput", "1", "endDayInput", "1", "awardListInput", "302001:100" };
                // The array holds name and value pairs, so i steps by 2: fields[i] names the input
                // and fields[i + 1] is what is typed into it.
                for (int i = 0; i < fields.Length; i += 2)
                {
                    Type("ActivityPanel/Info/" + fields[i], fields[i + 1]);
                }
                Click("ActivityPanel/Info/generateBtn");
                Click("ActivityPanel/Info/getAllBtn");
                Assert.Contains("活动信息:5, spring, 302001:100", Log("ActivityPanel"));
                Type("ActivityPanel/Info/clearIdInput", "5");
                Click("ActivityPanel/Info/clearCloudBtn");
                Assert.Empty(Rows("ActivityInfo", "id", 5));
                // Clearing by id removes the row from the store and the entry from the manager's
                // cache.
                Assert.Null(ActivityInfoManager.Instance.GetActivityInfo(5));
            }
        }
    }
}
