/*
 * Drives the market screen through the real UI, with a fresh World for each test. Each test enters
 * the home screen with chosen coins and diamonds, opens the store from the home StoreBtn, and
 * clicks scene paths built from the path constants. It then checks both the on-screen labels and
 * the rows BmobStore holds. Purchases that go through billing use BuyPack, which sets
 * BillingStandIn.AnswerPaid only for its confirm click and the frames after it. Texts gathers
 * every LabelText's label, so a prompt can be checked without knowing where it appears.
 */
using System.Collections.Generic;
using System.Linq;
using cn.bmob.api;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The market's pack-size panel, detail screen and tabs, and the paid gift packs.
    public class MarketPackTests
    {
        /// <summary>
        /// The prefixes are joined by plain concatenation, so each ends in a slash and the suffixes
        /// passed in start without one. Grid rows are addressed by their child name, such as "1" or
        /// "5".
        /// </summary>
        const string Market = "_UIManager/UIScene_Market/PanelContainer/";
        const string Grid = Market + "CommodityContainer/Scroll View/Grid/";
        const string More = "_UIManager/UIScene_MoreCommodity/PanelContainer/";
        const string HomeButtons = "UI Root/UIManagers/ManiInterfaceUI(Clone)/FunctionInfo/functionBtns/";
        const string Packs = "UI Root/FourPackagePopup/Popup/";

        /// <summary>
        /// Enters the home screen with the given balances and clicks StoreBtn. Half a second of
        /// frames then lets the market rows exist before any test looks them up by path.
        /// </summary>
        static void OpenMarket(int coin, int diamond)
        {
            Home.Enter(coin, diamond);
            Home.Click(HomeButtons + "StoreBtn");
            FrameLoop.Run(0.5f);
        }

        static string Texts()
        {
            // Joins the text of every label that carries a LabelText component with '|', so
            // Assert.Contains finds a prompt as a substring wherever it is shown.
            return string.Join("|", Object.FindObjectsOfType<LabelText>().Select(l => l.GetComponent<UILabel>().text));
        }

        static bool Shown(string path)
        {
            // GameObject.Find returns only active objects, so a hidden row, sprite or panel counts
            // as not shown.
            return GameObject.Find(path) != null;
        }

        [Fact]
        public void ThePackSizePanelListsTheSizesAndBuysOne()
        {
            using (World world = new World())
            {
                OpenMarket(1000, 0);
                // Row 1's More_Button opens the pack-size screen, UIScene_MoreCommodity, for that
                // commodity.
                Home.Click(Grid + "1/More_Button");
                SocialPlayer.NoErrors();
                Assert.Equal("铜宝箱", World.Label(More + "Name_Value"));
                Assert.Equal("您有0个", World.Label(More + "HaveNumber_Value"));
                Assert.Equal("450", World.Label(More + "CommodityContainer/Scroll View/Grid/4/Cost_Button/CostNumber_Value"));
                Assert.Equal("五", World.Label(More + "CommodityContainer/Scroll View/Grid/4/Sale_Sprite/_countValue"));
                Assert.Equal("50", World.Label(More + "CommodityContainer/Scroll View/Grid/5/Cost_Button/CostNumber_Value"));
                // Size 4 carries a sale badge; size 5 has its Sale_Sprite inactive.
                Assert.False(Shown(More + "CommodityContainer/Scroll View/Grid/5/Sale_Sprite"));

                // Buying size 4 for 450 out of 1000 coins leaves 550 and adds 10 of item 303001.
                Home.Click(More + "CommodityContainer/Scroll View/Grid/4/Cost_Button");
                // The backpack row arrives after some frames, so the test polls for up to five
                // seconds. It then runs one more second so the coin write and the label refresh
                // also land.
                Assert.True(FrameLoop.RunUntil(() => Home.Count("BackpackInfo", 303001) == 10, 5f));
                FrameLoop.Run(1f);
                Assert.Equal(550L, (long)Home.UserRow()["coin"]);
                Assert.Equal("您有10个", World.Label(More + "HaveNumber_Value"));
                // The market row behind the pack-size screen refreshes its holdings as well.
                Assert.Equal("你有：10", World.Label(Grid + "1/HaveNumber_Value"));
            }
        }

        [Fact]
        public void ABiggerPackNeedsTheDiamondsForIt()
        {
            using (World world = new World())
            {
                // 49 diamonds is one short of the 50 shown for size 5, so the buy must be refused
                // with nothing spent.
                OpenMarket(0, 49);
                Home.Click(Grid + "1/More_Button");
                Home.Click(More + "CommodityContainer/Scroll View/Grid/5/Cost_Button");
                FrameLoop.Run(1f);
                Assert.Contains("钻石不足", Texts());
                Assert.Equal(49L, (long)Home.UserRow()["diamond"]);
                // An empty BackpackInfo table shows that nothing was granted, not even a row with
                // a count of zero.
                Assert.Empty(BmobStore.Current.Table("BackpackInfo"));
            }
        }

        [Fact]
        public void TheDetailScreenShowsTheGoodsAndCloses()
        {
            using (World world = new World())
            {
                OpenMarket(0, 0);
                // Clicking a row's Container, not its Cost_Button, opens the detail screen instead
                // of buying.
                Home.Click(Grid + "2/Container");
                const string Detail = "_UIManager/UIScene_CommodityProperty/PanelContainer/";
                Assert.Equal("铜宝箱x5", World.Label(Detail + "Name_Value"));
                Assert.Equal("五个铜宝箱", World.Label(Detail + "Des_Value"));
                Assert.Equal("X5", World.Label(Detail + "Grade_Sprite/_count"));
                Home.Click(Detail + "Back_Button");
                // Back_Button must deactivate or remove the detail panel, because Shown goes by
                // GameObject.Find.
                Assert.False(Shown(Detail));
            }
        }

        [Fact]
        public void TheTabsFilterTheRows()
        {
            using (World world = new World())
            {
                OpenMarket(0, 0);
                // The default tab shows rows 1 and 4 but hides 5. All shows 1 and 5 and hides 4.
                // Others hides 1 and shows rows 5 to 7, the packs that BuyPack works with.
                Assert.True(Shown(Grid + "4") && Shown(Grid + "1"));
                Assert.False(Shown(Grid + "5"));
                Home.Click(Market + "Tabs/All");
                Assert.False(Shown(Grid + "4"));
                Assert.True(Shown(Grid + "1") && Shown(Grid + "5"));
                // Only the selected tab's Chose_Sprite is active.
                Assert.True(Shown(Market + "Tabs/All/Chose_Sprite"));
                Assert.False(Shown(Market + "Tabs/Sale/Chose_Sprite"));
                Home.Click(Market + "Tabs/Others");
                Assert.False(Shown(Grid + "1"));
                Assert.True(Shown(Grid + "5") && Shown(Grid + "6") && Shown(Grid + "7"));
            }
        }

        // Buys the pack on the market row under the Others tab, confirmed on the pack popup.
        static void BuyPack(string row, bool paid)
        {
            // Rows 5 to 7 are active only under Others, so this tab click comes first even when
            // the tab is already selected.
            Home.Click(Market + "Tabs/Others");
            Home.Click(Grid + row + "/Cost_Button");
            // AnswerPaid is set before the confirm click, so the billing answer that this click
            // triggers reports paid or unpaid as the caller asked.
            BillingStandIn.AnswerPaid = paid;
            try
            {
                Home.Click(Packs + "PopupGotoBtn");
                // Two seconds of frames inside the try let the billing answer and any grants that
                // follow it finish while the flag still holds.
                FrameLoop.Run(2f);
            }
            finally
            {
                // The flag is reset in finally, so a failing click cannot leave later tests
                // receiving paid answers.
                BillingStandIn.AnswerPaid = false;
            }
        }

        [Fact]
        public void TheKeyPackGoesToBillingWhichAnswersUnpaid()
        {
            using (World world = new World())
            {
                OpenMarket(0, 0);
                Home.Click(Market + "Tabs/Others");
                Assert.Equal("10", World.Label(Grid + "5/Cost_Button/CostNumber_Value"));
                BuyPack("5", false);
                // The logged BillingWithIndex line shows the confirm reached billing. With an
                // unpaid answer, no keys reach BoxInfo.
                Assert.Contains(Debug.Lines, l => l.Contains("[BillManager] BillingWithIndex 005"));
                Assert.Empty(BmobStore.Current.Table("BoxInfo"));
            }
        }

        [Fact]
        public void APaidKeyPackGivesTenOfEachKey()
        {
            using (World world = new World())
            {
                OpenMarket(0, 0);
                BuyPack("5", true);
                SocialPlayer.NoErrors();
                // Keys are counted in BoxInfo, not BackpackInfo, with one count per key id.
                Assert.Equal(10L, Home.Count("BoxInfo", 301001));
                Assert.Equal(10L, Home.Count("BoxInfo", 301002));
                Assert.Equal(10L, Home.Count("BoxInfo", 301003));
                Assert.Contains("钥匙礼包购买成功", Texts());
            }
        }

        [Fact]
        public void APaidGrowthPackGivesCoinsAndShardsOnce()
        {
            using (World world = new World())
            {
                OpenMarket(0, 0);
                BuyPack("6", true);
                SocialPlayer.NoErrors();
                // From a balance of zero, the growth pack grants 100000 coins, 15 of item 201001
                // and one 304001.
                Assert.Equal(100000L, (long)Home.UserRow()["coin"]);
                Assert.Equal(15L, Home.Count("BackpackInfo", 201001));
                Assert.Equal(1L, Home.Count("BackpackInfo", 304001));
                Assert.Contains("购买成功，获得100000金币、15个波弟碎片", Texts());
                // A second click on row 6 is refused with the once-only prompt before the pack
                // popup opens, so FourPackagePopup stays absent.
                Home.Click(Grid + "6/Cost_Button");
                Assert.Contains("只能购买一次", Texts());
                Assert.False(Shown("UI Root/FourPackagePopup"));
            }
        }

        // The fund returns what the role bonus has earned so far: two roles make 50%, past the 33% and
        // 46% steps (120 + 240 diamonds), without the role screen, which keeps the fund's steps, ever shown.
        [Fact]
        public void APaidFundReturnsTheDiamondsTheBonusHasEarned()
        {
            using (World world = new World())
            {
                // The role row must exist before Home.Enter so that the bonus the fund reads
                // already counts two roles. The store is then opened the same way OpenMarket does.
                Dictionary<string, object> role = new Dictionary<string, object>();
                role["userName"] = Home.UserName;
                role["id"] = 2002L;
                role["level"] = 1L;
                role["grade"] = 1L;
                BmobStore.Current.Insert("RoleInfo", role);
                Home.Enter(0, 0);
                Home.Click(HomeButtons + "StoreBtn");
                FrameLoop.Run(0.5f);
                BuyPack("7", true);
                SocialPlayer.NoErrors();
                Assert.Equal(1L, Home.Count("BackpackInfo", 304002));
                // 120 + 240 = 360 diamonds from a balance of zero, and one 304002 is added to the
                // backpack.
                Assert.Equal(360L, (long)Home.UserRow()["diamond"]);
                Assert.Contains("成长基金返钻360", Texts());
            }
        }
    }
}
