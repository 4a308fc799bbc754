// Test helper: the state a login leaves (the player's _User row, LoginManager with its userInfo,
// the data managers it adds) and the home scene's UI roots, all made of the game's own classes.
using System;
using System.Collections.Generic;
using cn.bmob.api;
using cn.bmob.io;
using UnityEngine;

namespace Game.Tests
{
    public static class Home
    {
        public const string UserName = "device-1";

        // Logs the player in with these balances and opens the home scene.
        public static void Enter(int coin, int diamond, int physical = 30)
        {
            Dictionary<string, object> row = new Dictionary<string, object>();
            row["username"] = UserName;
            row["password"] = "YOUR_GLOBAL_PASSWORD";
            row["nickname"] = "player";
            row["star"] = 0L;
            row["vipLevel"] = 0L;
            row["prestige"] = 0L;
            row["hp"] = 30L;
            row["physical"] = (long)physical;
            row["coin"] = (long)coin;
            row["diamond"] = (long)diamond;
            row["roleType"] = 1001L;
            row["petId"] = 0L;
            row["instrumentId"] = 0L;
            row["currentFightSongId"] = 0L;
            row["curTaskId"] = "0";
            BmobStore.Current.Insert("_User", row);

            // The start scene's persistent root, as the start scene holds it.
            GameObject sdk = Host.Scenes.Make("SDK", null);
            GameObject loginGo = Host.Scenes.Make("LoginManager", sdk.transform, typeof(BmobUnity));
            Host.Scenes.Make("logBtn", loginGo.transform, typeof(UIButton)).SetActive(true);
            LoginManager login = loginGo.AddComponent<LoginManager>();
            login.logBtn = loginGo.transform.Find("logBtn").GetComponent<UIButton>();
            loginGo.SetActive(true);
            Host.Scenes.Make("CpManager", sdk.transform, typeof(MiguManager)).SetActive(true);
            Host.Scenes.Make("BillManager", sdk.transform, typeof(BillManager)).SetActive(true);
            Host.Scenes.Make("TalkingData", sdk.transform, typeof(Engin_TalkingDataGA)).SetActive(true);
            Host.Scenes.Make("MissionManager", sdk.transform, typeof(MissionManager)).SetActive(true);
            sdk.SetActive(true);

            // The login: the user row read back, then the data managers.
            bool found = false;
            login.FindUser(UserName, (name, model) =>
            {
                login.userInfo = UserInfo.GetInfoByModel(model);
                found = true;
            });
            FrameLoop.RunUntil(() => found, 5f);
            GameObject managers = new GameObject("GameManager");
            managers.AddComponent<BackpackInfoMangager>();
            managers.AddComponent<BoxInfoManager>();
            managers.AddComponent<DiamondCardManager>();
            managers.AddComponent<CommodityManager>();
            managers.AddComponent<ActivityInfoManager>();
            UnityEngine.Object.DontDestroyOnLoad(managers);
            FrameLoop.RunUntil(() => login.isBackpackInited && login.isBoxInited && login.isMarketInited, 10f);

            FrameLoop.RegisterScene("MainUIScene", BuildHome);
            FrameLoop.LoadScene("MainUIScene");
            FrameLoop.Step();
        }

        // The home scene's roots that the shop panels reach: UI Root, UIManagers, prompts and texts.
        static void BuildHome()
        {
            GameObject root = Host.Scenes.Make("UI Root", null, typeof(UIRoot));
            GameObject cam = Host.Scenes.Make("Camera", root.transform, typeof(Camera), typeof(UICamera));
            cam.tag = "MainCamera";
            cam.SetActive(true);
            Host.Scenes.Make("UIManagers", root.transform, typeof(UIManagers)).SetActive(true);
            string[] views = { "PopupInfo", "PopupText", "HelpPanel" };
            foreach (string view in views)
            {
                GameObject go = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/MainUI/" + view) as GameObject, root.transform);
                go.name = view;
            }
            root.SetActive(true);
            PopupInfo.Instance.PopupInfoHide();
        }

        public static UserInfo User
        {
            get { return LoginManager.Instance.userInfo; }
        }

        public static Dictionary<string, object> UserRow()
        {
            return BmobStore.Current.Select("_User", new BmobQuery().WhereEqualTo("username", UserName))[0];
        }

        public static long Column(string table, string column, Func<Dictionary<string, object>, bool> where)
        {
            foreach (Dictionary<string, object> r in BmobStore.Current.Table(table))
            {
                if (where(r))
                {
                    return Convert.ToInt64(BmobStore.Column(r, column));
                }
            }
            return -1;
        }

        public static void Click(string path)
        {
            Host.Commands.Click(path, System.IO.TextWriter.Null);
            FrameLoop.Step();
        }
    }
}
