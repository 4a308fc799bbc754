/*
 * Checks the coin, stamina and diamond shop popups for a player set up by Home.Enter with given
 * coin and diamond amounts (the stamina tests pass an extra argument). Each test opens a popup via
 * UIManagers, clicks the first grid item or the buy button, and waits with FrameLoop. It then
 * compares both the in-memory Home.User and the stored user row, so local and cloud values must
 * agree. A purchase that cannot be paid must leave the row unchanged and show the shared popup.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ShopTests
    {
        /// <summary>
        /// Prefix to the coin grid; the tests click the first BuyGridItem(Clone) that the path
        /// lookup finds.
        /// </summary>
        const string Coin = "UI Root/UIManagers/BuyCoinPopup(Clone)/BuyCoin/BuyCoinScrollView/BuyCoinGrid/";

        static string PopupText()
        {
            // Joins the UILabel text of every LabelText with "|", so a Contains check finds the
            // reward text whichever label holds it.
            return string.Join("|", Object.FindObjectsOfType<LabelText>().Select(l => l.GetComponent<UILabel>().text));
        }

        [Fact]
        public void CoinsAreBoughtWithDiamonds()
        {
            using (World world = new World())
            {
                Home.Enter(100, 30);
                UIManagers.Instance.OpenUI(UIType.BuyCoinPopup);
                FrameLoop.Run(1f);
                // The first item costs 10 diamonds: buying it takes diamonds from 30 to 20 and
                // coins from 100 to 1100.
                Assert.Equal("10", World.Label(Coin + "BuyGridItem(Clone)/BuyBtn/PriceNum"));

                Home.Click(Coin + "BuyGridItem(Clone)/SpriteBtn");
                // The purchase completes over several frames, so this waits up to 5 s for the coin
                // count to change.
                Assert.True(FrameLoop.RunUntil(() => Home.User.coin == 1100, 5f));
                Assert.Equal(20, Home.User.diamond);
                // The stored row holds longs, hence the casts.
                Assert.Equal(1100L, (long)Home.UserRow()["coin"]);
                Assert.Equal(20L, (long)Home.UserRow()["diamond"]);
                Assert.Contains("获得1000金币", PopupText());
            }
        }

        [Fact]
        public void NotEnoughDiamondsShowsThePrompt()
        {
            using (World world = new World())
            {
                Home.Enter(100, 5);
                UIManagers.Instance.OpenUI(UIType.BuyCoinPopup);
                FrameLoop.Run(1f);
                Home.Click(Coin + "BuyGridItem(Clone)/SpriteBtn");
                FrameLoop.Run(1f);
                // 5 diamonds is below the price of 10, so the shared popup's title shows the
                // prompt and both stored values stay as entered.
                Assert.Equal("钻石不足", World.Label("UI Root/PopupInfo/Popup/PopupName"));
                Assert.Equal(100L, (long)Home.UserRow()["coin"]);
                Assert.Equal(5L, (long)Home.UserRow()["diamond"]);

                // Its goto button leads to the diamond shop.
                Home.Click("UI Root/PopupInfo/Popup/PopupGotoBtn");
                Assert.NotNull(GameObject.Find("UI Root/UIManagers/BuyDiamondPopup(Clone)"));
            }
        }

        [Fact]
        public void StaminaCostsTwentyDiamonds()
        {
            using (World world = new World())
            {
                // The start refills the stamina that regenerated while away (to 30).
                Home.Enter(0, 25, 3);
                Assert.Equal(30, Home.User.physical);
                UIManagers.Instance.OpenUI(UIType.BuyPhysicalPopup);
                FrameLoop.Run(1f);
                Home.Click("UI Root/UIManagers/BuyPhysicalPopup(Clone)/BuyPhysical/BuyPhysicalInfo/BuyPhysicalBuyBtn");
                // 20 diamonds take 25 down to 5, and one purchase adds 30 stamina (30 to 60).
                Assert.True(FrameLoop.RunUntil(() => Home.User.physical == 60, 5f));
                Assert.Equal(5, Home.User.diamond);
                Assert.Equal(60L, (long)Home.UserRow()["physical"]);
                Assert.Equal(5L, (long)Home.UserRow()["diamond"]);

            }
        }

        [Fact]
        public void StaminaWithoutTwentyDiamondsShowsThePrompt()
        {
            using (World world = new World())
            {
                // 5 diamonds is below the 20 needed, so stamina stays at the refilled 30.
                Home.Enter(0, 5, 3);
                UIManagers.Instance.OpenUI(UIType.BuyPhysicalPopup);
                FrameLoop.Run(1f);
                Home.Click("UI Root/UIManagers/BuyPhysicalPopup(Clone)/BuyPhysical/BuyPhysicalInfo/BuyPhysicalBuyBtn");
                FrameLoop.Run(2f);
                Assert.Equal("钻石不足", World.Label("UI Root/PopupInfo/Popup/PopupName"));
                Assert.Equal(30L, (long)Home.UserRow()["physical"]);
                Assert.Equal(5L, (long)Home.UserRow()["diamond"]);
            }
        }

        [Fact]
        public void DiamondsForMoneyGoToBillingWhichAnswersUnpaid()
        {
            using (World world = new World())
            {
                Home.Enter(0, 7);
                UIManagers.Instance.OpenUI(UIType.BuyDiamondPopup);
                FrameLoop.Run(1f);
                Home.Click("UI Root/UIManagers/BuyDiamondPopup(Clone)/BuyDiamond/BuyDiamondScrollView/BuyDiamondGrid/BuyGridItem(Clone)/SpriteBtn");
                FrameLoop.Run(3f);
                // The money purchase goes through BillManager with index 001; the unpaid answer
                // leaves diamonds at 7 locally and in the row.
                Assert.Contains(Debug.Lines, l => l.Contains("[BillManager] BillingWithIndex 001"));
                Assert.Equal(7, Home.User.diamond);
                Assert.Equal(7L, (long)Home.UserRow()["diamond"]);
            }
        }
    }
}
