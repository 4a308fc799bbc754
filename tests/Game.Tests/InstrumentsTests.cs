/*
 * Exercises the instrument screen through clicks on its UI paths. Each test seeds an
 * InstrumentInfo row for instrument 501001 with six empty sockets and one 601001 tag in the
 * backpack. It then logs in with a chosen prestige, opens the screen through ShowInstrument and
 * clicks through equip, upgrade and socketing. Results are checked in the in-memory UserInfo and
 * in the stored rows, which Row reads back.
 */
using System.Collections.Generic;
using System.Linq;
using cn.bmob.api;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class InstrumentsTests
    {
        const string Screen = "_UIManager/UIScene_Instrument/PanelContainer/";
        const string Detail = Screen + "ComponentContainer/";

        // Instrument 501001 owned at level 1, the tag 601001 in the backpack, and this much prestige.
        static void LogInWithGuitar(World world, int prestige)
        {
            BmobStore.Current.Insert("InstrumentInfo", new Dictionary<string, object>
            {
                { "userName", "device-1" }, { "id", 501001L }, { "Level", 1L }, { "CurReputation", 0L },
                { "HoleForm1", 0L }, { "HoleForm2", 0L }, { "HoleForm3", 0L }, { "HoleForm4", 0L }, { "HoleForm5", 0L }, { "HoleForm6", 0L },
            });
            BmobStore.Current.Insert("BackpackInfo", new Dictionary<string, object>
            {
                { "username", "device-1" }, { "id", 601001L }, { "count", 1L },
            });
            // Prestige is the last argument. ShowInstrument is added to a fresh object and sent
            // OnClick to open the screen, and a second of frames lets the screen build.
            RolesTests.LogIn(world, 0, 0, null, prestige);
            new GameObject("ShowInstrument", typeof(ShowInstrument)).SendMessage("OnClick");
            FrameLoop.Run(1f);
        }

        static Dictionary<string, object> Row()
        {
            // Single throws unless exactly one InstrumentInfo row exists, so a duplicated row
            // fails the test here.
            return BmobStore.Current.Table("InstrumentInfo").Single();
        }

        [Fact]
        public void EquipChargeAndSocketATag()
        {
            using (World world = new World())
            {
                LogInWithGuitar(world, 100);
                Assert.Equal("吉他(入门级)", World.Label(Detail + "_nameValue"));
                RolesTests.Click(Screen + "InsContainer/_eqpButton");
                Assert.Equal(501001, LoginManager.Instance.userInfo.instrumentId);
                Assert.Equal(501001L, BmobStore.Current.Table("_User")[0]["instrumentId"]);

                // Upgrading from level 1 to level 2 takes the prestige from 100 down to 0.
                RolesTests.Click(Detail + "_updatebutton");
                Assert.Equal(2L, Row()["Level"]);
                Assert.Equal(0, LoginManager.Instance.userInfo.prestige);
                Assert.Equal("LV:2", World.Label(Detail + "_levelValue"));

                // Picking Hole1, then the tag, then equip and the confirm popup writes 601001 into
                // HoleForm1 and takes the tag's backpack count from 1 to 0.
                RolesTests.Click(Detail + "Grid/Hole1");
                RolesTests.Click(Screen + "TagContainer/Scroll View/Grid/Inventory(Clone)");
                Assert.Equal("装备", World.Label(Screen + "TagContainer/_eqpButton/_labelDes"));
                RolesTests.Click(Screen + "TagContainer/_eqpButton");
                RolesTests.Click("_UIManager/PopupManager/OptionalPopup/_confirmButton");
                Assert.Equal(601001L, Row()["HoleForm1"]);
                Assert.Equal(0L, BmobStore.Current.Table("BackpackInfo").Single()["count"]);
            }
        }

        [Fact]
        public void TooLittlePrestigeOrAWrongShapeChangesNothing()
        {
            using (World world = new World())
            {
                // 50 prestige is under the 100 the upgrade took in the other test, so the upgrade
                // only shows the prompt; level stays 1 and prestige stays 50.
                LogInWithGuitar(world, 50);
                RolesTests.Click(Detail + "_updatebutton");
                Assert.Contains("声望不足", RolesTests.Prompts());
                Assert.Equal(1L, Row()["Level"]);
                Assert.Equal(50, LoginManager.Instance.userInfo.prestige);

                // A square tag offered for a round socket: the flash prompt, then it closes by itself.
                RolesTests.Click(Detail + "Grid/Hole3");
                RolesTests.Click(Screen + "TagContainer/Scroll View/Grid/Inventory(Clone)");
                Host.Commands.Click(Screen + "TagContainer/_eqpButton", System.IO.TextWriter.Null);
                FrameLoop.Run(0.5f);
                Assert.Equal("请先选择与孔位形状相同的乐理", World.Label("_UIManager/PopupManager/FlashPrompt/_contents"));
                // Three more seconds remove the whole PopupManager, and the mismatched tag has not
                // gone into HoleForm3.
                FrameLoop.Run(3f);
                Assert.Null(GameObject.Find("_UIManager/PopupManager"));
                Assert.Equal(0L, Row()["HoleForm3"]);
            }
        }
    }
}
