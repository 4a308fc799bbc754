/*
 * Opens and closes UI panels for the current scene through one shared instance. Awake records the
 * scene name and loads that scene's prefab list from Resources into openUIsDic, keyed by panel
 * name. Start then opens the scene's first panel. OpenUI reuses an instance recorded in
 * nowOpenUIDic, or creates one from the prefab under the manager's transform and records it;
 * CloseUI hides or destroys it. Panels are looked up by UIType.ToString(), so each enum name must
 * match a prefab name in the scene lists. The OpenUI_ helpers open a popup and pass it data at the
 * end of the frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIManagers : MonoBehaviour
{

    private static UIManagers _instance;
    public static UIManagers Instance
    {
        get { return _instance;}    
    }

    /// <summary>
    /// Prefabs loaded for this scene, not necessarily instantiated, keyed by the name used in
    /// ScenesUIList.
    /// </summary>
    Dictionary<string, Object> openUIsDic;
    /// <summary>
    /// Instantiated panels keyed by UIType name. Hidden panels stay here, so they can be shown
    /// again without making a new copy.
    /// </summary>
    Dictionary<string, GameObject> nowOpenUIDic;
    Stack<Object> openUI;

    string sceneName;

    /// <summary>
    /// The collections are built at construction, so they exist before Awake fills them.
    /// </summary>
    protected UIManagers()
    {
        openUIsDic = new Dictionary<string, Object>();
        nowOpenUIDic = new Dictionary<string, GameObject>();
        openUI = new Stack<Object>();
    }

    void Awake()
    {
        //UIManger是否以单例模式创建
        if (_instance == null)
        {
            // Only the first manager becomes Instance; a later one still records its scene and
            // loads its prefabs below.
            _instance = this;
        }
        sceneName = SceneManager.GetActiveScene().name;

        GetSceneLoadUI();
    }


    // Use this for initialization
    void Start()
    {
        LoadSceneUI();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 根据场景来获取相应的UI界面，并且存放在相应的字典里面(UI界面没有被实例化)
    /// </summary>
    private void GetSceneLoadUI()
    {
        // Each scene case loads every name in its list from Prefabs/MainUI/, and names with no
        // prefab are skipped. Names within a list must be unique, because Dictionary.Add throws on
        // a repeated key. Scenes without a case load nothing.
        Object openUIPrefab = null;
        switch (sceneName)
        {
            case "StartScene":
                for(int i=0;i<ScenesUIList.startSceneUIList.Count;i++)
                {
                    openUIPrefab = Resources.Load("Prefabs/MainUI/" + ScenesUIList.startSceneUIList[i]);
                    string uiName = ScenesUIList.startSceneUIList[i];
                    if (openUIPrefab != null)
                    {
                        openUIsDic.Add(uiName, openUIPrefab);
                    }
                }
                break;
            case "MainUIScene":
                for (int i = 0; i < ScenesUIList.mainSceneUIList.Count; i++)
                {
                    openUIPrefab = Resources.Load("Prefabs/MainUI/" + ScenesUIList.mainSceneUIList[i]);
                    string uiName = ScenesUIList.mainSceneUIList[i];
                    if (openUIPrefab != null)
                    {
                        openUIsDic.Add(uiName, openUIPrefab);                       
                    }
                }
                break;
            case "GameScene":
                for (int i = 0; i < ScenesUIList.gameSceneUIList.Count; i++)
                {
                    openUIPrefab = Resources.Load("Prefabs/MainUI/" + ScenesUIList.gameSceneUIList[i]);
                    string uiName = ScenesUIList.gameSceneUIList[i];
                    if (openUIPrefab != null)
                    {
                        openUIsDic.Add(uiName, openUIPrefab);
                    }
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 根据场景来实例化相应的UI界面
    /// </summary>
    void LoadSceneUI()
    {
        Object openUIPrefab = null;
        // Reads the active scene again rather than using sceneName. Only MainUIScene opens a panel
        // here; the other scenes open nothing at start.
        string name = SceneManager.GetActiveScene().name;
        switch (name)
        {
            case "StartScene":
                break;
            case "MainUIScene":
                OpenUI(UIType.ManiInterfaceUI);   //游戏首页
                break;
            case "GameScene":
                break;
            default:
                break;
        }

    }




    /// <summary>
    /// 根据UI类型，从正在显示的UI字典中查找对应的UI面板
    /// </summary>
    /// <param name="_uiType"></param>
    /// <returns></returns>
    public T GetUI<T>(UIType _uiType) where T : UIBaseMono
    {
        GameObject _uiPanel = GetUIObject(_uiType);
        if (_uiPanel == null)
        {
            return null;
        }
        else
        {
            return _uiPanel.GetComponent<T>(); //如果UI面板gameObject下存在指定组件，则返回该组件，否则返回null;
        }
    }

    public GameObject GetUIObject(UIType _uiType)
    {
        GameObject _uiPanel;
        string strName = _uiType.ToString();
        // TryGetValue leaves _uiPanel null for a name that is not open. A destroyed panel still in
        // the dictionary also compares equal to null under Unity's object comparison, so both
        // cases log and return null.
        nowOpenUIDic.TryGetValue(strName, out _uiPanel);
        if (_uiPanel != null)
        {
            return _uiPanel;
        }
        Debug.LogError("获取指定UI不存在，或者获取失败！" + _uiType);
        return null;
    }

    public void OpenUI(UIType _uiType)
    {
        string strName = _uiType.ToString();
        GameObject _uiPanel = null;
        // An instance already recorded is shown again instead of creating a second copy.
        nowOpenUIDic.TryGetValue(strName, out _uiPanel);
        if (_uiPanel != null)
        {
            UIBaseMono _uiMono = _uiPanel.GetComponent<UIBaseMono>();
            if (_uiMono != null)
            {
                _uiMono.UIShow();
            }
        }
        else
        {
            Object _uiPrefab = null;
            openUIsDic.TryGetValue(strName, out _uiPrefab);
            if (_uiPrefab != null)
            {
                // New panels are parented to the manager reached through Instance; this is the
                // same object when this manager is the singleton.
                Transform temp = Instance.transform;
                _uiPanel = UITool.createUGUI(_uiPrefab, temp);
                UIBaseMono _uiMono = _uiPanel.GetComponent<UIBaseMono>();
                if (_uiMono != null)
                {
                    // Uses the scene name captured in Awake: in GameScene, panels go on the Char
                    // layer, and elsewhere on the UI layer.
                    if(sceneName.Equals("GameScene"))
                    {
                        Layers.SetLayer(_uiMono.gameObject,Layers.Char);
                    }
                    else
                    {
                        Layers.SetLayer(_uiMono.gameObject, Layers.UI); //点击的时候可以直接显示在前面
                    }
                    _uiMono.UIShow();

                }

                // The panel is recorded even when it has no UIBaseMono, so CloseUI can later find
                // and destroy it.
                nowOpenUIDic.Add(strName, _uiPanel);
            }
            else
            {
                Debug.LogError("UI面板没有添加进来！>>strName:" + strName);
            }
        }
    }

    public void CloseUI(UIType _uiType)
    {
        string strName = _uiType.ToString();
        // Closing a panel that is not open logs an error from GetUIObject and does nothing else.
        GameObject _uiPanel = GetUIObject(_uiType);
        if (_uiPanel == null)
        {
            return;
        }
        else
        {
            UIBaseMono _uiMono = _uiPanel.GetComponent<UIBaseMono>();
            if (_uiMono == null)
            {
                // The panel record is dropped as well, so opening this type again instantiates
                // a new copy from the prefab.
                nowOpenUIDic.Remove(strName);
                Destroy(_uiPanel);
            }
            else
            {
                // Panels with a UIBaseMono are only hidden and stay recorded, so the next OpenUI
                // shows this same instance.
                _uiMono.UIHide();
            }
        }



    }


    /// <summary>
    /// 打开下载页面
    /// </summary>
    public void OpenUI_DownloadSoundPopup(int _chapter)
    {
        OpenUI(UIType.DownloadSoundPopup);
        // The chapter is applied in a coroutine after OpenUI returns. The popup is reached through
        // DownloadSoundPopup.Instance, not through the object OpenUI created.
        StartCoroutine(Wait_DownloadSoundPopup(_chapter));
    }
    IEnumerator Wait_DownloadSoundPopup(int _chapter)
    {
        // Waits until the end of the current frame, after the panel was opened, before passing it
        // data.
        yield return new WaitForEndOfFrame();
        DownloadSoundPopup.Instance.ChapterInfoShow(_chapter);
    }
    /// <summary>
    /// 打开章节选歌页面
    /// </summary>
    /// <param name="_modeType">模式类型</param>
    /// <param name="_diffType">难度类型</param>
    /// <param name="_chapter">章节</param>
    public void OpenUI_ChapterSongSelectUI(SoundModeType _modeType, DifficultyType _diffType, int _chapter)
    {
        OpenUI(UIType.ChapterSongSelectUI);
        // Mode, difficulty and chapter are handed to ChapterSongSelect.Instance only at the end of
        // the frame, after the panel has been opened.
        StartCoroutine(Wait_ChapterSongSelectUI(_modeType,_diffType,_chapter));
    }
    IEnumerator Wait_ChapterSongSelectUI(SoundModeType _modeType, DifficultyType _diffType, int _chapter)
    {
        yield return new WaitForEndOfFrame();
        ChapterSongSelect.Instance.DifficultyChose(_modeType,_diffType,_chapter);
    }

    /// <summary>
    /// 打开领取的高级幸运礼包-->不同类型不同数量
    /// </summary>
    public void OpenUI_ReceivePackage( string _name,string _des, UserInfoType _infoType, int _count)
    {
        OpenUI(UIType.ReceivePackage);
        // The name, description, reward type and count are passed on at the end of the frame, in
        // the same way as in the other OpenUI_ helpers.
        StartCoroutine(Wait_ReceivePackage(_name, _des, _infoType, _count));
    }
    IEnumerator Wait_ReceivePackage (string _name, string _des, UserInfoType _infoType, int _count)
    {
        yield return new WaitForEndOfFrame();
        ReceivePackage.Instance.SetPopupInfo(_name, _des, _infoType, _count);
    }
}
