using System;
using System.Collections.Generic;
using System.Linq;
using cn.bmob.api;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MailTests
    {
        static bool Flag(Dictionary<string, object> row, string column)
        {
            return true.Equals(BmobStore.Column(row, column));
        }

        [Fact]
        public void SystemMailAndPlayerMailReachTheMailboxAndCanBeReadAndRemoved()
        {
            using (World world = new World())
            {
                SocialPlayer.LogIn("Me", typeof(EmailManager));
                // What the admin console's mail page sends: a system mail and a mail to this player.
                EmailInfo system = new EmailInfo();
                system.title = "Welcome";
                system.addresser = "system";
                system.sendDate = DateTime.Now;
                system.endDate = DateTime.Now.AddDays(7);
                system.content = "hello all";
                EmailManager.Instance.AddEmailInfoByCloud(system);
                EmailUserInfo personal = new EmailUserInfo();
                personal.title = "For you";
                personal.addresser = "system";
                personal.addresserId = "admin-device";
                personal.receiver = SocialPlayer.Name;
                personal.sendDate = DateTime.Now;
                personal.endDate = DateTime.Now.AddDays(3);
                personal.content = "hello you";
                EmailManager.Instance.AddEmailUserInfoByCloud(personal);
                FrameLoop.Run(1f);

                bool done = false;
                EmailManager.Instance.GetUserEmails(() => done = true);
                Assert.True(FrameLoop.RunUntil(() => done, 5f));
                Dictionary<string, EmailUserInfo> box = EmailManager.Instance.CurrentUserEmailDict;
                Assert.Equal(new[] { "For you", "Welcome" }, box.Values.Select(m => m.title).OrderBy(t => t).ToArray());
                Assert.Equal(2, BmobStore.Current.Table("EmailUser").Count);
                string systemId = box.Values.First(m => m.isSystemEmail).objectId;
                string personalId = box.Values.First(m => !m.isSystemEmail).objectId;

                done = false;
                EmailManager.Instance.ReadUserEmail(personalId, () => done = true);
                Assert.True(FrameLoop.RunUntil(() => done, 5f));
                Assert.True(Flag(BmobStore.Current.Get("EmailUser", personalId), "isReaded"));

                done = false;
                EmailManager.Instance.DeleteUserEmail(personalId, () => done = true);
                Assert.True(FrameLoop.RunUntil(() => done, 5f));
                Assert.Null(BmobStore.Current.Get("EmailUser", personalId));

                done = false;
                EmailManager.Instance.DeleteUserEmail(systemId, () => done = true);
                Assert.True(FrameLoop.RunUntil(() => done, 5f));
                Assert.True(Flag(BmobStore.Current.Get("EmailUser", systemId), "isUsed"));
                Assert.Empty(EmailManager.Instance.CurrentUserEmailDict);

                // The removed system mail is not handed out again.
                done = false;
                EmailManager.Instance.GetUserEmails(() => done = true);
                Assert.True(FrameLoop.RunUntil(() => done, 5f));
                Assert.Empty(EmailManager.Instance.CurrentUserEmailDict);
                Assert.Single(BmobStore.Current.Table("EmailUser"));
                SocialPlayer.NoErrors();
            }
        }
    }
}
