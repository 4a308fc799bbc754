/*
 * Runs the right-hand panel of the sign-in screen: the sign-in, draw and buy-a-draw buttons, plus
 * the streak display. Remaining draws (signCount) are saved under the PlayerPrefs key "sign" and
 * purchases (buySign) under "isBuy". Start sets the button states from PlayerManager.isSign.
 * Signing in calls SignInManager, and on success sets draws from the streak length. A draw
 * decrements signCount, spins SignRewardLeft and locks its button until InfoItem.RewardItem calls
 * SteRewardRightEnable. Buying goes through BuyGoodsPopup and adds one draw.
 */
using UnityEngine;
using System;

public class SignRewardRight : MonoBehaviour {
	private UIButton signRightBtn;
    private GameObject maskSign;
    private UIButton rewardRightBtn;
    private GameObject maskRewar;
    private UIButton buyRightBtn;
    private GameObject maskBuy;
    private UILabel rewardNumLabel;
    private UILabel dayLabel;
    private UILabel chouJiangNum;
	//true,可以点击，false,不可点击
	[HideInInspector]
	public bool isClick = true;
	private float timer = 3.5f;
    private int signCount;
    private int buySign;

    private SignRewardLeft srLeft;

    void Awake()
	{
		signRightBtn = transform.Find("SignRightBtn").GetComponent<UIButton>();
		maskSign = transform.Find("SignRightBtn/MaskSprite").gameObject;
		rewardRightBtn = transform.Find("RewardRightBtn").GetComponent<UIButton>();
		 maskRewar = transform.Find("RewardRightBtn/MaskSprite").gameObject;

        buyRightBtn = transform.Find("BuyRightBtn").GetComponent<UIButton>();
        maskBuy = transform.Find("BuyRightBtn/MaskSprite").gameObject;

        rewardNumLabel = transform.Find("RewardRightBtn/RewardNumLabel").GetComponent<UILabel>();
        dayLabel = transform.Find("DayNum").GetComponent<UILabel>();
        chouJiangNum = transform.Find("ChouJiangNum").GetComponent<UILabel>();

        // This expects a sibling named SignRewardLeft under the same parent.
        srLeft = transform.parent.FindChild("SignRewardLeft").GetComponent<SignRewardLeft>();

        EventDelegate ed = new EventDelegate(this, "OnSignRightBtnClick");
		signRightBtn.onClick.Add(ed);
		
		ed = new EventDelegate(this, "OnRewardRightBtnClick");
		rewardRightBtn.onClick.Add(ed);

        ed = new EventDelegate(this, "OnBuyRightBtnClick");
        buyRightBtn.onClick.Add(ed);

    }

	void Start()
	{
		//启动游戏时判断是否为已点击签到,是的就开启抽奖按钮 否的关闭抽奖按钮
		SignAndReward();

        DayShow();
    }

	private void SignAndReward()
	{
        if (PlayerManager.isSign)
        {
            // When already signed in, saved draws and purchases are restored.
            signCount = PlayerPrefs.GetInt("sign");
            rewardNumLabel.text = signCount.ToString();
            buySign = PlayerPrefs.GetInt("isBuy");

            buyRightBtn.isEnabled = true;
            maskBuy.SetActive(false);

            signRightBtn.isEnabled = false;
            maskSign.SetActive(true);

            rewardRightBtn.isEnabled = true;
            maskRewar.SetActive(false);
        }
        else
        {
            signRightBtn.isEnabled = true;
            maskSign.SetActive(false);

            rewardRightBtn.isEnabled = false;
            maskRewar.SetActive(true);

            buyRightBtn.isEnabled = false;
            maskBuy.SetActive(true);

            // When not signed in, both counters are reset in memory and in PlayerPrefs.
            signCount = 0;
            PlayerPrefs.SetInt("sign", 0);
            PlayerPrefs.SetInt("isBuy", 0);
        }

        
    }

    /// <summary>
    /// 签到
    /// </summary>
    private void OnSignRightBtnClick()
	{
		//锁定签到按钮
		signRightBtn.isEnabled = false;
		maskSign.SetActive(true);
		
		
		//开启抽奖按钮
		rewardRightBtn.isEnabled = true;
		maskRewar.SetActive(false);

        // The mask stays up until the callback hides it, which happens whether or not sign-in
        // succeeded.
        LoginManager.Instance.ShowMask(true);

		SignInManager.Instance.SignIn(DateTime.Now, OnSignRightBtnClickCallBack);

        //签到成功后会开启购买次数的按钮
        buyRightBtn.isEnabled = true;
        maskBuy.SetActive(false);
    }

	private void OnSignRightBtnClickCallBack (bool flag, SignInInfo info)
	{
		if (flag)
		{
			PlayerManager.isSign = true;

            // SignDayShow replaces signCount with the streak-based value, so earlier unused or
            // bought draws are overwritten.
            SignDayShow();
        }

        LoginManager.Instance.HideMask();
    }
	
	/// <summary>
	/// 回调，当某个cell的数据更改后 调用此方法重置抽奖次数按钮状态 使次数按钮可以被点击
	/// </summary>
	public void SteRewardRightEnable()
	{
		
		//开启抽奖按钮
		rewardRightBtn.isEnabled = true;
		maskRewar.SetActive(false);

        isClick = true;
	}

	private void OnRewardRightBtnClick()
	{
        // With no draws left, a message is shown and no spin starts.
        if (signCount < 1)
        {
            PopupText._instance.InstanceText("次数不足请购买");
            return;
        }
        else
        {
            signCount--;
            PlayerPrefs.SetInt("sign", signCount);
            rewardNumLabel.text = signCount.ToString();
        }
        // The decremented count is saved before the spin starts.
        srLeft.RotationReward();

		isClick = false;
		rewardRightBtn.isEnabled = false;
		maskRewar.SetActive(true);
    }

    private void OnBuyRightBtnClick()
    {
        buySign = PlayerPrefs.GetInt("isBuy");
        //购买次数物品消耗的钻石值   第1,2,3次需要钻石为30
        // 以后再购买需要=(已购买的次数-1)*30 
        int buyNum = 30;
        // For example, buySign 0, 1 or 2 costs 30, 3 costs 60 and 4 costs 90.
        if (buySign < 3)
        {
            buyNum = 30;
        }
        else
        {
            buyNum = 30 * (buySign - 1);
        }

        // The static delegate is replaced on each click, so only the latest handler receives the
        // purchase result.
        BuyGoodsPopup.OnBuyrewardNumOkDelegate = new BuyGoodsPopup.BuyrewardNumOk(BuyrewardNumOk);
        BuyGoodsPopup.Instance.BuyGoodsInit("gmaicishu", UserInfoType.reward, buyNum, "zuanshi", "1次", false);
    }

    public void BuyrewardNumOk(bool isOk)
    {
        if (isOk)
        {
            signCount += 1;
            buySign += 1;
            PlayerPrefs.SetInt("sign", signCount);
            PlayerPrefs.SetInt("isBuy", buySign);
            rewardNumLabel.text = signCount.ToString();
            PopupText._instance.InstanceText("购买成功+1");

            // While a spin is running, the draw button stays locked until the reward is granted.
            if (isClick)
            {
                SteRewardRightEnable();
            }
        }
    }

    /// <summary>
    /// 连续签到的天数
    /// 最后一次签到不是今天或昨天 返回0
    /// </summary>
    private int SignDays()
    {

        if (SignInManager.Instance.signInInfo == null) return 0;

        //第一次签到的时间
        DateTime start = SignInManager.Instance.signInInfo.signFirstTime;
        DateTime startTime = TimeUtil.GetTimeTest(start);

        //最后一次的时间
        DateTime end = SignInManager.Instance.signInInfo.signLastTime;
        DateTime endTime = TimeUtil.GetTimeTest(end);

        DateTime dt0 = LoginManager.Instance.currentServerTime;
        DateTime dt1 = TimeUtil.GetTimeTest(dt0);

        DateTime times = dt0.AddDays(-1);
        DateTime timesDay = TimeUtil.GetTimeTest(times);

        // The streak counts only if the normalised last sign-in equals the normalised server time
        // or server time minus one day; otherwise 0.
        if (endTime == dt1 || endTime == timesDay) //连续签到
        {
            //第一次签到与最后一次签到的差值(天)   后面还需要加1 
            TimeSpan ts = startTime.Subtract(endTime).Duration();

            Debug.Log("签到时间计算出连续签到的天数>>>>>>>>>>>>>>连续签到的天数ts.Days：" + ts.Days);
            if (startTime == endTime)
            {
                return 1;
            }
            else
            {
                return ts.Days + 1;
            }

        }
        else
        {
            return 0;
        }

    }
    
    private void DayShow()
    {
        int d = SignDays();

        // Streak length maps to draws: 0 → 0, 1–2 → 1, 3–4 → 2, and 5 or more → 3. DayShow only
        // displays this; SignDayShow also sets signCount.
        switch (d)
        {
            case 0:
                dayLabel.text = d+"  天";
                chouJiangNum.text = "0";
                break;
            case 1:
            case 2:
                dayLabel.text = d + "  天";
                chouJiangNum.text = "1";
                break;
            case 3:
            case 4:
                dayLabel.text = d + "  天";
                chouJiangNum.text = "2";
                break;
            case 5:
            default:
                dayLabel.text = "5  天以上";
                chouJiangNum.text = "3";
                break;
        }
    }

    private void SignDayShow()
    {
        int d = SignDays();
        switch (d)
        {
            case 0:
                signCount = 0;
                dayLabel.text = d + "  天";
                chouJiangNum.text = "0";
                break;
            case 1:
            case 2:
                signCount = 1;
                dayLabel.text = d + "  天";
                chouJiangNum.text = "1";
                break;
            case 3:
            case 4:
                signCount = 2;
                dayLabel.text = d + "  天";
                chouJiangNum.text = "2";
                break;
            case 5:
            default:
                signCount = 3;
                dayLabel.text = "5  天以上";
                chouJiangNum.text = "3";
                break;
        }

        // The streak-based draw count is saved so SignAndReward restores it on the next start.
        PlayerPrefs.SetInt("sign", signCount);
        rewardNumLabel.text = signCount.ToString();
    }

}
