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
        const string Cells = "UI Root/UIManagers/SignRewardPopup(Clone)/SignReward/SignRewardLeft/SignRewardInfoBg/Item";

        static Dictionary<string, object> Date(DateTime t)
        {
            Dictionary<string, object> d = new Dictionary<string, object>();
            d["__type"] = "Date";
            d["iso"] = t.ToString("yyyy-MM-dd HH:mm:ss");
            return d;
        }

        [Fact]
        public void SigningContinuesTheStreakGivesDrawsAndADrawGrantsItsCell()
        {
            using (World world = new World())
            {
                // Signed in the three days before today.
                Dictionary<string, object> row = new Dictionary<string, object>();
                row["userName"] = SocialPlayer.Name;
                row["signFirstTime"] = Date(DateTime.Now.AddDays(-3));
                row["signLastTime"] = Date(DateTime.Now.AddDays(-1));
                row["lastGetPhysicTime"] = Date(DateTime.Now.AddDays(-1));
                BmobStore.Current.Insert("SignInInfo", row);
                UserInfo me = SocialPlayer.LogIn("Me", typeof(SignInManager));
                PlayerManager.isSign = false;

                UIManagers.Instance.OpenUI(UIType.SignRewardPopup);
                FrameLoop.Run(1f);
                Assert.Equal("200", World.Label(Cells + "1/ItemLabel"));
                SocialPlayer.Click(Right + "SignRightBtn");
                FrameLoop.Run(1f);
                Assert.True(PlayerManager.isSign);
                Assert.Equal("4  天", World.Label(Right + "DayNum"));
                Assert.Equal("2", World.Label(Right + "RewardRightBtn/RewardNumLabel"));
                string last = (string)((Dictionary<string, object>)BmobStore.Current.Table("SignInInfo").Single()["signLastTime"])["iso"];
                Assert.StartsWith(DateTime.Now.ToString("yyyy-MM-dd"), last);
                Assert.False(GameObject.Find(Right + "SignRightBtn").GetComponent<UIButton>().isEnabled);

                // A second sign-in the same day is refused and writes nothing.
                bool? again = null;
                SignInManager.Instance.SignIn(DateTime.Now, (ok, info) => again = ok);
                FrameLoop.Run(1f);
                Assert.False(again);

                int before = me.coin + me.diamond + me.physical;
                SocialPlayer.Click(Right + "RewardRightBtn");
                Assert.Equal("1", World.Label(Right + "RewardRightBtn/RewardNumLabel"));
                FrameLoop.Run(8f);
                // The drawn cell doubles its prize for the next draw; the player got the old prize.
                int won = 0;
                Dictionary<string, object> user = BmobStore.Current.Table("_User").Single();
                for (int i = 1; i <= 8; i++)
                {
                    int shown = int.Parse(World.Label(Cells + i + "/ItemLabel"));
                    int initial = (int)ConfigPool.Instance.GetConfigValue("Mark_Base", i.ToString(), "InitialValue");
                    if (shown == initial * 2)
                    {
                        won = initial;
                    }
                }
                Assert.NotEqual(0, won);
                Assert.Equal(before + won, me.coin + me.diamond + me.physical);
                Assert.Equal(before + won, Convert.ToInt32(user["coin"]) + Convert.ToInt32(user["diamond"]) + Convert.ToInt32(user["physical"]));
                PlayerManager.isSign = false;
                SocialPlayer.NoErrors();
            }
        }
    }
}
