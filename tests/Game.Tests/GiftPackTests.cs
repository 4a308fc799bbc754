/*
 * Checks the market's month-card pack and its daily diamonds, driving the home screen through Home
 * and World and reading the DiamondMonthCardInfo table and the user's diamond column in BmobStore.
 * BuyMonthCard opens the market, clicks the cost button of the grid item named 3 and confirms the
 * popup; BillingStandIn.AnswerPaid decides whether billing reports the payment. Receive clicks the
 * receive popup's button, after which the tests read the diamond total.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using cn.bmob.api;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class GiftPackTests
    {
        const string Grid = "_UIManager/UIScene_Market/PanelContainer/CommodityContainer/Scroll View/Grid/";

        static void BuyMonthCard()
        {
            // The market is shown directly through UIManager, and half a second lets its grid
            // build before the click.
            DevelopEngine.MonoSingleton<UIManager>.Instance.SetVisible("UIScene_Market", true);
            FrameLoop.Run(0.5f);
            Home.Click(Grid + "3/Cost_Button");
            // The popup's name is checked before confirming, so a wrong grid item fails here.
            Assert.Equal("月卡", World.Label("UI Root/FourPackagePopup/Popup/PopupName"));
            Home.Click("UI Root/FourPackagePopup/Popup/PopupGotoBtn");
            FrameLoop.Run(2f);
        }

        static void Receive()
        {
            ReceivePackage.Instance.transform.Find("Popup/ReceivePopupBtn").gameObject.SendMessage("OnClick");
            FrameLoop.Run(1f);
        }

        [Fact]
        public void TheMonthCardGoesToBillingWhichAnswersUnpaid()
        {
            using (World world = new World())
            {
                Home.Enter(0, 7);
                BuyMonthCard();
                // Unpaid, the only trace is the billing log line: no card row is written and
                // diamonds stay at 7.
                Assert.Contains(Debug.Lines, l => l.Contains("[BillManager] BillingWithIndex 004"));
                Assert.Empty(BmobStore.Current.Table("DiamondMonthCardInfo"));
                Assert.Equal(7L, (long)Home.UserRow()["diamond"]);
            }
        }

        [Fact]
        public void APaidMonthCardIsRecordedAndGivesTodaysDiamonds()
        {
            using (World world = new World())
            {
                Home.Enter(0, 7);
                // AnswerPaid is a static switch, reset in finally so a failing purchase can't
                // leave it set for later tests.
                BillingStandIn.AnswerPaid = true;
                try
                {
                    BuyMonthCard();
                }
                finally
                {
                    BillingStandIn.AnswerPaid = false;
                }
                SocialPlayer.NoErrors();
                Assert.Equal(29L, Home.Column("DiamondMonthCardInfo", "dayGet", r => true));
                Assert.Equal("月卡返钻", ReceivePackage.Instance.transform.Find("Popup/PopupName").GetComponent<UILabel>().text);
                Receive();
                // 7 diamonds before, 82 after receiving: 75 added.
                Assert.Equal(82L, (long)Home.UserRow()["diamond"]);
            }
        }

        [Fact]
        public void AnActiveCardGivesTheDailyDiamondsAtTheStart()
        {
            using (World world = new World())
            {
                // A card that began 5 days ago, ends in 10, was last collected yesterday, and has
                // dayGet 11 and isAbleGet set.
                Dictionary<string, object> card = new Dictionary<string, object>();
                card["userName"] = Home.UserName;
                card["startDate"] = World.Date(DateTime.Now.AddDays(-5));
                card["endDate"] = World.Date(DateTime.Now.AddDays(10));
                card["lastGetDate"] = World.Date(DateTime.Now.AddDays(-1));
                card["dayGet"] = 11L;
                card["isAbleGet"] = true;
                BmobStore.Current.Insert("DiamondMonthCardInfo", card);
                // Entering home with 5 diamonds brings up the day's receive popup without any
                // purchase.
                Home.Enter(0, 5);
                SocialPlayer.NoErrors();
                Receive();
                // 5 before, 80 after receiving (75 added, as for a new card), and dayGet falls
                // from 11 to 10.
                Assert.Equal(80L, (long)Home.UserRow()["diamond"]);
                Assert.Equal(10L, Home.Column("DiamondMonthCardInfo", "dayGet", r => true));
            }
        }
    }
}
