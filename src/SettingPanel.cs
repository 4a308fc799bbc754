/*
 * Runs a settings popup built on NGUI. Awake looks up child objects by path, wires button and
 * toggle delegates, and starts the help, about, quit and code-message subpanels hidden. Each time
 * the panel is enabled, the info panel's scale and position tweens play forward and the music and
 * sound toggle backgrounds are synced with the global state. Closing reverses those tweens and
 * asks UIManagers to close the panel when the scale tween finishes. Subpanels fade in over 0.3 s
 * and out over 0.1 s, each using a one-shot finish delegate that deactivates the subpanel and
 * removes itself; a code field sends its text to CodeManager and shows the reply in a message
 * popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SettingPanel : UIBaseMono {

    public static List<UIPlaySound> mGameMainWndSound = new List<UIPlaySound>();

    private UIToggle MusicSwitch;
    private UIToggle SoundSwitch;
    public GameObject ConfirmBtn = null;

    //  开关声效，音量用；
    public AudioSource mGameMainWndBackground;

    private TweenPosition tweenPos;
    /// <summary>
    /// Kept in a field so the exact same EventDelegate instance can be added to the tween's finish
    /// list and later removed from it; building a new one each time would leave the old one
    /// attached.
    /// </summary>
    private EventDelegate hideSettingDel;

    private UIButton helpBtn;
    private UIButton aboutBtn;
    private UIButton moreGameBtn;
    private UIButton quitBtn;
    private UIButton closeBtn;
    private UIButton getBtn;
    private UIInput codeInput;

    private GameObject InfoPanel;

    private TweenScale tweenScaleInfo;
    private TweenPosition tweenPosInfo;
    private EventDelegate hideInfoDel;

    private GameObject codeWarmPanel;
    private UIButton okBtnCodeWarm;
    private UIButton closeBtnCodeWarm;
    private UILabel codeWarmMsgLabel;

    public delegate void HideSettingInfoComplete();
    /// <summary>
    /// Set by HideInfoPanel and invoked once by OnHideInfoDelFinish after the position tween
    /// finishes reversing; null means nothing extra runs.
    /// </summary>
    private HideSettingInfoComplete mHideSettingInfoCallback;

    public enum SettingType
    {
        Info = 0,
        About = 1,
        Help = 2,
        Quit = 3,
    }

    private GameObject helpPanel;
    private TweenAlpha tweenAlphaHelp;
    private EventDelegate hideHelpDel;
    private UIButton closeBtnHelp;

    private GameObject aboutPanel;
    private UIButton closeBtnAbout;
    private TweenAlpha tweenAlphaAbout;
    private EventDelegate hideAboutDel;

    private GameObject quitPanel;
    private UIButton closeBtnQuit;
    private UIButton okBtnQuit;
    private UIButton cancelBtnQuit;
    private TweenAlpha tweenAlphaQuit;
    private EventDelegate hideQuitDel;

    public bool isShowCodePanel = true;

    private GameObject userRankPanel = null;

    private UIButton testIAPBtn;

	/// <summary>
	/// Every lookup uses Transform.Find with a fixed child path, so renaming a child in the
	/// hierarchy makes Find return null and the following .gameObject or GetComponent call throw.
	/// The lookups also have to run before the delegates that use them are added.
	/// </summary>
	private void Awake()
    {
        GameObject go = GameObject.Find("GameInit");
        userRankPanel = GameObject.Find("UserRankPanel");
        if(go != null)
        {
            // Only overwrites the inspector-assigned source when a GameInit object exists in the
            // scene.
            mGameMainWndBackground = go.GetComponent<AudioSource>();
        }

        tweenPos = this.gameObject.GetComponent<TweenPosition>();
        // NGUI resolves the target method from the string name, so renaming
        // OnHideSettingPanelFinish means updating this string; the same holds for every name-based
        // EventDelegate below.
        hideSettingDel = new EventDelegate(this, "OnHideSettingPanelFinish");

        InfoPanel = this.transform.Find("Info").gameObject;
        tweenScaleInfo = InfoPanel.GetComponent<TweenScale>();
        tweenPosInfo = InfoPanel.GetComponent<TweenPosition>();
        hideInfoDel = new EventDelegate(this, "OnHideInfoDelFinish");

        helpBtn = this.transform.Find("Info/HelpBtn").GetComponent<UIButton>();
        aboutBtn = this.transform.Find("Info/AboutBtn").GetComponent<UIButton>();
        moreGameBtn = this.transform.Find("Info/MoreGameBtn").GetComponent<UIButton>();
        quitBtn = this.transform.Find("Info/QuitBtn").GetComponent<UIButton>();
        closeBtn = this.transform.Find("Info/CloseBtn").GetComponent<UIButton>();
        getBtn = this.transform.Find("Info/GetBtn").GetComponent<UIButton>();
        codeInput = this.transform.Find("Info/CodeInput").GetComponent<UIInput>();

        MusicSwitch = this.transform.Find("Info/MusicSwitch").GetComponent<UIToggle>();
        SoundSwitch = this.transform.Find("Info/SoundSwitch").GetComponent<UIToggle>();

        EventDelegate.Add(MusicSwitch.onChange, OnMusicSwitchStateChange);
        EventDelegate.Add(SoundSwitch.onChange, OnSoundSwitchStateChange);

        helpPanel = this.transform.Find("HelpPanel").gameObject;
        closeBtnHelp = helpPanel.transform.Find("CloseBtn").GetComponent<UIButton>();
        tweenAlphaHelp = helpPanel.GetComponent<TweenAlpha>();
        hideHelpDel = new EventDelegate(this, "OnHideHelpDelFinish");
        // Subpanels start inactive and appear only through their Show methods, which reactivate
        // them before fading in.
        helpPanel.SetActive(false);

        aboutPanel = this.transform.Find("AboutPanel").gameObject;
        closeBtnAbout = aboutPanel.transform.Find("CloseBtn").GetComponent<UIButton>();
        tweenAlphaAbout = aboutPanel.GetComponent<TweenAlpha>();
        hideAboutDel = new EventDelegate(this, "OnHideAboutDelFinish");
        aboutPanel.SetActive(false);

        quitPanel = this.transform.Find("QuitPanel").gameObject;
        closeBtnQuit = quitPanel.transform.Find("Warm/CloseBtn").GetComponent<UIButton>();
        okBtnQuit = quitPanel.transform.Find("Warm/OkBtn").GetComponent<UIButton>();
        cancelBtnQuit = quitPanel.transform.Find("Warm/CancelBtn").GetComponent<UIButton>();
        tweenAlphaQuit = quitPanel.GetComponent<TweenAlpha>();
        hideQuitDel = new EventDelegate(this, "OnHideQuitDelFinish");
        quitPanel.SetActive(false);

        EventDelegate helpDel = new EventDelegate(this, "OnHelpBtnClick");
        helpBtn.onClick.Add(helpDel);

        EventDelegate aboutDel = new EventDelegate(this, "OnAboutBtnClick");
        aboutBtn.onClick.Add(aboutDel);

        EventDelegate moreGameDel = new EventDelegate(this, "OnMoreGameBtnClick");
        moreGameBtn.onClick.Add(moreGameDel);

        EventDelegate quitDel = new EventDelegate(this, "OnQuitBtnClick");
        quitBtn.onClick.Add(quitDel);

        EventDelegate closeDel = new EventDelegate(this, "OnCloseBtnClick");
        closeBtn.onClick.Add(closeDel);

        EventDelegate getDel = new EventDelegate(this, "OnGetBtnClick");
        getBtn.onClick.Add(getDel);

        EventDelegate closeBtnHelpDel = new EventDelegate(this, "OnCloseBtnHelpClick");
        closeBtnHelp.onClick.Add(closeBtnHelpDel);

        EventDelegate closeBtnAboutDel = new EventDelegate(this, "OnCloseBtnAboutClick");
        closeBtnAbout.onClick.Add(closeBtnAboutDel);

        EventDelegate closeBtnQuitDel = new EventDelegate(this, "OnCloseBtnQuitClick");
        closeBtnQuit.onClick.Add(closeBtnQuitDel);

        EventDelegate okBtnQuitDel = new EventDelegate(this, "OnOkBtnQuitClick");
        okBtnQuit.onClick.Add(okBtnQuitDel);

        EventDelegate cancelBtnQuitDel = new EventDelegate(this, "OnCancelBtnQuitClick");
        cancelBtnQuit.onClick.Add(cancelBtnQuitDel);

        //  测试用；
        testIAPBtn = this.transform.Find("Info/testIAPBtn").GetComponent<UIButton>();
        EventDelegate.Add(testIAPBtn.onClick, OntestIAPBtnClick);
        // The test purchase button is wired and then hidden straight away, so its handler runs
        // only if the object is reactivated.
        testIAPBtn.gameObject.SetActive(false);

        // On the oppo channel the more-games entry is hidden, so OnMoreGameBtnClick cannot be
        // reached there.
        if (VersionManager.Instance.channel == VersionManager.AppChannel.oppo)
        {
            moreGameBtn.gameObject.SetActive(false);
        }

        codeWarmPanel = this.transform.Find("Info/CodeWarm").gameObject;
        // Both OK and close on the message popup lead to HideCodeWarmPanel, which also re-enables
        // the get button.
        if (codeWarmPanel != null)
        {
            codeWarmMsgLabel = codeWarmPanel.transform.Find("Info/msgLabel").GetComponent<UILabel>();
            okBtnCodeWarm = codeWarmPanel.transform.Find("Info/OkBtn").GetComponent<UIButton>();
            closeBtnCodeWarm = codeWarmPanel.transform.Find("Info/closeBtn").GetComponent<UIButton>();
            EventDelegate.Add(okBtnCodeWarm.onClick, OnOkBtnCodeWarmClick);
            EventDelegate.Add(closeBtnCodeWarm.onClick, OnCloseBtnCodeWarmClick);
            codeWarmPanel.SetActive(false);
        }

        // Audit builds hide the whole code-redemption flow, both the input and the button that
        // submits it.
        if (VersionManager.Instance.IsAuditVersion())
        {
            getBtn.gameObject.SetActive(false);
            codeInput.gameObject.SetActive(false);
        }
    }

    // Use this for initialization
    void Start () {
	}

    /// <summary>
    /// Unity calls this after Awake on first activation and again on every reactivation, so the
    /// intro tweens replay and the toggle backgrounds are resynced each time the panel is shown.
    /// </summary>
    public void OnEnable()
    {
        tweenScaleInfo.PlayForward();
        tweenPosInfo.PlayForward();
        InitMusicState();
    }

    protected override UIType GetUIType()
    {
        return UIType.SettingPanel;
    }

    public override void UIShow()
    {
        base.UIShow();
    }

    public override void UIHide()
    {
        base.UIHide();
    }

    private void OntestIAPBtnClick()
    {
        Debug.Log("OntestIAPBtnClick:测试内购钻 PRODUCTID_DIAMOND_60");
        ZenleRex.IAPManager.Instance.BuyProductByID(ProductId.PRODUCTID_DIAMOND_60, OnBuyTestComplete);
    }

    private void OnBuyTestComplete(string productId,bool isSuccess)
    {
        if(isSuccess)
        {
            Debug.Log("OnBuyTestComplete>>> 购买成功:" + productId);
        }else
        {
            Debug.Log("OnBuyTestComplete>>> 购买失败:" + productId);
        }
    }

    /// <summary>
    /// Only the "Bg" child is updated here, not the toggle's value: an active Bg marks the switch
    /// as off. For example, GameMusicState false activates the music Bg and true hides it.
    /// </summary>
    private void InitMusicState()
    {
        bool v = GameLogic.GameGlobal.GameMusicState;

        GameObject bg = MusicSwitch.gameObject.transform.Find("Bg").gameObject;//背景
        if (v)
        {
            bg.SetActive(false);
        } else
        {
            bg.SetActive(true);
        }

         v = GameLogic.GameGlobal.GameSoundState;

        GameObject bg1 = SoundSwitch.gameObject.transform.Find("Bg").gameObject;//背景
        if (v)
        {
            bg1.SetActive(false);
        }
        else
        {
            bg1.SetActive(true);
        }
    }

    /// <summary>
    /// The Bg child is shown when the toggle is off and hidden when it is on. On starts the UI
    /// background music, off stops it, and the new value is written to GameMusicState so
    /// InitMusicState shows it the next time the panel opens.
    /// </summary>
    public void OnMusicSwitchStateChange()
    {
        GameObject bg = MusicSwitch.gameObject.transform.Find("Bg").gameObject;//背景
        if (MusicSwitch.value)
        {
            bg.SetActive(false);
        }
        else
        {
            bg.SetActive(true);
        }

        bool isOn = MusicSwitch.value;

        if (isOn)
        {
            UIMusicManager.Instance.PlayUIBgMusic();
        }
        else {
            UIMusicManager.Instance.StopBgMusic();
        }
        GameLogic.GameGlobal.GameMusicState = isOn;
    }

    /// <summary>
    /// Uses the same Bg rule as the music switch, but hands the new state to
    /// UIMusicManager.SetGameSoundState instead of writing GameSoundState itself.
    /// </summary>
    public void OnSoundSwitchStateChange()
    {
        GameObject bg = SoundSwitch.gameObject.transform.Find("Bg").gameObject;//背景
        if (SoundSwitch.value)
        {
            bg.SetActive(false);
        }
        else
        {
            bg.SetActive(true);
        }

        bool isOn = SoundSwitch.value;
        UIMusicManager.Instance.SetGameSoundState(isOn);
    }

    /// <summary>
    /// The GameObject argument is ignored; any call simply starts closing the panel.
    /// </summary>
    public void OnSoundPowerChange(GameObject go)
    {
        HideSettingPanel();
    }

    /// <summary>
    /// Plays both intro tweens in reverse and attaches the close handler to the scale tween only,
    /// so the panel is closed when the scale animation ends.
    /// </summary>
    public void HideSettingPanel()
    {
        if(tweenPosInfo != null)
        {
            tweenScaleInfo.PlayReverse();
            tweenScaleInfo.AddOnFinished(hideSettingDel);
        }

        if(tweenPosInfo != null)
        {
            tweenPosInfo.PlayReverse();
        }
    }

    /// <summary>
    /// The delegate is removed before closing, so it fires only once. Left attached, it would also
    /// fire when the scale tween next finishes playing forward and close the panel right after it
    /// opens.
    /// </summary>
    private void OnHideSettingPanelFinish()
    {
        tweenScaleInfo.RemoveOnFinished(hideSettingDel);

        UIManagers.Instance.CloseUI(UIType.SettingPanel);
    }

    private void OnHelpBtnClick()
    {
        ShowHelpPanel();
    }

    private void OnAboutBtnClick()
    {
        ShowAboutPanel();
    }

    private void OnMoreGameBtnClick()
    {
       BillManager.Instance.ShowMoreGames();
    }

    private void OnQuitBtnClick()
    {
        Debug.Log("OnQuitBtnClick");

        BillManager.Instance.ExitWithUi();
    }

    private void OnCloseBtnClick()
    {
        Debug.Log("OnCloseBtnClick");
        HideSettingPanel();
        
    }

    /// <summary>
    /// The button is disabled first to block repeated submissions. A non-empty code shows the
    /// loading mask and sends a request. An empty code shows the message popup instead, and the
    /// button is re-enabled only when that popup is dismissed.
    /// </summary>
    private void OnGetBtnClick()
    {
        getBtn.enabled = false;
        string code = codeInput.value;
        if(!string.IsNullOrEmpty(code))
        {
            LoginManager.Instance.ShowMask(true);
            CodeManager.Instance.GetAwardByCode(code, OnGetAwardByCodeComplete);
        }else
        {
            ShowCodeWarmPanel("激活码不能为空！");
        }
       
    }

    /// <summary>
    /// 使用激活码之后回调；
    /// </summary>
    /// <param name="result"></param>
    /// <param name="msg"></param>
    private void OnGetAwardByCodeComplete(int result, string msg)
    {
        // The result code is only logged; success and failure are both reported to the player
        // through the popup message. The mask is hidden and the button re-enabled before the popup
        // appears.
        Debug.Log("OnGetAwardByCodeComplete>>领取结果:"+result+","+msg);
        getBtn.enabled = true;
        LoginManager.Instance.HideMask();
        ShowCodeWarmPanel(msg);
    }

    /// <summary>
    /// ResetToBeginning before PlayForward makes the intro start from its initial pose even if the
    /// tweens were last left reversed or part-way through.
    /// </summary>
    private void ShowInfoPanel()
    {
        Debug.Log("ShowInfoPanel");


        if (tweenScaleInfo != null)
        {
            tweenScaleInfo.enabled = true;
            tweenScaleInfo.ResetToBeginning();
            tweenScaleInfo.PlayForward();
        }

        if(tweenPosInfo != null)
        {
            tweenPosInfo.enabled = true;
            tweenPosInfo.ResetToBeginning();
            tweenPosInfo.PlayForward();
        }
    }

    /// <summary>
    /// Both tweens reverse, but the finish handler is attached to the position tween, so the stored
    /// callback runs when the position animation completes.
    /// </summary>
    private void HideInfoPanel(HideSettingInfoComplete callback = null)
    {
        Debug.Log("HideInfoPanel");

        if (tweenScaleInfo != null)
        {
            mHideSettingInfoCallback = callback;

            tweenScaleInfo.PlayReverse();

            tweenPosInfo.PlayReverse();
            tweenPosInfo.AddOnFinished(hideInfoDel);
        }

    }

    /// <summary>
    /// Removes itself first so it fires once, then runs the stored callback, then closes the
    /// BuyCoinPopup UI type.
    /// </summary>
    private void OnHideInfoDelFinish()
    {
        Debug.Log("OnHideInfoDelFinish...");

        tweenPosInfo.RemoveOnFinished(hideInfoDel);

        if (mHideSettingInfoCallback != null)
        {
            mHideSettingInfoCallback();
        }

        UIManagers.Instance.CloseUI(UIType.BuyCoinPopup);
    }

    private void OnCloseBtnHelpClick()
    {
        Debug.Log("OnCloseBtnHelpPanelClick");
        HideHelpPanel();
    }

    /// <summary>
    /// The panel is activated before the tween plays, because the tween component on an inactive
    /// object does not update.
    /// </summary>
    private void ShowHelpPanel()
    {
        Debug.Log("ShowHelpPanel");
        helpPanel.SetActive(true);
        tweenAlphaHelp.enabled = true;
        tweenAlphaHelp.duration = 0.3f;
        tweenAlphaHelp.PlayForward();
    }

    /// <summary>
    /// Matches the HideSettingInfoComplete signature, so it can be passed to HideInfoPanel to fade
    /// the help panel in once the info panel has finished hiding.
    /// </summary>
    private void OnHideInfoForHelpComplete()
    {
        if(tweenAlphaHelp != null)
        {
            helpPanel.SetActive(true);
            tweenAlphaHelp.enabled = true;
            tweenAlphaHelp.duration = 0.3f;
            tweenAlphaHelp.PlayForward();
        }
    }

    /// <summary>
    /// The fade-out is 0.1 s against 0.3 s for the fade-in; the finish handler is attached before
    /// the reverse starts.
    /// </summary>
    private void HideHelpPanel()
    {
        Debug.Log("HideHelpPanel");
        if (tweenAlphaHelp != null)
        {
            tweenAlphaHelp.duration = 0.1f;
            tweenAlphaHelp.AddOnFinished(hideHelpDel);
            tweenAlphaHelp.PlayReverse();
        }
    }

    /// <summary>
    /// The handler has to remove itself, because onFinished also fires when a forward play ends; if
    /// it stayed attached, the next fade-in would deactivate the panel as soon as it finished.
    /// </summary>
    private void OnHideHelpDelFinish()
    {
        Debug.Log("OnHideHelpDelFinish>>"+helpPanel.name);
        tweenAlphaHelp.enabled = false;
        helpPanel.SetActive(false);
        tweenAlphaHelp.RemoveOnFinished(hideHelpDel);
    }

    private void OnCloseBtnAboutClick()
    {
        Debug.Log("OnCloseBtnAboutClick");
        HideAboutPanel();
    }

    /// <summary>
    /// Same activate-then-fade sequence as the help panel, guarded on the about panel's tween.
    /// </summary>
    private void ShowAboutPanel()
    {
        Debug.Log("ShowAboutPanel");
        if(tweenAlphaAbout != null)
        {
            aboutPanel.SetActive(true);
            tweenAlphaAbout.enabled = true;
            tweenAlphaAbout.duration = 0.3f;
            tweenAlphaAbout.PlayForward();
        }
    }

    /// <summary>
    /// Callback-shaped counterpart of ShowAboutPanel, usable as the HideInfoPanel completion.
    /// </summary>
    private void OnHideInfoForAboutComplete()
    {
        Debug.Log("OnHideInfoForAboutComplete");
        if (tweenAlphaAbout != null)
        {
            aboutPanel.SetActive(true);
            tweenAlphaAbout.enabled = true;
            tweenAlphaAbout.duration = 0.3f;
            tweenAlphaAbout.PlayForward();
        }
    }

    /// <summary>
    /// Same 0.1 s fade-out and one-shot finish handler as the help panel.
    /// </summary>
    private void HideAboutPanel()
    {
        Debug.Log("HideAboutPanel");
        if(tweenAlphaAbout != null)
        {
            tweenAlphaAbout.duration = 0.1f;
            tweenAlphaAbout.AddOnFinished(hideAboutDel);
            tweenAlphaAbout.PlayReverse();
        }
    }

    /// <summary>
    /// Self-removal keeps the next fade-in from immediately hiding the about panel.
    /// </summary>
    private void OnHideAboutDelFinish()
    {
        Debug.Log("OnHideAboutDelFinish>>" + aboutPanel.name);
        tweenAlphaAbout.enabled = false;
        aboutPanel.SetActive(false);
        tweenAlphaAbout.RemoveOnFinished(hideAboutDel);
    }

    private void OnCloseBtnQuitClick()
    {
        Debug.Log("OnCloseBtnQuitClick");
        HideQuitPanel();
    }

    /// <summary>
    /// The hide tweens start but have no time to finish before Application.Quit; in the Unity
    /// editor Quit is ignored, so there the panels close normally.
    /// </summary>
    private void OnOkBtnQuitClick()
    {
        Debug.Log("OnOkBtnQuitClick");
        HideQuitPanel();
        HideSettingPanel();
        Application.Quit();
    }

    private void OnCancelBtnQuitClick()
    {
        Debug.Log("OnCancelBtnQuitClick");
        HideQuitPanel();
    }

    /// <summary>
    /// The fade-in runs from a coroutine, so the quit panel appears only after the current frame
    /// has finished.
    /// </summary>
    private void ShowQuitPanel()
    {
        Debug.Log("ShowAboutPanel");

        StartCoroutine(OnShowQuitPanel());
        
    }

    IEnumerator OnShowQuitPanel()
    {
        // Defers activation to the end of the current frame.
        yield return new WaitForEndOfFrame();

        if (tweenAlphaQuit != null)
        {
            quitPanel.SetActive(true);
            tweenAlphaQuit.enabled = true;
            tweenAlphaQuit.duration = 0.3f;
            tweenAlphaQuit.PlayForward();
        }
    }

    private void HideQuitPanel()
    {
        Debug.Log("HideAboutPanel");
        if (tweenAlphaQuit != null)
        {
            tweenAlphaQuit.duration = 0.1f;
            tweenAlphaQuit.AddOnFinished(hideQuitDel);
            tweenAlphaQuit.PlayReverse();
        }
    }

    /// <summary>
    /// Same one-shot cleanup as the help and about panels.
    /// </summary>
    private void OnHideQuitDelFinish()
    {
        Debug.Log("OnHideQuitDelFinish>>" + quitPanel.name);
        tweenAlphaQuit.enabled = false;
        quitPanel.SetActive(false);
        tweenAlphaQuit.RemoveOnFinished(hideQuitDel);
    }

    //关闭兑换码提示框
    private void OnCloseBtnCodeWarmClick()
    {
        Debug.Log("OnCloseBtnCodeWarmClick");
        HideCodeWarmPanel();
    }
    //关闭兑换码提示框
    private void OnOkBtnCodeWarmClick()
    {
        Debug.Log("OnOkBtnCodeWarmClick");
        HideCodeWarmPanel();
    }

    /// <summary>
    /// Re-enables the get button and clears both the message label and the code input, so the next
    /// redemption attempt starts from an empty field.
    /// </summary>
    private void HideCodeWarmPanel()
    {
        codeWarmPanel.SetActive(false);
        getBtn.enabled = true;
        if (codeWarmMsgLabel != null)
        {
            codeWarmMsgLabel.text = string.Empty;
        }

        if (codeInput != null)
        {
            codeInput.value = string.Empty;
        }
    }

    /// <summary>
    /// The label is cleared and then msg is appended, so a null or empty msg leaves it blank; for
    /// example, msg "ok" results in the text "ok".
    /// </summary>
    private void ShowCodeWarmPanel(string msg = null)
    {
        Debug.Log("ShowCodeWarmPanel>>显示激活码提示框");
        if (codeWarmPanel != null)
        {
            codeWarmPanel.SetActive(true);
        }

        if (codeWarmMsgLabel != null)
        {
            codeWarmMsgLabel.text = string.Empty;
            if(!string.IsNullOrEmpty(msg))
            {
                codeWarmMsgLabel.text += msg;
            }
        }
    }
}
