// A registered player logged in on the home screen's scene, for the social panels' tests: the player's
// _User row made by the server's Register function, LoginManager holding the player as the login leaves it,
// the game managers the panels use, and MainUIScene with its UIManagers.
using System;
using System.Collections.Generic;
using System.IO;
using cn.bmob.api;
using UnityEngine;

namespace Game.Tests
{
    public static class SocialPlayer
    {
        public const string Name = "device-1";

        public static UserInfo LogIn(string nick, params Type[] managers)
        {
            Dictionary<string, object> register = new Dictionary<string, object>();
            register["uname"] = Name;
            register["psw"] = "YOUR_GLOBAL_PASSWORD";
            register["nick"] = nick;
            BmobCloud.Register(BmobStore.Current, register);

            FrameLoop.RegisterScene("StartScene", () => { });
            FrameLoop.RegisterScene("MainUIScene", () =>
            {
                GameObject root = Host.Scenes.Make("UI Root", null, typeof(UIRoot));
                Host.Scenes.Make("UIManagers", root.transform, typeof(UIManagers));
                root.transform.Find("UIManagers").gameObject.SetActive(true);
                root.SetActive(true);
                Host.Scenes.Make("GameInit", null, typeof(AudioSource), typeof(UIMusicManager)).SetActive(true);
            });
            FrameLoop.LoadScene("StartScene");

            GameObject sdk = Host.Scenes.Make("LoginManager", null, typeof(BmobUnity), typeof(LoginManager), typeof(VersionManager));
            LoginManager login = sdk.GetComponent<LoginManager>();
            login.logBtn = Host.Scenes.Label<UIButton>("logBtn", sdk.transform);
            sdk.SetActive(true);
            UserModel user = null;
            login.FindUser(Name, (name, model) => user = model);
            FrameLoop.RunUntil(() => user != null, 5f);
            login.userInfo = UserInfo.GetInfoByModel(user);

            GameObject go = new GameObject("GameManager");
            go.tag = "GameManager";
            UnityEngine.Object.DontDestroyOnLoad(go);
            go.AddComponent<ActivityInfoManager>();
            foreach (Type t in managers)
            {
                go.AddComponent(t);
            }
            FrameLoop.LoadScene("MainUIScene");
            FrameLoop.Run(1f);
            return login.userInfo;
        }

        // Exceptions thrown inside frames (callbacks, coroutines, messages) during the test.
        public static void NoErrors()
        {
            if (FrameLoop.Errors.Count > 0)
            {
                throw new InvalidOperationException(FrameLoop.Errors[0].ToString());
            }
        }

        // Clicks as the host's click command does; a missing object fails the test.
        public static void Click(string path)
        {
            if (Host.Commands.Find(path) == null)
            {
                throw new InvalidOperationException("no active object " + path);
            }
            Host.Commands.Click(path, TextWriter.Null);
        }
    }
}
