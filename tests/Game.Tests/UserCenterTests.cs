/*
 * Checks the user center panel's rename flow in a fresh World: a player logs in, the panel opens
 * showing the nickname and head sprite, then names go through the change-name popup. Nick reads
 * the nickname from the store's only _User row, so checks see what was saved, not just the label.
 * Rename fills the input, presses OK and runs one second of frames before the caller asserts.
 */
using System.Linq;
using cn.bmob.api;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class UserCenterTests
    {
        const string Panel = "UI Root/UIManagers/UserCenterPanel(Clone)/";

        static string Nick()
        {
            // Single throws unless the _User table holds exactly one row.
            return (string)BmobStore.Current.Table("_User").Single()["nickname"];
        }

        static void Rename(string name)
        {
            GameObject.Find(Panel + "ChangeNamePopup/Info/NameInput").GetComponent<UIInput>().value = name;
            SocialPlayer.Click(Panel + "ChangeNamePopup/Info/OkBtn");
            FrameLoop.Run(1f);
        }

        [Fact]
        public void NicknameChangesAndEmptyOrFilteredNamesAreRefused()
        {
            using (new World())
            {
                // The seed's filter word file, served from the file shipped beside the program.
                UserInfo me = SocialPlayer.LogIn("Me");
                UIManagers.Instance.OpenUI(UIType.UserCenterPanel);
                FrameLoop.Run(1f);
                Assert.Equal("Me", World.Label(Panel + "Info/Nick"));
                Assert.Equal("bodi_head", GameObject.Find(Panel + "Info/HeadIcon/HeadSp").GetComponent<UISprite>().spriteName);

                SocialPlayer.Click(Panel + "Info/ChangeNameBtn");
                // A blank name is refused and the popup stays open.
                Rename("   ");
                Assert.NotNull(Host.Commands.Find(Panel + "ChangeNamePopup"));
                Rename("大坏蛋");
                Assert.Equal("含有非法字符,请重新输入。", World.Label(Panel + "ChangeNamePopup/Info/WarmTxt"));
                Assert.Equal("Me", Nick());

                // An accepted name reaches the store, the player object and the label, and closes
                // the popup.
                Rename("Star");
                Assert.Equal("Star", Nick());
                Assert.Equal("Star", me.nickName);
                Assert.Equal("Star", World.Label(Panel + "Info/Nick"));
                Assert.Null(Host.Commands.Find(Panel + "ChangeNamePopup"));

                SocialPlayer.Click(Panel + "Info/CloseBtn");
                FrameLoop.Run(1f);
                Assert.Null(Host.Commands.Find(Panel));
                SocialPlayer.NoErrors();
            }
        }
    }
}
