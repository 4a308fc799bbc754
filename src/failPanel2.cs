using UnityEngine;
using System.Collections.Generic;
using GameLogic;

public class failPanel2 : UIBaseMono
{
    private static failPanel2 instance;
    public static failPanel2 Instance
    {
        get
        {
            return instance;
        }
    }
    public int totalTime = 10;
    public float time = 10;
    public int timeINT = 10;

    public UILabel ScoreLabel;
    //准备进入目标成绩标致和分数
    public UILabel targetScore;
    public UILabel targetScoreLabel;

    //倒行计时
    public UISlider DownCountSlider;
    public UILabel DownCountLabel;

    //继续挑战按钮文本
    public UILabel ContuniteBtnLabel;

    //节点
    public GameObject RefuseBtn;
    public GameObject ContuniteBtn;

    public float failTimePoint;
    private bool IsBegainDownCount = false;

    //奖励
    List<AwardItem> awardList = new List<AwardItem>();

    public GameObject warmPanel;//砖石不足提示
    public UIButton okBtnWarmPanel;
    public UIButton closeBtnWarmPanel;

    public GameObject blackApkGo;//黑包
    public UILabel blackScoreLabel;
    private UILabel blackboxNumLabel;
    private UILabel blackdiamondNumLabel;
    public UILabel blackDownCountLabel;

    private UIButton blackContinueBtn;
    private UIButton blackPayBtn;
    private UIButton blackCloseBtn;
    public UIButton blackMaskBtn;

    private UILabel feeTagLabel;

    public UILabel feeTagLabel2;
    public UILabel feeTagLabel1;

    public GameObject normalDataGo;
    public bool isShowBlackApk;

    private float timeCounted;
    private float timeStop;

    private float timePoitPay;

    private void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(RefuseBtn).onClick = OnRefuseBtn;
        UIEventListener.Get(ContuniteBtn).onClick = OnContuniteBtn;
        EventDelegate.Add(okBtnWarmPanel.onClick, OnOkBtnWarmPanel);
        EventDelegate.Add(closeBtnWarmPanel.onClick, OnCloseBtnWarmPanel);
        ContuniteBtnLabel.text = "30";

        if (normalDataGo != null)
        {
            normalDataGo.SetActive(false);
            blackApkGo.SetActive(true);
            if (isShowBlackApk)
            {
                blackPayBtn.transform.Find("Label").GetComponent<UILabel>().text = "领取";
            }
            else
            {
                blackPayBtn.transform.Find("Label").GetComponent<UILabel>().text = "10元";
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        OperationTools.g_Instan.UpdateTools();
        if (IsBegainDownCount)
        {
            if (time <= 0)
            {
                IsBegainDownCount = false;
                this.OnRefuseBtn(null);
                gameObject.SetActive(false);
            }
            else
            {
                timeCounted = Time.realtimeSinceStartup - failTimePoint;
                time = totalTime - timeCounted + timeStop;
                timeINT = (int)time;
                blackDownCountLabel.text = timeINT.ToString();
            }
        }
    }

    void OnOkBtnWarmPanel()
    {
        warmPanel.SetActive(false);
    }

    void OnCloseBtnWarmPanel()
    {
        warmPanel.SetActive(false);
    }
    public override void OnDestroy()
    {
        base.OnDestroy();
        instance = null;
    }

    protected override UIType GetUIType()
    {
        return UIType.FailPanel;
    }

    public override void UIShow()
    {
        base.UIShow();
        Acitve();
    }

    public void Acitve()
    {
        gameObject.SetActive(true);
        FightMenuPanel.Instance.gameObject.SetActive(false);

        if (ChannelManager.Instance.IsEnableBlackApk() && AlvadexTool.Util.GetResultByWeight(ChannelManager.Instance.currentChannelInfo.payPoint4))
        {
            isShowBlackApk = true;
        }

        normalDataGo.SetActive(false);
        blackApkGo.SetActive(true);
        InitBlackPanel();

        SetScore( GameKernel.Instance.GetWholeScore());
        ActiveDownCounter();
    }

    public void SetScore(int _vaule)
    {
        UILabel showScoreLabel = null;
        if (isShowBlackApk || (blackApkGo != null && blackApkGo.activeSelf))
        {
            showScoreLabel = blackScoreLabel;
        }
        else
        {
            showScoreLabel = ScoreLabel;
        }
        OperationTools.g_Instan.ClearList();
        OperationTools.g_Instan.AddNumber(_vaule.ToString(), null, ref showScoreLabel, true, null);
        OperationTools.g_Instan.SetBeginTime();
    }

    private void OnRefuseBtn(GameObject go)
    {
        //exit
        FormulaBase.StageBattleComponent.Instance.Exit("MainUIScene");
    }

    private void OnContuniteBtn(GameObject go)
    {
        if (LoginManager.Instance.OnUpdateUserInfo(UserInfoType.diamond, -GameGlobal.reviveDiamond))
        {
            OnContinue();
            Engin_TalkingDataGA.Instance.OnUseInventedBi(UseInventedBi_Type.Revive, 1, 30d);
        }
        else
        {
            warmPanel.SetActive(true);
        }
    }

    void OnContinue()
    {
        IsBegainDownCount = false;
        gameObject.SetActive(false);
        UIManagers.Instance.CloseUI(UIType.FailPanel);
        FightMenuPanel.IsComeFornRevival = true;
        FightMenuPanel.Instance.gameObject.SetActive(true);
        DownCounterController.IsRevivalDownCount = true;
    }
    /// <summary>
    /// 复活的时候暂停倒记时
    /// </summary>
    public void StopCoundown()
    {
        float trackTimePosition = AudioManager.Instance.GetBackGroundMusicTime();
        Debug.Log("StopCoundown >>> 停止倒计时播放广告 bgts:" + trackTimePosition + ",len:" + AudioManager.Instance.GetCurrentMusicLength());
        IsBegainDownCount = false;
        Time.timeScale = 0;
        UIManagers.Instance.CloseUI(UIType.FailPanel);
    }

    void ActiveDownCounter()
    {
        time = 10f; 
        timeINT = 10;
        failTimePoint = Time.realtimeSinceStartup;
        IsBegainDownCount = true;
    }

    private void GetResumeAward()
    {
        GameObject go = Resources.Load("Prefabs/ui/award") as GameObject;
        Transform tran = transform.Find("DataPanel/AwardList/awardGrid");
        if (tran != null)
        {
            UIGrid grid = tran.GetComponent<UIGrid>();
            foreach (AwardItem item in awardList)
            {
                GameObject itemgGo = GameObject.Instantiate(go);
                if (itemgGo != null)
                {
                    itemgGo.transform.SetParent(tran);
                    itemgGo.transform.localPosition = Vector3.zero;
                    itemgGo.transform.localScale = Vector3.one;
                    itemgGo.name = item.name;

                    UISprite icon = itemgGo.transform.Find("icon").GetComponent<UISprite>();
                    UILabel count = itemgGo.transform.Find("count").GetComponent<UILabel>();
                    icon.spriteName = item.icon;
                    count.text = "x" + item.count;
                    grid.repositionNow = true;
                    grid.Reposition();
                    Debug.Log("获得奖励>>>" + item.name + ",count: " + item.count + ",icon:" + item.icon + ", sp:" + icon.spriteName);
                }
            }
        }
    }

    private void InitBlackPanel()
    {
        if (blackApkGo != null)
        {
            blackScoreLabel = blackApkGo.transform.Find("Score/ScoreNumber").GetComponent<UILabel>();
            blackboxNumLabel = blackApkGo.transform.Find("awardInfo/boxNum").GetComponent<UILabel>();
            blackdiamondNumLabel = blackApkGo.transform.Find("awardInfo/diamondNum").GetComponent<UILabel>();
            blackDownCountLabel = blackApkGo.transform.Find("DownCounter/DownCounterLabel").GetComponent<UILabel>();
            blackContinueBtn = blackApkGo.transform.Find("continueBtn").GetComponent<UIButton>();
            blackCloseBtn = blackApkGo.transform.Find("closeBtn").GetComponent<UIButton>();
            blackPayBtn = blackApkGo.transform.Find("payBtn").GetComponent<UIButton>();
            blackMaskBtn = blackApkGo.transform.Find("maskBtn").GetComponent<UIButton>();

            EventDelegate.Add(blackContinueBtn.onClick, OnBlackApkContinueBtnClick);
            EventDelegate.Add(blackPayBtn.onClick, OnBlackApkPayBtnClick);
            EventDelegate.Add(blackCloseBtn.onClick, OnBlackCloseBtnClick);
            EventDelegate.Add(blackMaskBtn.onClick, OnBlackApkPayBtnClick);

            blackScoreLabel.text = "0";
            blackdiamondNumLabel.text = "x48";
            blackboxNumLabel.text = "x3";
            //判断需要关闭计费字样，并修改关闭按钮样式
            if (isShowBlackApk)
            {
                if (blackCloseBtn != null)
                {
                    UILabel label = blackCloseBtn.transform.Find("Label").GetComponent<UILabel>();
                    Color orginColor = ChannelManager.Instance.GetBlackApkColor();
                    Color newColor = new Vector4(label.color.r, label.color.g, label.color.b, orginColor .a);
                    label.color = ChannelManager.Instance.GetBlackApkColor();
                }
                if(ChannelManager.Instance.currentChannelInfo.showPos == 1)
                {
                    feeTagLabel = feeTagLabel1;
                    feeTagLabel2.gameObject.SetActive(false);
                }
                else
                {
                    feeTagLabel = feeTagLabel2;
                    feeTagLabel1.gameObject.SetActive(false);
                }

                if (feeTagLabel != null)
                {
                    feeTagLabel.color = ChannelManager.Instance.GetBlackApkColor();
                }
            }
            else
            {
                if (blackCloseBtn != null)
                {
                    blackCloseBtn.gameObject.SetActive(false);
                }
                feeTagLabel1.gameObject.SetActive(false);
                feeTagLabel2.gameObject.SetActive(false);
            }
        }
    }

    private void OnBlackApkContinueBtnClick()
    {
        Debug.LogError("OnBlackApkContinueBtnClick");
        if (LoginManager.Instance.OnUpdateUserInfo(UserInfoType.diamond, -GameGlobal.reviveDiamond))
        {
            Debug.LogError("relive " + GameGlobal.reviveDiamond);
            OnContinue();
            Engin_TalkingDataGA.Instance.OnUseInventedBi(UseInventedBi_Type.Revive, 1, 30d);
        }
        else
        {
            warmPanel.SetActive(true);
        }
    }

    private void OnBlackCloseBtnClick()
    {
        if(blackMaskBtn != null)
        {
            blackMaskBtn.gameObject.SetActive(false);
        }
        if(feeTagLabel != null)
        {
            feeTagLabel.gameObject.SetActive(false);
        }
        if(blackCloseBtn != null)
        {
            blackCloseBtn.gameObject.SetActive(false);
        }
    }

    private void OnBlackApkPayBtnClick()
    {
        timePoitPay = Time.realtimeSinceStartup;
        IsBegainDownCount = false;
        Time.timeScale = 0;
        BillManager.Instance.SetBillingCancel(OnPayCancelCallback);
        BillManager.Instance.BillingWithIndex("010", OnPaySuccessCallback, OnPayFailCallback);
    }

    void OnPaySuccessCallback()
    {
        timeStop += Time.realtimeSinceStartup - timePoitPay;
        BoxInfoManager.Instance.AddBoxById(303003, 3);
        LoginManager.Instance.OnUpdateUserInfo(UserInfoType.diamond, 48 - GameGlobal.reviveDiamond);
        PopupText._instance.InstanceText("成功购买礼包");
        OnContinue();
    }

    void OnPayFailCallback()
    {
        timeStop += Time.realtimeSinceStartup - timePoitPay;
        IsBegainDownCount = true;
        Time.timeScale = 1;
        PopupText._instance.InstanceText("购买失败");
    }

    void OnPayCancelCallback()
    {
        timeStop += Time.realtimeSinceStartup - timePoitPay;
        IsBegainDownCount = true;
        Time.timeScale = 1;
    }
}
