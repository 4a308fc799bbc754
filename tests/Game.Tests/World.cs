// Test fixture: a fresh engine world with its own GAME_DATA folder for each test.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using cn.bmob.api;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public class World : IDisposable
    {
        public readonly string DataDir;

        public World()
        {
            FrameLoop.Reset();
            DataDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            FrameLoop.DataPath = DataDir;
            FrameLoop.Reset();
            BmobStore.Reset();
            ForgetDestroyedSingletons();
            PlayerManager.isShow = true;
            UnityEngine.Random.InitState(0);
            Debug.Quiet = true;
        }

        // A fresh process starts with no component singletons: the components' static references to
        // objects of an earlier test's world are cleared.
        static void ForgetDestroyedSingletons()
        {
            foreach (Type t in typeof(LoginManager).Assembly.GetTypes())
            {
                if (t.ContainsGenericParameters || !typeof(Component).IsAssignableFrom(t))
                {
                    continue;
                }
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsInitOnly && !f.IsLiteral && typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType))
                    {
                        f.SetValue(null, null);
                    }
                }
            }
        }

        // Starts the client (or the admin console) through the host's scene builders.
        public void StartGame(bool admin = false)
        {
            Host.Scenes.Start(admin);
        }

        // A returning player of this device (rows as the server holds them after earlier sessions): the
        // _User row with these balances and role 1001 owned.
        public static void ReturningPlayer(int coin = 0, int diamond = 0, int star = 0, int physical = 30, int prestige = 0, string nick = "player")
        {
            BmobStore.Current.Insert("_User", new Dictionary<string, object>
            {
                { "username", SystemInfo.deviceUniqueIdentifier }, { "password", "YOUR_GLOBAL_PASSWORD" }, { "nickname", nick },
                { "curTaskId", "0" }, { "star", (long)star }, { "vipLevel", 0L }, { "prestige", (long)prestige }, { "hp", 30L },
                { "physical", (long)physical }, { "coin", (long)coin }, { "diamond", (long)diamond }, { "roleType", 1001L },
                { "petId", 0L }, { "instrumentId", 0L }, { "currentFightSongId", 0L },
            });
            BmobStore.Current.Insert("RoleInfo", new Dictionary<string, object>
            {
                { "userName", SystemInfo.deviceUniqueIdentifier }, { "id", 1001L }, { "level", 1L }, { "grade", 1L },
            });
        }

        // A date column as the server stores it.
        public static Dictionary<string, object> Date(DateTime t)
        {
            return new Dictionary<string, object> { { "__type", "Date" }, { "iso", t.ToString("yyyy-MM-dd HH:mm:ss") } };
        }

        // Starts the client and waits for the home screen; answers the logged-in player.
        public static UserInfo StartAtHome()
        {
            Host.Scenes.Start(false);
            bool ok = FrameLoop.RunUntil(() => FrameLoop.ActiveScene == "MainUIScene" && !string.IsNullOrEmpty(Label("UI Root/TopBar/PlayerInfo/RoleName")), 120f);
            Xunit.Assert.True(ok, string.Join("\n", FrameLoop.Errors) + string.Join("\n", Debug.Lines.Where(l => !l.Contains("onfig"))));
            FrameLoop.Run(1f);
            return LoginManager.Instance.userInfo;
        }

        public static string Label(string path)
        {
            GameObject go = GameObject.Find(path);
            return go == null ? null : go.GetComponent<UILabel>().text;
        }

        public void Dispose()
        {
            FrameLoop.Reset();
            BmobStore.Reset();
            try
            {
                Directory.Delete(DataDir, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
