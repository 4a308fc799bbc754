/*
 * Exercises the pet screen against rows seeded in BmobStore for the device account. OwnPet seeds
 * pet 401001, and RolesTests.LogIn starts the client and loads that data. Clicks on part slots go
 * through popups whose confirm buttons change PetInfo, BackpackInfo and the user's coins. PetRow
 * reads the one PetInfo row with Single, and tests assign into that row to alter the seed before
 * login. The last test starts the game itself and opens the pet screen from the home button.
 */
using System.Collections.Generic;
using System.Linq;
using cn.bmob.api;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class PetsTests
    {
        const string Screen = "_UIManager/UIScene_Pet/PanelContainer/";
        const string Parts = Screen + "ComponentContainer/Grid/";

        // Pet 401001 owned at star 1 with parts 1-5 bought and worn and part 6 not bought.
        static void OwnPet(int boughtSixth, int wornSixth)
        {
            // Each BuyPart and EqpPart flag is 1 when the part is bought or worn and 0 otherwise.
            // Starts is the star column, and the row belongs to "device-1", the account the login
            // helper uses.
            BmobStore.Current.Insert("PetInfo", new Dictionary<string, object>
            {
                { "userName", "device-1" }, { "id", 401001L }, { "Starts", 1L },
                { "BuyPart1", 1L }, { "EqpPart1", 1L }, { "BuyPart2", 1L }, { "EqpPart2", 1L },
                { "BuyPart3", 1L }, { "EqpPart3", 1L }, { "BuyPart4", 1L }, { "EqpPart4", 1L },
                { "BuyPart5", 1L }, { "EqpPart5", 1L }, { "BuyPart6", (long)boughtSixth }, { "EqpPart6", (long)wornSixth },
            });
        }

        static Dictionary<string, object> PetRow()
        {
            // Single throws unless exactly one PetInfo row exists.
            return BmobStore.Current.Table("PetInfo").Single();
        }

        static void OpenPets()
        {
            // Opens the screen by sending OnClick to a fresh ShowPet object instead of using the
            // home button. One second of frames lets the screen build.
            new GameObject("ShowPet", typeof(ShowPet)).SendMessage("OnClick");
            FrameLoop.Run(1f);
        }

        [Fact]
        public void EquipThePetAndBuyAPartWithCoins()
        {
            using (World world = new World())
            {
                OwnPet(0, 0);
                RolesTests.LogIn(world, 150, 0);
                OpenPets();
                Assert.Equal("喵喵", World.Label(Screen + "PetsContainer/Scroll View/Grid/PetItem(Clone)/_nameValue"));
                RolesTests.Click(Screen + "PetsContainer/_eqpButton");
                Assert.Equal(401001, LoginManager.Instance.userInfo.petId);
                // Equipping updates both the client's userInfo and the stored _User row.
                Assert.Equal(401001L, BmobStore.Current.Table("_User")[0]["petId"]);
                // The home screen's role display shows the equipped pet.
                Assert.NotNull(GameObject.Find("UI Root/BodiPanel/PetParent/pet_401001"));

                RolesTests.Click(Parts + "Part6");
                // The popup shows part 6's price of 100. Confirming it takes 100 from 150 coins,
                // leaving 50.
                Assert.Equal("100", World.Label("_UIManager/PopupManager/OptionalArgOnePopup/Container/_count"));
                RolesTests.Click("_UIManager/PopupManager/OptionalArgOnePopup/_confirmButton");
                Assert.Equal(1L, PetRow()["BuyPart6"]);
                Assert.Equal(50, LoginManager.Instance.userInfo.coin);
            }
        }

        [Fact]
        public void CraftAndWearTheLastPartThenRaiseAStar()
        {
            using (World world = new World())
            {
                // Part 6 is bought but not worn. Five of 403001 are enough for one craft, which
                // leaves 0 of it and one 402006.
                OwnPet(1, 0);
                BmobStore.Current.Insert("BackpackInfo", new Dictionary<string, object>
                {
                    { "username", "device-1" }, { "id", 403001L }, { "count", 5L },
                });
                RolesTests.LogIn(world, 0, 0);
                OpenPets();
                // Clicking a bought but unworn part opens the blend screen, and its blend button
                // crafts the part.
                RolesTests.Click(Parts + "Part6");
                RolesTests.Click("_UIManager/UIScene_PropertyBlend/PanelContainer/PropBlendContainer/ScrollRoot/Grid/BlendItem(Clone)/_blendButton");
                Assert.Equal(0L, BmobStore.Current.Table("BackpackInfo").Single(r => System.Convert.ToInt32(r["id"]) == 403001)["count"]);
                Assert.Equal(1L, BmobStore.Current.Table("BackpackInfo").Single(r => System.Convert.ToInt32(r["id"]) == 402006)["count"]);

                // Clicked again, the part uses up the crafted 402006 and sets EqpPart6 to 1.
                RolesTests.Click(Parts + "Part6");
                Assert.Equal(1L, PetRow()["EqpPart6"]);
                Assert.Equal(0L, BmobStore.Current.Table("BackpackInfo").Single(r => System.Convert.ToInt32(r["id"]) == 402006)["count"]);

                // With all six parts worn, the star rises from 1 to 2 and the worn flags go back
                // to 0, as EqpPart1 shows. The button label then reads "满星".
                RolesTests.Click(Screen + "ComponentContainer/_updatebutton");
                Assert.Equal(2L, PetRow()["Starts"]);
                Assert.Equal(0L, PetRow()["EqpPart1"]);
                Assert.Equal("满星", World.Label(Screen + "ComponentContainer/_updatebutton/Label"));
            }
        }

        [Fact]
        public void TooFewCoinsForAPartGivesThePrompt()
        {
            using (World world = new World())
            {
                OwnPet(0, 0);
                // Part 5 is made unbought before login, so the client loads a pet with two parts
                // left to buy.
                PetRow()["BuyPart5"] = 0L;
                PetRow()["EqpPart5"] = 0L;
                RolesTests.LogIn(world, 150, 0);
                OpenPets();
                // Coins spent on another part on the same visit leave too few for the sixth.
                RolesTests.Click(Parts + "Part5");
                RolesTests.Click("_UIManager/PopupManager/OptionalArgOnePopup/_confirmButton");
                Assert.Equal(1L, PetRow()["BuyPart5"]);
                RolesTests.Click(Parts + "Part6");
                RolesTests.Click("_UIManager/PopupManager/OptionalArgOnePopup/_confirmButton");
                // Part 5 took 100 of the 150 coins, so the remaining 50 cannot pay part 6's 100
                // and the balance stays at 50.
                Assert.Contains("金币不足", RolesTests.Prompts());
                Assert.Equal(0L, PetRow()["BuyPart6"]);
                Assert.Equal(50, LoginManager.Instance.userInfo.coin);
            }
        }

        [Fact]
        public void OpeningThePetScreenFirstKeepsTheEquippedPet()
        {
            using (World world = new World())
            {
                OwnPet(1, 1);
                // The user row is written by hand with petId already 401001, and the game is
                // started without RolesTests.LogIn.
                BmobStore.Current.Insert("_User", new Dictionary<string, object>
                {
                    { "username", "device-1" }, { "password", "YOUR_GLOBAL_PASSWORD" }, { "nickname", "tester" },
                    { "star", 0L }, { "vipLevel", 0L }, { "prestige", 0L }, { "hp", 30L }, { "physical", 30L },
                    { "coin", 0L }, { "diamond", 0L }, { "roleType", 1001L }, { "petId", 401001L },
                    { "instrumentId", 0L }, { "currentFightSongId", 0L },
                });
                BmobStore.Current.Insert("RoleInfo", new Dictionary<string, object>
                {
                    { "userName", "device-1" }, { "id", 1001L }, { "level", 1L }, { "grade", 1L },
                });
                // Waits up to 120 seconds for MainUIScene and UIManagers, then runs three more
                // seconds so the home screen is built.
                world.StartGame();
                Assert.True(FrameLoop.RunUntil(() => FrameLoop.ActiveScene == "MainUIScene" && UIManagers.Instance != null, 120f));
                FrameLoop.Run(3f);
                // The home screen's pet button makes the screen on this click; its pet data arrives a frame later.
                RolesTests.Click("UI Root/UIManagers/ManiInterfaceUI(Clone)/FunctionInfo/functionBtns/PetBtn");
                // Right after the first click, the equipped pet must still be 401001, both in
                // memory and in _User.
                Assert.Equal(401001, LoginManager.Instance.userInfo.petId);
                Assert.Equal(401001L, BmobStore.Current.Table("_User")[0]["petId"]);
                // The second click finds the screen already built and expects the equipped marker
                // on the pet's item.
                RolesTests.Click("UI Root/UIManagers/ManiInterfaceUI(Clone)/FunctionInfo/functionBtns/PetBtn");
                Assert.NotNull(GameObject.Find(Screen + "PetsContainer/Scroll View/Grid/PetItem(Clone)/_eqp"));
            }
        }
    }
}
