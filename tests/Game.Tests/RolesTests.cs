using System.Collections.Generic;
using System.IO;
using System.Linq;
using cn.bmob.api;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class RolesTests
    {
        // A returning player (the device account) with these coins and diamonds and role 1001 owned;
        // the client starts, logs in, loads the player's data through its own code and shows the home
        // screen.
        public static void LogIn(World world, int coin, int diamond, Dictionary<string, object> extraRole = null, int prestige = 0)
        {
            World.ReturningPlayer(coin, diamond, prestige: prestige, nick: "tester");
            if (extraRole != null)
            {
                BmobStore.Current.Insert("RoleInfo", extraRole);
            }
            world.StartGame();
            Assert.True(FrameLoop.RunUntil(() => FrameLoop.ActiveScene == "MainUIScene" && UIManagers.Instance != null, 120f));
            // The main scene's UIInfo has created the screens (hidden) and the role purchase popup is in the scene.
            FrameLoop.Run(3f);
            Assert.True(FrameLoop.Errors.Count == 0, string.Join("\n", FrameLoop.Errors));
        }

        public static void Click(string path)
        {
            Host.Commands.Click(path, TextWriter.Null);
            FrameLoop.Run(2f);
        }

        static Dictionary<string, object> Row(string table, int id)
        {
            return BmobStore.Current.Table(table).FirstOrDefault(r => System.Convert.ToInt32(r["id"]) == id);
        }

        static void OpenRoles()
        {
            new GameObject("ShowRole", typeof(ShowRole)).SendMessage("OnClick");
            FrameLoop.Run(1f);
        }

        const string Screen = "_UIManager/UIScene_RoleSystem/PanelContainer/";

        // The role list's item for the n-th role of config rolein (items keep the prefab's name).
        static Transform Item(int n)
        {
            return GameObject.Find(Screen + "RoleList/ScrollRoot/Grid").transform.GetChild(n);
        }

        static string Text(Transform item, string path)
        {
            return item.Find(path).GetComponent<UILabel>().text;
        }

        static void ClickOn(Transform t)
        {
            t.gameObject.SendMessage("OnClick");
            FrameLoop.Run(2f);
        }

        [Fact]
        public void RoleListShowsEachRoleAndLevelsUpWithCoins()
        {
            using (World world = new World())
            {
                LogIn(world, 500, 0);
                OpenRoles();
                Assert.Equal("LV.1", Text(Item(0), "NoLock/_levelValue"));
                Assert.Equal("升级", Text(Item(0), "_updateButton/_statusValue"));
                Assert.Equal("100", Text(Item(0), "_updateButton/_needValue"));
                Assert.Equal("购买", Text(Item(1), "_updateButton/_statusValue"));
                Assert.Equal("25%", World.Label(Screen + "_totalScoreAdditionValue"));

                ClickOn(Item(0).Find("_updateButton"));
                Click("_UIManager/UIScene_RoleProperty/PanelContainer/_updateButton");
                Assert.Equal(2L, Row("RoleInfo", 1001)["level"]);
                Assert.Equal(400, LoginManager.Instance.userInfo.coin);
                Assert.Equal("LV.2", World.Label("_UIManager/UIScene_RoleProperty/PanelContainer/_levelValue"));
            }
        }
        const string Buy = "UI Root/BuyGoodsPopup/BuyGoods/BuyGoodsInfo/";

        public static string[] Prompts()
        {
            return GameObject.Find("UI Root/PopupText").GetComponentsInChildren<UILabel>().Select(l => l.text).ToArray();
        }

        [Fact]
        public void BuyingARoleWithDiamondsChargesOnceAndSelectsIt()
        {
            using (World world = new World())
            {
                LogIn(world, 0, 150);
                OpenRoles();
                Assert.Equal("100", Text(Item(1), "_updateButton/_needValue"));
                // Opened, cancelled, opened again: one confirm buys once (the log counted from here:
                // it keeps the lines of earlier tests).
                int mark = Debug.Lines.Count;
                ClickOn(Item(1).Find("_updateButton"));
                Click(Buy + "BuyGoodsCancelBtn");
                ClickOn(Item(1).Find("_updateButton"));
                Click(Buy + "BuyGoodsBuyBtn");
                FrameLoop.Run(3f);
                Assert.Equal(50, LoginManager.Instance.userInfo.diamond);
                Assert.Single(BmobStore.Current.Table("RoleInfo"), r => System.Convert.ToInt32(r["id"]) == 2002);
                Assert.Single(Debug.Lines.Skip(mark), l => l == "角色2002进阶到1");
                Assert.Equal(1L, Row("RoleInfo", 2002)["grade"]);
                Assert.Equal(2002, LoginManager.Instance.userInfo.roleType);
                Assert.Equal(2002L, BmobStore.Current.Table("_User")[0]["roleType"]);
                Assert.Equal("LV.1", Text(Item(1), "NoLock/_levelValue"));
            }
        }

        [Fact]
        public void NotEnoughDiamondsOrCoinsGivesThePrompt()
        {
            using (World world = new World())
            {
                LogIn(world, 50, 20);
                OpenRoles();
                ClickOn(Item(1).Find("_updateButton"));
                Click(Buy + "BuyGoodsBuyBtn");
                Assert.Contains("钻石不足", Prompts());
                Assert.Null(Row("RoleInfo", 2002));

                ClickOn(Item(0).Find("_updateButton"));
                Click("_UIManager/UIScene_RoleProperty/PanelContainer/_updateButton");
                Assert.Contains("金币不足，请先购买金币", Prompts());
                Assert.Equal(1L, Row("RoleInfo", 1001)["level"]);
                Assert.Equal(50, LoginManager.Instance.userInfo.coin);
            }
        }

        [Fact]
        public void FragmentsCallARoleAndAdvanceItToTheTopGradeThatStillLevelsUp()
        {
            using (World world = new World())
            {
                BmobStore.Current.Insert("BackpackInfo", new Dictionary<string, object>
                {
                    { "username", "device-1" }, { "id", 306002L }, { "count", 30L },
                });
                LogIn(world, 500, 0);
                OpenRoles();
                Assert.Equal("10", Text(Item(1), "_updateButton/_needValue"));
                ClickOn(Item(1).Find("_updateButton"));
                FrameLoop.Run(3f);
                Assert.Equal(1L, Row("RoleInfo", 2002)["grade"]);
                Assert.Equal(20L, Row("BackpackInfo", 306002)["count"]);
                Assert.Equal(2002, LoginManager.Instance.userInfo.roleType);

                // Grade 1 with 20 fragments on hand: the list offers the advance.
                Assert.Equal("进阶", Text(Item(1), "_updateButton/_statusValue"));
                ClickOn(Item(1).Find("_updateButton"));
                Click("_UIManager/UIScene_RoleProperty/PanelContainer/_updateButton");
                Assert.Equal(2L, Row("RoleInfo", 2002)["grade"]);
                Assert.Equal(0L, Row("BackpackInfo", 306002)["count"]);

                // At the top grade the role still levels up with coins, in the list and on its screen.
                Assert.Equal("升级", Text(Item(1), "_updateButton/_statusValue"));
                Click("_UIManager/UIScene_RoleProperty/PanelContainer/_updateButton");
                Assert.Equal(2L, Row("RoleInfo", 2002)["level"]);
                Assert.Equal(400, LoginManager.Instance.userInfo.coin);
            }
        }

        const string Home = "UI Root/UIManagers/ManiInterfaceUI(Clone)";
        const string Body = "UI Root/BodiPanel/";

        // The role screen opened from the home screen's role button takes the home screen's place; buying
        // a role puts its model on the home screen and its animation on its list item; the back button
        // brings the home screen back.
        [Fact]
        public void TheRoleScreenReplacesTheHomeScreenAndItsChoiceIsShownThere()
        {
            using (World world = new World())
            {
                LogIn(world, 0, 150);
                Assert.NotNull(GameObject.Find(Body + "RoleParent/role_1001_0"));
                Click(Home + "/FunctionInfo/functionBtns/RoleBtn");
                Assert.Null(GameObject.Find(Home));
                Assert.NotNull(GameObject.Find("_UIManager/UIScene_RoleSystem/RoleBG"));
                Assert.False(PlayerManager.isShow);
                Assert.NotNull(Item(0).Find("_portraitSprite/bodi_show(Clone)"));
                Assert.False(Item(0).Find("_portraitSprite").GetComponent<UISprite>().enabled);

                ClickOn(Item(1).Find("_updateButton"));
                Click(Buy + "BuyGoodsBuyBtn");
                FrameLoop.Run(3f);
                Assert.Equal(2002, LoginManager.Instance.userInfo.roleType);
                Assert.NotNull(GameObject.Find(Body + "RoleParent/role_2002_0"));
                Assert.Null(GameObject.Find(Body + "RoleParent/role_1001_0"));
                Assert.NotNull(Item(1).Find("_portraitSprite/angeshi_show(Clone)"));
                Assert.True(Item(0).Find("_portraitSprite").GetComponent<UISprite>().enabled);

                Click("_UIManager/UIScene_RoleSystem/BackBtn");
                Assert.NotNull(GameObject.Find(Home));
                Assert.True(PlayerManager.isShow);
            }
        }

        // The role on the home screen says one of its own or the shared Talk_Base lines, then the reply,
        // then falls silent.
        [Fact]
        public void TheHomeRoleSaysItsLinesAndTheReply()
        {
            using (World world = new World())
            {
                LogIn(world, 0, 0);
                UILabel talk = GameObject.Find(Body + "Talk/Label").GetComponent<UILabel>();
                Assert.True(FrameLoop.RunUntil(() => talk.text == "", 11f));
                Assert.True(FrameLoop.RunUntil(() => talk.text != "", 11f));
                string first = talk.text;
                Assert.Contains(first, new[] { "今天也要一起唱歌哦", "来挑战新歌吧" });
                Assert.True(FrameLoop.RunUntil(() => talk.text != first, 4f));
                Assert.Equal(first == "来挑战新歌吧" ? "加油！" : "准备好了吗？", talk.text);
                Assert.True(FrameLoop.RunUntil(() => talk.text == "", 4f));
            }
        }

        // Coins bought from the top bar while the role screen is open refresh its list: the level-up
        // that lacked coins becomes available.
        [Fact]
        public void CoinsBoughtWithTheRoleScreenOpenRefreshIt()
        {
            using (World world = new World())
            {
                LogIn(world, 50, 30);
                OpenRoles();
                UILabel need = Item(0).Find("_updateButton/_needValue").GetComponent<UILabel>();
                Assert.Equal(Color.red, need.color);
                Click("UI Root/TopBar/CoinBG/CoinBtn");
                Click("UI Root/UIManagers/BuyCoinPopup(Clone)/BuyCoin/BuyCoinScrollView/BuyCoinGrid/BuyGridItem(Clone)/SpriteBtn");
                Assert.Equal(1050, LoginManager.Instance.userInfo.coin);
                Assert.Equal(Color.white, need.color);
                Assert.True(Item(0).Find("_updateButton").GetComponent<UIButton>().isEnabled);
            }
        }

        // The dearer role's buy popup cancelled (too few diamonds for it), the cheaper one's confirmed:
        // only the confirmed role is bought and paid for.
        [Fact]
        public void ACancelledBuyPopupBuysNothingLater()
        {
            using (World world = new World())
            {
                LogIn(world, 0, 150);
                OpenRoles();
                ClickOn(Item(2).Find("_updateButton"));
                Click(Buy + "BuyGoodsCancelBtn");
                ClickOn(Item(1).Find("_updateButton"));
                Click(Buy + "BuyGoodsBuyBtn");
                FrameLoop.Run(3f);
                Assert.Equal(1L, Row("RoleInfo", 2002)["grade"]);
                Assert.Null(Row("RoleInfo", 3003));
                Assert.Equal(50L, BmobStore.Current.Table("_User")[0]["diamond"]);
            }
        }

        // A growth-fund owner whose role bonus goes from 25% to 50% (a second role bought) passes the 33%
        // and 46% steps: the fund's popup offers 120 + 240 diamonds, paid when it is confirmed.
        [Fact]
        public void TheGrowthFundPaysWhenTheRoleBonusCrossesAStep()
        {
            using (World world = new World())
            {
                BmobStore.Current.Insert("BackpackInfo", new Dictionary<string, object>
                {
                    { "username", "device-1" }, { "id", 304002L }, { "count", 1L },
                });
                LogIn(world, 0, 100);
                OpenRoles();
                ClickOn(Item(1).Find("_updateButton"));
                Click(Buy + "BuyGoodsBuyBtn");
                FrameLoop.Run(3f);
                Assert.Equal("360", World.Label("_UIManager/PopupManager/PopupPromptArgOne/Container/_count"));
                Assert.Equal(0, LoginManager.Instance.userInfo.diamond);
                Click("_UIManager/PopupManager/PopupPromptArgOne/_confirmButton");
                Assert.Equal(360L, BmobStore.Current.Table("_User")[0]["diamond"]);
            }
        }
    }
}
