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
        // screen. The buy popup is put under the UI root as the main scene holds it.
        public static void LogIn(World world, int coin, int diamond, Dictionary<string, object> extraRole = null, int prestige = 0)
        {
            BmobStore.Current.Insert("_User", new Dictionary<string, object>
            {
                { "username", "device-1" }, { "password", "YOUR_GLOBAL_PASSWORD" }, { "nickname", "tester" }, { "curTaskId", "0" },
                { "star", 0L }, { "vipLevel", 0L }, { "prestige", (long)prestige }, { "hp", 30L }, { "physical", 30L },
                { "coin", (long)coin }, { "diamond", (long)diamond }, { "roleType", 1001L }, { "petId", 0L },
                { "instrumentId", 0L }, { "currentFightSongId", 0L },
            });
            BmobStore.Current.Insert("RoleInfo", new Dictionary<string, object>
            {
                { "userName", "device-1" }, { "id", 1001L }, { "level", 1L }, { "grade", 1L },
            });
            if (extraRole != null)
            {
                BmobStore.Current.Insert("RoleInfo", extraRole);
            }
            world.StartGame();
            Assert.True(FrameLoop.RunUntil(() => FrameLoop.ActiveScene == "MainUIScene" && UIManagers.Instance != null, 120f));
            FrameLoop.Run(3f);
            Transform uiRoot = GameObject.Find("UI Root").transform;
            // The main scene's UIInfo creates the screens (the pet and instrument managers load their data);
            // the shop screen's market index is built after the first inventory transfer as in the game.
            UIManager.Instance.SetVisible("UIScene_Market", false);
            InventoryTransfer.Instance.Execute(false);
            new GameObject("UIInfo", typeof(UIInfo));
            FrameLoop.Run(2f);
            new GameObject("GiftActivity", typeof(GiftActivity)).transform.SetParent(uiRoot);
            FrameLoop.Run(1f);
            UIManager.Instance.SetVisible("UIScene_RoleSystem", false);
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
                // Opened, cancelled, opened again: one confirm buys once.
                ClickOn(Item(1).Find("_updateButton"));
                Click(Buy + "BuyGoodsCancelBtn");
                ClickOn(Item(1).Find("_updateButton"));
                Click(Buy + "BuyGoodsBuyBtn");
                FrameLoop.Run(3f);
                Assert.Equal(50, LoginManager.Instance.userInfo.diamond);
                Assert.Single(BmobStore.Current.Table("RoleInfo"), r => System.Convert.ToInt32(r["id"]) == 2002);
                Assert.Single(Debug.Lines, l => l == "角色2002进阶到1");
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
        public void FragmentsCallARoleAndAdvanceIt()
        {
            using (World world = new World())
            {
                BmobStore.Current.Insert("BackpackInfo", new Dictionary<string, object>
                {
                    { "username", "device-1" }, { "id", 306002L }, { "count", 30L },
                });
                LogIn(world, 0, 0);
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
            }
        }
    }
}
