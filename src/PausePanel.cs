/*
 * A pause menu whose three buttons share one handler that branches on the clicked GameObject's
 * name. Quit returns to the main UI and marks the UI manager as exiting. Restart needs enough
 * physical. Continue undoes the pause state. Every branch then closes the panel through
 * UIManagers.
 */
using UnityEngine;
using DYUnityLib;

/// <summary>
/// 暂停界面
/// </summary>
public class PausePanel : UIBaseMono
{
    //点击退出
    //点击重开
    //点击继续游戏
    private static PausePanel instance;

    [HideInInspector]
    public GameObject mPausePanelObj;
    //重开按钮
    public GameObject mRestartBtn;
    //退出按钮
    public GameObject mQuitBtn;
    //返回游戏按钮
    public GameObject mReturnBtn;

    public static PausePanel Instance
    {
        get { return instance; }
        set { instance = value; }
    }
    void Awake()
    {
        instance = this;
    }
	
    // Use this for initialization
    void Start()
    {
        // The names must be exactly "Quit", "Restart" and "Continue"; any other name matches no
        // case and only closes the panel.
        UIEventListener.Get(mRestartBtn).onClick = OnPauseBtn;
        UIEventListener.Get(mQuitBtn).onClick = OnPauseBtn;
        UIEventListener.Get(mReturnBtn).onClick = OnPauseBtn;

        mPausePanelObj = gameObject;
    }


    void OnPauseBtn(GameObject go)
    {
        switch (go.name)
        {
            case "Quit":
                UserUI.Instance.SetGUIActive(true);
                FormulaBase.StageBattleComponent.Instance.Exit("MainUIScene");
                // The manager is found by its instantiated clone name; if it is absent, the UI
                // state is simply left unchanged.
                GameObject managerObj = GameObject.Find("UIManage(Clone)");
               
                if (managerObj != null)
                {
                    UIManage uiManager = managerObj.GetComponent<UIManage>();
                    uiManager.SetUIState(UIState.UISTATE_FBEXIT);
                }
               
                break;
            case "Restart"://重开
                // Restart is allowed when physical is at least the per-game cost, for example 5
                // against a cost of 5.
                if (LoginManager.Instance.userInfo.physical >= GameLogic.GameGlobal.GamePhysicalCount)
                    FightMenuPanel.Instance.ReStart();
                else
                {
                    Debug.Log("体力不足");
                    PopupInfo.Instance.PopupInfoShow(1, "1",string.Empty,string.Empty);
                }
                break;
            case "Continue"://返回游戏
                // Restores normal time scale, music, touch input, the fight UI and the fixed
                // timer, and only then hides the GUI again.
                Time.timeScale = 1f;
                AudioManager.Instance.ResumeBackGroundMusic();
                AudioManager.Instance.SetBackGroundMusicTimeScale(1f);
                DYUnityLib.TouchControlCenter.Instance.FocusOnTouch();
                FightMenuPanel.Instance.ShowFightUI();
                DYUnityLib.FixUpdateTimer.ResumeTimer();

                UserUI.Instance.SetGUIActive(false);
                break;
        }
        UIManagers.Instance.CloseUI(UIType.PausePanel);
    }

    protected override UIType GetUIType()
    {
        return UIType.PausePanel;
    }
}
