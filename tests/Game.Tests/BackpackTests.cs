/*
 * Seeds backpack tables, enters the home scene with a given coin balance, then works the backpack
 * UI by clicking widgets found by path. The screens exercised are item listing by filter, opening
 * chests with keys, buying a missing key with coins, and crafting. Results are read from
 * Home.Count on the seeded tables, from labels, and from which item cells are active. In the chest
 * tests, BackpackInfo 303001 and 303002 are counted as chests, and BoxInfo 301001 and 301002 are
 * shown as keys.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BackpackTests
    {
        /// <summary>
        /// Cells is built on Bag, so changing Bag also moves the grid path.
        /// </summary>
        const string Bag = "_UIManager/UIScene_Backpack/Bag/PanelContainer/";
        const string Tabs = "_UIManager/UIScene_Backpack/Tabs/";
        const string Cells = Bag + "InventoryContainer/Scroll View/Grid/";
        const string Box = "_UIManager/UIScene_BoxOpeningResult/PanelContainer/";

        static void OpenBag()
        {
            // Half a second of frames lets the panel open before callers look it up.
            Home.Click("UI Root/UIManagers/ManiInterfaceUI(Clone)/FunctionInfo/functionBtns/BagBtn");
            FrameLoop.Run(0.5f);
            SocialPlayer.NoErrors();
        }

        static string[] Shown()
        {
            // Only active cells count, so items hidden by the current filter are left out. Sorting
            // by name keeps assertions independent of grid order.
            return Object.FindObjectsOfType<ItemManager>().Where(i => i.gameObject.activeInHierarchy)
                .Select(i => i.InventoryItem.Name).OrderBy(n => n).ToArray();
        }

        static string Texts()
        {
            // Joins every LabelText label with "|", so a message can be found with Contains
            // wherever it is shown.
            return string.Join("|", Object.FindObjectsOfType<LabelText>().Select(l => l.GetComponent<UILabel>().text));
        }

        [Fact]
        public void TheBackpackListsOwnedItemsByFilterWithTheirDetail()
        {
            using (World world = new World())
            {
                Home.Own("BackpackInfo", 303001, 2);
                Home.Own("BackpackInfo", 603002, 6);
                Home.Own("BackpackInfo", 402001, 1);
                Home.Own("BoxInfo", 301001, 4);
                Home.Enter(0, 0);
                OpenBag();
                // Four entries are seeded, but only two are listed, and the Others tab shows the
                // same two. The copper chest label shows the two 303001 held.
                Assert.Equal(new[] { "乐理残页", "铜宝箱" }, Shown());
                Assert.Equal("X 2", World.Label(Bag + "Boxes/Copper/Number_Label"));

                Home.Click(Tabs + "Others");
                Assert.Equal(new[] { "乐理残页", "铜宝箱" }, Shown());
                Assert.True(GameObject.Find(Tabs + "Others/Chose_Sprite") != null);
                Assert.Null(GameObject.Find(Tabs + "All/Chose_Sprite"));

                // Every cell is named InventoryItem(Clone), so this click lands on the first
                // match. Its detail shows the chest's name and count 2.
                Home.Click(Cells + "InventoryItem(Clone)");
                FrameLoop.Run(0.5f);
                Assert.Equal("铜宝箱", World.Label("_UIManager/UIScene_InventoryProperty/PanelContainer/Name_Label"));
                Assert.Equal("2", World.Label("_UIManager/UIScene_InventoryProperty/PanelContainer/Number_Value"));
                SocialPlayer.NoErrors();
            }
        }
            static long Rewards()
        {
            // Each count is clamped at zero before adding, so a negative count adds nothing:
            // counts of -1 and 1 give 1.
            return System.Math.Max(0, Home.Count("BackpackInfo", 603002)) + System.Math.Max(0, Home.Count("BackpackInfo", 201001));
        }

        static void OpenChest(string chest)
        {
            OpenBag();
            Home.Click(Bag + "Boxes/" + chest);
            FrameLoop.Run(0.5f);
        }

        [Fact]
        public void AChestOpensWithAKeyAndTheDrawLandsInTheBackpack()
        {
            using (World world = new World())
            {
                Home.Own("BackpackInfo", 303001, 2);
                Home.Own("BoxInfo", 301001, 1);
                Home.Enter(0, 0);
                OpenChest("Copper");
                // The chest screen shows the one key and the two chests seeded.
                Assert.Equal("X 1", World.Label(Box + "Key_Number"));
                Assert.Equal("X 2", World.Label(Box + "LittlePortrait_Number"));

                Home.Click(Box + "BeforeOpening/OpenOnce");
                FrameLoop.Run(4f);
                SocialPlayer.NoErrors();
                // One open spends one chest (2 to 1) and one key (1 to 0) and yields exactly one
                // reward. With no key left, the continue button carries its lock.
                Assert.Equal(1L, Home.Count("BackpackInfo", 303001));
                Assert.Equal(0L, Home.Count("BoxInfo", 301001));
                Assert.Equal(1L, Rewards());
                Assert.Equal("X 0", World.Label(Box + "Key_Number"));
                Assert.NotNull(GameObject.Find(Box + "Continue_Button/_lock"));
                Assert.Equal(2, Shown().Length);
            }
        }

        [Fact]
        public void TenChestsOpenAtOnce()
        {
            using (World world = new World())
            {
                Home.Own("BackpackInfo", 303002, 10);
                Home.Own("BoxInfo", 301002, 10);
                Home.Enter(0, 0);
                OpenChest("Silver");
                Home.Click(Box + "BeforeOpening/OpenTenTimes");
                FrameLoop.Run(5f);
                SocialPlayer.NoErrors();
                Assert.Equal(0L, Home.Count("BackpackInfo", 303002));
                // Ten silver chests go to 0, while the ten keys drop to 1. The draws yield 10 to
                // 20 reward items and one grid entry each.
                Assert.Equal(1L, Home.Count("BoxInfo", 301002));
                Assert.InRange(Rewards(), 10, 20);
                Assert.Equal(10, GameObject.Find(Box + "ItemContainer/ScrollRoot/Grid").transform.childCount);
            }
        }

        [Fact]
        public void AMissingKeyIsBoughtWithCoins()
        {
            using (World world = new World())
            {
                Home.Own("BackpackInfo", 303001, 1);
                // 150 coins and no key, so opening once brings up the key purchase popup, which is
                // priced at 100.
                Home.Enter(150, 0);
                OpenChest("Copper");
                Home.Click(Box + "BeforeOpening/OpenOnce");
                FrameLoop.Run(0.5f);
                Assert.Equal("100", World.Label("UI Root/BuyGoodsPopup/BuyGoods/BuyGoodsInfo/MasonryNum"));
                Home.Click("UI Root/BuyGoodsPopup/BuyGoods/BuyGoodsInfo/BuyGoodsBuyBtn");
                Assert.Contains("此钥匙购买成功", Texts());
                FrameLoop.Run(4f);
                SocialPlayer.NoErrors();
                // 150 less the 100 price leaves 50, and the bought key is spent on the chest.
                Assert.Equal(50L, (long)Home.UserRow()["coin"]);
                Assert.Equal(0L, Home.Count("BackpackInfo", 303001));
                Assert.Equal(1L, Rewards());
            }
        }

        [Fact]
        public void TooFewCoinsForTheKeyOpensNothing()
        {
            using (World world = new World())
            {
                Home.Own("BackpackInfo", 303001, 1);
                // 50 coins are below the 100 price, so the purchase is refused: coins and the
                // chest stay as they were and nothing is drawn.
                Home.Enter(50, 0);
                OpenChest("Copper");
                Home.Click(Box + "BeforeOpening/OpenOnce");
                FrameLoop.Run(0.5f);
                Home.Click("UI Root/BuyGoodsPopup/BuyGoods/BuyGoodsInfo/BuyGoodsBuyBtn");
                FrameLoop.Run(2f);
                Assert.Contains("金币不足", Texts());
                Assert.Equal(50L, (long)Home.UserRow()["coin"]);
                Assert.Equal(1L, Home.Count("BackpackInfo", 303001));
                Assert.Equal(0L, Rewards());

                // Without a chest nothing opens at all.
                Home.Click(Box + "BeforeOpening/OpenTenTimes");
                FrameLoop.Run(0.5f);
                Assert.Contains("宝箱不足", Texts());
            }
        }
            const string Blend = "_UIManager/UIScene_PropertyBlend/PanelContainer/PropBlendContainer/ScrollRoot/Grid/BlendItem(Clone)/";

        // From the backpack cell of the product through its detail to the crafting screen.
        static void OpenCrafting(int product)
        {
            OpenBag();
            // Cells share one name, so the product's cell is picked by item id and sent OnClick
            // directly. Single throws unless exactly one cell holds that id.
            Object.FindObjectsOfType<ItemManager>().Single(i => i.InventoryItem.Id == product).gameObject.SendMessage("OnClick");
            FrameLoop.Run(0.5f);
            Home.Click("_UIManager/UIScene_InventoryProperty/PanelContainer/_blendButton");
            FrameLoop.Run(0.5f);
            SocialPlayer.NoErrors();
        }

        [Fact]
        public void MaterialsAreCraftedIntoTheProduct()
        {
            using (World world = new World())
            {
                Home.Own("BackpackInfo", 603001, 1);
                Home.Own("BackpackInfo", 603002, 6);
                Home.Enter(0, 0);
                OpenCrafting(603001);
                Assert.Null(GameObject.Find("_UIManager/UIScene_InventoryProperty"));
                // Labels read held/needed: 6 of the 603002 material against 5 needed, and 1 of the
                // product.
                Assert.Equal("6/5", World.Label(Blend + "Grid/Need1/_needCountValue"));
                Assert.Equal("X 1", World.Label(Blend + "ItemBlend/_countValue"));

                Home.Click(Blend + "_blendButton");
                FrameLoop.Run(1f);
                SocialPlayer.NoErrors();
                // One craft spends 5 of the material (6 to 1) and adds one product (1 to 2). The 1
                // left is below the 5 needed, so the craft button carries its lock.
                Assert.Equal(2L, Home.Count("BackpackInfo", 603001));
                Assert.Equal(1L, Home.Count("BackpackInfo", 603002));
                Assert.Equal("X 2", World.Label(Blend + "ItemBlend/_countValue"));
                Assert.Equal("1/5", World.Label(Blend + "Grid/Need1/_needCountValue"));
                Assert.NotNull(GameObject.Find(Blend + "_blendButton/_lock"));
            }
        }

        [Fact]
        public void TooFewMaterialsCraftNothing()
        {
            using (World world = new World())
            {
                Home.Own("BackpackInfo", 603001, 1);
                Home.Own("BackpackInfo", 603002, 3);
                Home.Enter(0, 0);
                OpenCrafting(603001);
                Assert.Equal("3/5", World.Label(Blend + "Grid/Need1/_needCountValue"));
                Home.Click(Blend + "_blendButton");
                FrameLoop.Run(1f);
                // Three materials are below the five needed, so the click changes neither count.
                Assert.Equal(1L, Home.Count("BackpackInfo", 603001));
                Assert.Equal(3L, Home.Count("BackpackInfo", 603002));
            }
        }
    }
}
