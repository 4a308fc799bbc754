/*
 * Drives the daily sign-in popup: signing in, the draw counter that signing grants, the draw
 * itself and buying extra draws with diamonds. The first test inserts a SignInInfo row before
 * login, so the client picks up an existing streak; the second test starts fresh through
 * RolesTests.LogIn. PlayerManager.isSign is static, so each test sets it to false before opening
 * the popup and again at the end, leaving later tests unsigned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using cn.bmob.api;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SignInTests
    {
        const string Right = "UI Root/UIManagers/SignRewardPopup(Clone)/SignReward/SignRewardRight/";
        /// <summary>
        /// A cell number from 1 to 8 and "/ItemLabel" are appended to reach each draw cell's label.
        /// </summary>
        const string Cells = "UI Root/UIManagers/SignRewardPopup(Clone)/SignReward/SignRewardLeft/SignRewardInfoBg/Item";

        [Fact]
        public void SigningContinuesTheStreakGivesDrawsAndADrawGrantsItsCell()
        {
            using (World world = new World())
            {
                // Signed in the three days before today.
                Dictionary<string, object> row = new Dictionary<string, object>();
                row["userName"] = SocialPlayer.Name;
                // First sign-in three days ago and last one yesterday, so today continues the
                // streak as its fourth day, which the DayNum label shows below.
                row["signFirstTime"] = World.Date(DateTime.Now.AddDays(-3));
                row["signLastTime"] = World.Date(DateTime.Now.AddDays(-1));
                row["lastGetPhysicTime"] = World.Date(DateTime.Now.AddDays(-1));
                BmobStore.Current.Insert("SignInInfo", row);
                UserInfo me = SocialPlayer.LogIn("Me");
                // Reset after login so the popup offers today's sign-in.
                PlayerManager.isSign = false;

                UIManagers.Instance.OpenUI(UIType.SignRewardPopup);
                FrameLoop.Run(1f);
                // Cell 1 shows 200 before any draw has changed it.
                Assert.Equal("200", World.Label(Cells + "1/ItemLabel"));
                SocialPlayer.Click(Right + "SignRightBtn");
                FrameLoop.Run(1f);
                Assert.True(PlayerManager.isSign);
                Assert.Equal("4  天", World.Label(Right + "DayNum"));
                // Day four grants two draws; a first day grants one, as the second test shows.
                Assert.Equal("2", World.Label(Right + "RewardRightBtn/RewardNumLabel"));
                // signLastTime is stored as a dictionary with an "iso" string; its date prefix
                // must be today.
                string last = (string)((Dictionary<string, object>)BmobStore.Current.Table("SignInInfo").Single()["signLastTime"])["iso"];
                Assert.StartsWith(DateTime.Now.ToString("yyyy-MM-dd"), last);
                Assert.False(GameObject.Find(Right + "SignRightBtn").GetComponent<UIButton>().isEnabled);

                // A second sign-in the same day is refused and writes nothing.
                bool? again = null;
                // Calls SignIn directly with today's date; the callback's first argument is false
                // when the sign-in is refused.
                SignInManager.Instance.SignIn(DateTime.Now, (ok, info) => again = ok);
                FrameLoop.Run(1f);
                Assert.False(again);

                // Sums all three currencies because the drawn prize may be any of them.
                int before = me.coin + me.diamond + me.physical;
                SocialPlayer.Click(Right + "RewardRightBtn");
                // The counter drops to 1 as soon as the button is clicked, before the draw's 8 s
                // run out.
                Assert.Equal("1", World.Label(Right + "RewardRightBtn/RewardNumLabel"));
                FrameLoop.Run(8f);
                // The drawn cell doubles its prize for the next draw; the player got the old prize.
                int won = 0;
                Dictionary<string, object> user = BmobStore.Current.Table("_User").Single();
                // Finds the cell showing twice its Mark_Base InitialValue; for example, a cell
                // with initial value 300 showing 600 gives won = 300.
                for (int i = 1; i <= 8; i++)
                {
                    int shown = int.Parse(World.Label(Cells + i + "/ItemLabel"));
                    int initial = (int)ConfigPool.Instance.GetConfigValue("Mark_Base", i.ToString(), "InitialValue");
                    if (shown == initial * 2)
                    {
                        won = initial;
                    }
                }
                // If no cell doubled, won stays 0 and the test fails here.
                Assert.NotEqual(0, won);
                Assert.Equal(before + won, me.coin + me.diamond + me.physical);
                // The stored row's sum must match the in-memory sum.
                Assert.Equal(before + won, Convert.ToInt32(user["coin"]) + Convert.ToInt32(user["diamond"]) + Convert.ToInt32(user["physical"]));
                PlayerManager.isSign = false;
                SocialPlayer.NoErrors();
            }
        }
    
        [Fact]
        public void WithNoDrawsLeftTheDrawIsRefusedAndAnExtraDrawCostsThirtyDiamonds()
        {
            using (World world = new World())
            {
                // 40 diamonds cover one 30-diamond extra draw and leave 10, too few for a second
                // one.
                RolesTests.LogIn(world, 0, 40);
                PlayerManager.isSign = false;
                UIManagers.Instance.OpenUI(UIType.SignRewardPopup);
                FrameLoop.Run(1f);
                // The first day of signing gives one draw.
                SocialPlayer.Click(Right + "SignRightBtn");
                FrameLoop.Run(1f);
                Assert.Equal("1", World.Label(Right + "RewardRightBtn/RewardNumLabel"));
                SocialPlayer.Click(Right + "RewardRightBtn");
                FrameLoop.Run(8f);
                // With the counter at 0, this second draw is refused with the prompt.
                SocialPlayer.Click(Right + "RewardRightBtn");
                FrameLoop.Run(1f);
                Assert.Contains("次数不足请购买", RolesTests.Prompts());
                Assert.Equal("0", World.Label(Right + "RewardRightBtn/RewardNumLabel"));

                int diamond = LoginManager.Instance.userInfo.diamond;
                SocialPlayer.Click(Right + "BuyRightBtn");
                FrameLoop.Run(1f);
                Assert.Equal("30", World.Label("UI Root/BuyGoodsPopup/BuyGoods/BuyGoodsInfo/MasonryNum"));
                SocialPlayer.Click("UI Root/BuyGoodsPopup/BuyGoods/BuyGoodsInfo/BuyGoodsBuyBtn");
                FrameLoop.Run(1f);
                Assert.Equal(diamond - 30, LoginManager.Instance.userInfo.diamond);
                // The stored diamond count is a long, hence the cast on the expected value.
                Assert.Equal((long)(diamond - 30), BmobStore.Current.Table("_User")[0]["diamond"]);
                Assert.Equal("1", World.Label(Right + "RewardRightBtn/RewardNumLabel"));
                Assert.Contains("购买成功+1", RolesTests.Prompts());

                // Too few diamonds for another: the prompt offers the diamond shop, nothing is charged.
                SocialPlayer.Click(Right + "BuyRightBtn");
                // The buy popup opens on the first click; with 10 diamonds left, confirming is
                // refused and nothing is charged.
                SocialPlayer.Click("UI Root/BuyGoodsPopup/BuyGoods/BuyGoodsInfo/BuyGoodsBuyBtn");
                FrameLoop.Run(1f);
                Assert.Equal("钻石不足", World.Label("UI Root/PopupInfo/Popup/PopupName"));
                Assert.Equal(diamond - 30, LoginManager.Instance.userInfo.diamond);
                Assert.Equal("1", World.Label(Right + "RewardRightBtn/RewardNumLabel"));

                // Uses the bought draw; the 8 s that follow let the draw run out before isSign is
                // reset.
                SocialPlayer.Click(Right + "RewardRightBtn");
                Assert.Equal("0", World.Label(Right + "RewardRightBtn/RewardNumLabel"));
                FrameLoop.Run(8f);
                PlayerManager.isSign = false;
                SocialPlayer.NoErrors();
            }
        }
    }
}
