using UnityEngine;

public class payPanel : UIBaseMono
{
    public GameObject ReadyBtn;
    public UIButton closeBtn;
    public UITable mToolsTabel;//道具说明
    public GameObject mSelectIcon;
    public UILabel playerMoneyLabel;
    public UILabel playerDiamondLabel;
    public UILabel mToolDesLabel;
    public UILabel mTotalPayLabel;

    public GameObject ScoreAdditionSpriteObj;
    public GameObject LiftAdditionSpriteObj;
    public GameObject GoldAdditionSpriteObj;

    public UILabel ScoreAdditionNumberLabel;
    public UILabel LiftAdditionNumberLabel;
    public UILabel GoldAdditionNumberLabel;

    public UILabel ScoreAdditionPriceLabel;
    public UILabel LiftAdditionPriceLabel;
    public UILabel GoldAdditionPriceLabel;

    public GameObject mBuyConfirmPanel;
    public UILabel mPayNumber;
    public GameObject mBuyConfirmBtn;
    public GameObject mBuyCloseBtn;

    public GameObject mPayConfirmPanel;
    public GameObject mPayConfirmBtn;
    public GameObject mPayCloseBtn;

    public int mToolsSelectIndex = 0;
    public int mTotalPay = 0;

    public int ScoreAdditionBuffNumber = 0;
    public int LiftAdditionBuffNumber = 0;
    public int GoldAdditionBuffNumber = 0;

    public int ScoreAdditionBuffPrice;
    public int LiftAdditionBuffPrice;
    public int GoldAdditionBuffPrice;

    public GameObject LoadingPanel;

    static payPanel instance;
    int curBuyBuffID = 0;

    private int curSelectBuffType = (int)PayType.score;
    private int curSelectBuffPrice;

    public static payPanel Instance
    {
        get
        {
            return instance;
        }

        set
        {
            instance = value;
        }
    }

    // Use this for initialization
    void OnEnable()
    {
        //暂停游戏
        Time.timeScale = 0;
        mToolsSelectIndex = 0;
    }

    void Awake()
    {
        instance = this;
        mBuyConfirmPanel.SetActive(false);
        mPayConfirmPanel.SetActive(false);
    }
    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(ReadyBtn).onClick = OnReadyBtn;
        UIEventListener.Get(mBuyConfirmBtn).onClick = OnConfirmPanelBtn;
        UIEventListener.Get(mBuyCloseBtn).onClick = OnConfirmPanelBtn;
        UIEventListener.Get(mPayConfirmBtn).onClick = OnConfirmPanelBtn;
        UIEventListener.Get(mPayCloseBtn).onClick = OnConfirmPanelBtn;
        EventDelegate.Add(closeBtn.onClick, OnCloseBtnClick);

        InitPlayerInfo();
        if (BackpackInfoMangager.Instance != null)
        {
            BackpackInfo info = null;
            info = BackpackInfoMangager.Instance.GetBackpackInfo(101001);
            ScoreAdditionBuffNumber = info == null ? 0 : info.count;
            info = BackpackInfoMangager.Instance.GetBackpackInfo(101002);
            LiftAdditionBuffNumber = info == null ? 0 : info.count;
            info = BackpackInfoMangager.Instance.GetBackpackInfo(101003);
            GoldAdditionBuffNumber = info == null ? 0 : info.count;
        }
        else
        {
            ScoreAdditionBuffNumber = 0;
            LiftAdditionBuffNumber = 0;
            GoldAdditionBuffNumber = 0;
        }
        ScoreAdditionNumberLabel.text = ScoreAdditionBuffNumber.ToString();
        LiftAdditionNumberLabel.text = LiftAdditionBuffNumber.ToString();
        GoldAdditionNumberLabel.text = GoldAdditionBuffNumber.ToString();

        ScoreAdditionBuffPrice = 5;
        LiftAdditionBuffPrice = 5;
        GoldAdditionBuffPrice = 5;
        ScoreAdditionPriceLabel.text = ScoreAdditionBuffPrice.ToString();
        LiftAdditionPriceLabel.text = LiftAdditionBuffPrice.ToString();
        GoldAdditionPriceLabel.text = GoldAdditionBuffPrice.ToString();
    }


    protected override UIType GetUIType()
    {
        return UIType.payPanel;
    }

    void InitPlayerInfo()
    {
        if (LoginManager.Instance != null)
        {
            playerMoneyLabel.text = LoginManager.Instance.userInfo.coin.ToString();
            playerDiamondLabel.text = LoginManager.Instance.userInfo.diamond.ToString();
        }
    }

    void Active()
    {
        gameObject.SetActive(true);
    }

    void OnReadyBtn(GameObject go)
    {
        Time.timeScale = 1;
        gameObject.SetActive(false);
        UIManagers.Instance.CloseUI(UIType.payPanel);
        FightMenuPanel.Instance.ReadyAudioSource.Play();
        if (FightMenuPanel.IsInReadyGoIng)
        {
            FightMenuPanel.Instance.m_ReGoAni.SetActive(true);
        }
        else
        {
            GameObject readyGo = FightMenuPanel.Instance.readyGoAnm;
            readyGo.SetActive(true);
            SpineActionController.Play("comein", readyGo);
        }
        AudioManager.Instance.ResumeBackGroundMusic();
        BattleBuffTabelManager.Instance.AdjustTimingBuffTabelPos(mToolsSelectIndex);
        if (mToolsSelectIndex == 0)
        {
            BattleBuffTabelManager.Instance.UnActiveForeverBuffItem();
            return;
        }

        int index = 0;
        GameObject foreverBuffObj = null;
        UISprite icon = null;

        if (ScoreAdditionSpriteObj.activeSelf)
        {
            foreverBuffObj = FightMenuPanel.Instance.ForeverBuffObjList[index];
            foreverBuffObj.SetActive(true);
            icon = foreverBuffObj.transform.FindChild("Sprite").GetComponent<UISprite>();
            icon.spriteName = "PointRes";
            index++;
            ForeverBuffDelegateManager.Instance.AddScoreAdditionForeverBuffEvent();
            Debug.LogError("添加道具加成,并更新总加成 + 0.1");
            FormulaBase.StageBattleComponent.Instance.propAddition = 0.1f;
            FightMenuPanel.Instance.UpdateAddition();
            UpdateBackpackCloud(101001, -1);
            Engin_TalkingDataGA.Instance.OnUse("得分加成到家", 1);
        }
        if (LiftAdditionSpriteObj.activeSelf)
        {
            ForeverBuffDelegateManager.Instance.AddLiftAdditionForeverBuffEvent();
            ForeverBuffDelegateManager.Instance.LiftAdditionForeverBuffHandle();
            foreverBuffObj = FightMenuPanel.Instance.ForeverBuffObjList[index];
            foreverBuffObj.SetActive(true);
            icon = foreverBuffObj.transform.FindChild("Sprite").GetComponent<UISprite>();
            icon.spriteName = "PowerRes";
            index++;
            UpdateBackpackCloud(101002, -1);
            Engin_TalkingDataGA.Instance.OnUse("生命加成道具", 1);
        }
        if (GoldAdditionSpriteObj.activeSelf)
        {
            ForeverBuffDelegateManager.Instance.AddGoldAdditionForeverBuffEvent();
            foreverBuffObj = FightMenuPanel.Instance.ForeverBuffObjList[index];
            foreverBuffObj.SetActive(true);
            icon = foreverBuffObj.transform.FindChild("Sprite").GetComponent<UISprite>();
            icon.spriteName = "CoinRes";
            index++;
            UpdateBackpackCloud(101003, -1);
            Engin_TalkingDataGA.Instance.OnUse("金币加成道具", 1);
        }
        MissionManager.Instance.MissionCheck("2007", index);//index可能等于0

        BattleBuffTabelManager.Instance.ActiveForeverBuffItem();
        if (index == 3)
        {
            return;
        }

        for (; index < 3; index++)
        {
            foreverBuffObj = FightMenuPanel.Instance.ForeverBuffObjList[index];
            foreverBuffObj.SetActive(false);
        }
    }

    void OnCloseBtnClick()
    {
        Time.timeScale = 1;
        gameObject.SetActive(false);
    }

    void OnConfirmPanelBtn(GameObject go)
    {
        switch (go.name)
        {
            case "BuyConfirmBtn":
                if (LoginManager.Instance.userInfo.diamond >= curSelectBuffPrice)
                {
                    LoginManager.Instance.OnUpdateUserInfo(UserInfoType.diamond, -curSelectBuffPrice, OnUpdateUserInfoComplete);
                }
                else
                {
                    Debug.Log("砖石不足>>" + LoginManager.Instance.userInfo.diamond);
                    PayConfirmPanel.Instance.gameObject.SetActive(true);
                }
                break;
            case "PayConfirmBtn":
                PayConfirmPanel.Instance.gameObject.SetActive(false);
                break;
            case "PayCloseBtn":
                PayConfirmPanel.Instance.gameObject.SetActive(false);
                break;
            case "BuyCloseBtn":
                mBuyConfirmPanel.SetActive(false);
                break;
        }
    }

    void OnUpdateUserInfoComplete()
    {
        Debug.Log("扣除钻石成功>>>curSelectBuffType:" + curSelectBuffType);
        switch (curSelectBuffType)
        {
            case (int)PayType.score:
                UpdateBackpackCloud(101001, 1);
                if (ScoreAdditionSpriteObj)
                {
                    ScoreAdditionSpriteObj.SetActive(true);
                }
                break;
            case (int)PayType.hp:
                UpdateBackpackCloud(101002, 1);
                if (LiftAdditionSpriteObj)
                {
                    LiftAdditionSpriteObj.SetActive(true);
                }
                break;
            case (int)PayType.coin:
                UpdateBackpackCloud(101003, 1);
                if (GoldAdditionSpriteObj != null)
                {
                    GoldAdditionSpriteObj.SetActive(true);
                }
                break;
        }
        Engin_TalkingDataGA.Instance.OnUseInventedBi(UseInventedBi_Type.BuyProp, 1, curSelectBuffPrice);
        mToolDesLabel.text = ToolsItemController.ToolsDesc;
        mBuyConfirmBtn.GetComponent<BoxCollider>().enabled = true;
        mBuyConfirmPanel.SetActive(false);
    }

    void test()
    {
        if (LoginManager.Instance.userInfo.UpdateUserInfo(UserInfoType.diamond, 50))
        {
            PayConfirmPanel.Instance.gameObject.SetActive(false);
            mBuyConfirmPanel.SetActive(true);
            PopupText._instance.InstanceText("充值成功");
        }
    }

    void UpdateBackpackCloud(int id, int count)
    {
        if (count > 0)
        {
            curBuyBuffID = id;
            BackpackInfoMangager.Instance.UpdateBackpack(id, count, RefreshBuffNumber);
        }
        else
        {
            BackpackInfoMangager.Instance.UpdateBackpack(id, count);
        }
    }

    public void ActivePayConfirmPanel(int buffType, int price)
    {
        Debug.LogError("ActivePayConfirmPanel>>> buffType:" + buffType + ", price:" + price);
        mPayNumber.text = price.ToString();
        curSelectBuffType = buffType;
        curSelectBuffPrice = price;
        mBuyConfirmPanel.SetActive(true);
    }

    void RefreshBuffNumber(BackpackInfo info)
    {
        switch (curBuyBuffID)
        {
            case 101001:
                ScoreAdditionBuffNumber = info == null ? 0 : info.count;
                ScoreAdditionNumberLabel.text = ScoreAdditionBuffNumber.ToString();
                mTotalPay += ScoreAdditionBuffPrice;
                break;
            case 101002:
                LiftAdditionBuffNumber = info == null ? 0 : info.count;
                LiftAdditionNumberLabel.text = LiftAdditionBuffNumber.ToString();
                mTotalPay += LiftAdditionBuffPrice;
                break;
            case 101003:

                GoldAdditionBuffNumber = info == null ? 0 : info.count;
                GoldAdditionNumberLabel.text = GoldAdditionBuffNumber.ToString();
                mTotalPay += GoldAdditionBuffPrice;
                break;
        }
        mTotalPayLabel.text = mTotalPay.ToString();
        if (LoginManager.Instance != null)
        {
            playerMoneyLabel.text = LoginManager.Instance.userInfo.coin.ToString();
            playerDiamondLabel.text = LoginManager.Instance.userInfo.diamond.ToString();
        }
        LoginManager.Instance.HideMask();
        mToolsSelectIndex = (mToolsSelectIndex == 3) ? 3 : mToolsSelectIndex + 1;
    }
}
