/*
 * Covers coin and diamond purchases on the market screen, which these tests open directly through
 * UIManager.SetVisible instead of the home StoreBtn. Each test runs in its own World. The Theory
 * runs the coin purchase twice: once for a fresh player and once with a MarketUserBuy record from
 * an earlier round. Both runs expect the same limit and the same count after the buy.
 */
using System.Collections.Generic;
using System.Linq;
using DevelopEngine;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MarketTests
    {
        const string Grid = "_UIManager/UIScene_Market/PanelContainer/CommodityContainer/Scroll View/Grid/";

        static void OpenMarket(int coin, int diamond)
        {
            Home.Enter(coin, diamond);
            // Making UIScene_Market visible skips the home screen's button. The half second of
            // frames lets the rows fill in.
            MonoSingleton<UIManager>.Instance.SetVisible("UIScene_Market", true);
            FrameLoop.Run(0.5f);
        }

        static string Texts()
        {
            return string.Join("|", Object.FindObjectsOfType<LabelText>().Select(l => l.GetComponent<UILabel>().text));
        }

        // oldRound: the player holds the record of an earlier round of offer 1 (the seed's round starts 2016-01-01).
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void GoodsAreBoughtWithCoinsWithinTheLimitAndRecorded(bool oldRound)
        {
            using (World world = new World())
            {
                if (oldRound)
                {
                    // The earlier-round record has buyCount 2 and is dated 2015. Even so, the
                    // limit still reads 2 and the record's count after one buy is 1.
                    cn.bmob.api.BmobStore.Current.Insert("MarketUserBuy", new Dictionary<string, object>
                    {
                        { "userName", Home.UserName }, { "id", 1L }, { "buyCount", 2L }, { "buyTime", World.Date(new System.DateTime(2015, 1, 1)) },
                    });
                }
                OpenMarket(500, 0);
                Assert.Equal("可买2", World.Label(Grid + "1/LeftCount_Value"));
                Assert.Equal("8", World.Label(Grid + "2/Cost_Button/CostNumber_Value"));

                Home.Click(Grid + "1/Cost_Button");
                // Polls the client's own user object first, then runs another second so that the
                // stored row, the backpack and the buy record are written before they are read.
                Assert.True(FrameLoop.RunUntil(() => Home.User.coin == 400, 5f));
                FrameLoop.Run(1f);
                Assert.Equal(400L, (long)Home.UserRow()["coin"]);
                // One buy of offer 1 costs 100 coins (500 to 400), adds one 303001 and lowers the
                // remaining limit from 2 to 1.
                Assert.Equal(1L, Home.Column("BackpackInfo", "count", r => (long)r["id"] == 303001));
                Assert.Equal(1L, Home.Column("MarketUserBuy", "buyCount", r => (long)r["id"] == 1));
                Assert.Equal("可买1", World.Label(Grid + "1/LeftCount_Value"));
                Assert.Equal("你有：1", World.Label(Grid + "1/HaveNumber_Value"));
                Assert.Contains("购买成功", Texts());
            }
        }

        [Fact]
        public void NotEnoughDiamondsBuysNothing()
        {
            using (World world = new World())
            {
                OpenMarket(0, 5);
                // Row 2 costs 8 diamonds, more than the 5 held, so the balance stays at 5 and no
                // backpack row appears.
                Home.Click(Grid + "2/Cost_Button");
                FrameLoop.Run(1f);
                Assert.Contains("钻石不足", Texts());
                Assert.Equal(5L, (long)Home.UserRow()["diamond"]);
                Assert.Empty(cn.bmob.api.BmobStore.Current.Table("BackpackInfo"));
            }
        }
    }
}
