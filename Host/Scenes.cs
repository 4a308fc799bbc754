// The scene builders: each creates the root objects that the game's scene holds, with the game's own
// components and the fields the scene would give them, then activates them (Awake runs after the fields
// are set, as in Unity). Tests load scenes through the same builders.
using System;
using cn.bmob.api;
using UnityEngine;

namespace Host
{
    public static class Scenes
    {
        public static bool AdminMode;

        // Registers every scene (registration order is the build index) and loads the first.
        public static void Start(bool admin)
        {
            AdminMode = admin;
            FrameLoop.RegisterScene("StartScene", BuildStartScene);
            FrameLoop.RegisterScene("MainUIScene", BuildMainUIScene);
            FrameLoop.RegisterScene("GameScene", BuildGameScene);
            FrameLoop.RegisterScene("AdminScene", BuildAdminScene);
            RuntimeHooks.Run(RuntimeInitializeLoadType.BeforeSceneLoad);
            FrameLoop.LoadScene("StartScene");
            RuntimeHooks.Run(RuntimeInitializeLoadType.AfterSceneLoad);
        }

        // A new inactive object under parent (or at the root) with the given components.
        public static GameObject Make(string name, Transform parent, params Type[] components)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            foreach (Type t in components)
            {
                go.AddComponent(t);
            }
            return go;
        }

        public static T Label<T>(string name, Transform parent) where T : Component
        {
            GameObject go = Make(name, parent, typeof(T));
            go.SetActive(true);
            return go.GetComponent<T>();
        }

        // "UI Root" with its camera, as every scene has it.
        static GameObject UIRootObject()
        {
            GameObject root = Make("UI Root", null, typeof(UIRoot));
            GameObject cam = Make("Camera", root.transform, typeof(Camera), typeof(UICamera));
            cam.tag = "MainCamera";
            cam.SetActive(true);
            return root;
        }

        static void BuildStartScene()
        {
            GameObject uiRoot = UIRootObject();
            UILabel msg = Label<UILabel>("msgLabel", uiRoot.transform);
            UILabel warm = Label<UILabel>("warmLabel", uiRoot.transform);
            UIButton log = Label<UIButton>("logBtn", uiRoot.transform);
            GameObject update = Make("UpdateWarm", uiRoot.transform);
            GameObject info = Make("Info", update.transform);
            info.SetActive(true);
            Label<UILabel>("msgTxt", info.transform);
            GameObject load = Make("LoadWarm", uiRoot.transform);
            AdminView("AdminLogin", uiRoot.transform);
            uiRoot.SetActive(true);

            // The persistent root and the managers under it, as the start scene holds them.
            GameObject sdk = Make("SDK", null, typeof(SDK));
            GameObject managers = Make("LoginManager", sdk.transform, typeof(BmobUnity), typeof(LoginManager));
            LoginManager login = managers.GetComponent<LoginManager>();
            login.isAdminMode = AdminMode;
            login.msgLabel = msg;
            login.warmLabel = warm;
            login.logBtn = log;
            login.uiroot = uiRoot;
            login.UpdateWarm = update;
            login.LoadWarm = load;
            managers.SetActive(true);
            Make("CpManager", sdk.transform, typeof(MiguManager)).SetActive(true);
            Make("BillManager", sdk.transform, typeof(BillManager)).SetActive(true);
            Make("VersionManager", sdk.transform, typeof(VersionManager)).SetActive(true);
            Make("TalkingData", sdk.transform, typeof(Engin_TalkingDataGA)).SetActive(true);
            Make("RoleInfoManager", sdk.transform, typeof(RoleInfoManager)).SetActive(true);
            sdk.SetActive(true);
            Make("GameInit", null, typeof(AudioSource), typeof(GameInitManager), typeof(UIMusicManager)).SetActive(true);
        }

        // The scene view at Prefabs/MainUI/NAME, as an object of the scene (named as in the view).
        public static GameObject View(string name, Transform parent)
        {
            GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/MainUI/" + name), parent);
            go.name = name;
            return go;
        }

        // The home screen: the background, the top bar, the mission notice and panel, the help and
        // purchase prompts, the hidden prompt popup; UIManagers opens ManiInterfaceUI under itself at Start.
        static void BuildMainUIScene()
        {
            GameObject uiRoot = UIRootObject();
            Transform root = uiRoot.transform;
            Label<UITexture>("Bg", root);
            Make("MaskBg", root, typeof(UISprite)).SetActive(true);
            Make("UIManagers", root, typeof(UIManagers)).SetActive(true);
            View("TopBar", root);
            GameObject missions = Make("MissionManager", root, typeof(MissionManager));
            missions.GetComponent<MissionManager>().MissionIDList.AddRange(new string[] { "2001", "2002", "2006", "2000" });
            missions.SetActive(true);
            View("MissionNoticePanel", root);
            View("MissionPanel", root);
            View("HelpPanel", root);
            View("JFPanelUI", root);
            View("PopupText", root);
            // The role and pet on the home screen, the purchase popups, and UIInfo, which creates the
            // role, pet, instrument, shop and popup screens (hidden) once the scene runs.
            View("BodiPanel", root);
            View("BuyGoodsPopup", root);
            Make("UIInfo", root, typeof(UIInfo)).SetActive(true);
            GameObject prompt = View("PopupInfo", root);
            GameObject packs = View("FourPackagePopup", root);
            Make("JumpScenes", root, typeof(JumpScenes)).SetActive(true);
            uiRoot.SetActive(true);
            // The prompt and the pack popup wake with the scene, then wait hidden until they are needed.
            prompt.SetActive(false);
            packs.SetActive(false);
        }

        // The battle: the UI manager (it opens the fight menu and the result panels), the debug overlay,
        // and the stage with the girl, the root of the notes and the hit effects, driven by GameSceneManager.
        static void BuildGameScene()
        {
            GameObject uiRoot = UIRootObject();
            Make("UIManagers", uiRoot.transform, typeof(UIManagers)).SetActive(true);
            Make("UserUI", uiRoot.transform, typeof(UserUI)).SetActive(true);
            uiRoot.SetActive(true);
            View("PopupInfo", uiRoot.transform).SetActive(false);
            View("PopupText", uiRoot.transform);

            GameObject stage = Make("demo_scene_model", null, typeof(GameLogic.GameSceneManager), typeof(ReviveUI));
            GameObject girlLayer = Make("GirlLayer", stage.transform);
            GameObject girl = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Battle/Girl")) as GameObject;
            girl.name = "Girl";
            girl.transform.SetParent(girlLayer.transform, false);
            girlLayer.SetActive(true);
            GameObject nodes = Make("Nodes", stage.transform);
            nodes.SetActive(true);
            GameObject effects = Make("EffectManager", stage.transform, typeof(EffectManager));
            Make("atkEffectParent", effects.transform).SetActive(true);
            effects.SetActive(true);
            Make("SkillManager", stage.transform, typeof(SkillManager)).SetActive(true);
            Make("Weather", stage.transform, typeof(WeatherBehaviour)).SetActive(true);
            GameLogic.GameSceneManager manager = stage.GetComponent<GameLogic.GameSceneManager>();
            manager.SecneObject = stage;
            manager.nodeRoot = nodes.transform;
            stage.SetActive(true);
        }

        // The admin console: the panels that FunctionBtns switches, the shop config and channel panels
        // beside them, and the side menu last (its Awake looks the panels up and opens the user panel).
        static void BuildAdminScene()
        {
            GameObject uiRoot = UIRootObject();
            string[] panels = { "UserPanel", "CodePanel", "AwardPanel", "NoticePanel", "ActivityPanel", "EmailPanel", "MarketPanel", "ChannelPanel", "FunctionBtns" };
            foreach (string panel in panels)
            {
                AdminView(panel, uiRoot.transform);
            }
            uiRoot.SetActive(true);
        }

        // An admin view (Prefabs/Admin/NAME) placed under parent with the view's own name.
        static GameObject AdminView(string name, Transform parent)
        {
            GameObject go = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Admin/" + name), parent);
            go.name = name;
            return go;
        }
    }
}
