/*
 * Represents one cell of the sign-in reward wheel, tied to a Mark_Base config id and a level saved
 * in PlayerPrefs. InitItem reads the description, icon and InitialValue from config, then stores
 * the level under "ID"+id and the amount to grant under "ItemId"+id. The amount is InitialValue ×
 * 2^(level−1). RewardItem grants the stored amount according to the config Type, raises the level,
 * recomputes the amount and tells SignRewardRight to re-enable the draw button.
 */
using UnityEngine;

public class InfoItem : MonoBehaviour {
	//标签 奖励文字
	private UILabel label;
	private UILabel itemLabel;
	private UISprite itemSprite;

	private int itemId; //物品ID  唯一
	private int itemLevel; //物品等级
	private SignRewardRight signRewardRight;	

	void Awake()
	{
		//获取标签 物品信息
		label = transform.Find("Label").GetComponent<UILabel>();
		itemLabel = transform.Find("ItemLabel").GetComponent<UILabel>();
		itemSprite = transform.Find("ItemSprite").GetComponent<UISprite>();
		// This is a global lookup by object name, so an object named SignRewardRight must exist in
		// the scene when Awake runs.
		signRewardRight = GameObject.Find("SignRewardRight").GetComponent<SignRewardRight>();
	}
	
	/// <summary>
	/// 初始化每个物品
	/// </summary>
	public void InitItem (int _id)
	{

		itemId = _id;

		//根据ConfigPool里的ID去Mark_Base表里获取相应的描述  其余同理
		label.text = ConfigPool.Instance.GetConfigValue("Mark_Base", itemId.ToString(), "Description").ToString();
		itemSprite.spriteName = ConfigPool.Instance.GetConfigValue("Mark_Base", itemId.ToString(), "IconImg").ToString();

        int initValue = (int)ConfigPool.Instance.GetConfigValue("Mark_Base", itemId.ToString(), "InitialValue");
        string itemLevelStr = "ID" + itemId;
        string itemIdValue = "ItemId" + itemId;
        // Before sign-in, the level is reset to 1 and the amount to InitialValue, discarding any
        // earlier level.
        if (!PlayerManager.isSign)
        {
            itemLevel = 1;
            PlayerPrefs.SetInt(itemLevelStr, itemLevel);//存取物品的等级
            PlayerPrefs.SetInt(itemIdValue, initValue);//存取物品应该给的数
            itemLabel.text = initValue.ToString();
        }
        else
        {
            itemLevel = PlayerPrefs.GetInt(itemLevelStr);

            // An unset level key reads as 0 and is treated as level 1.
            if (itemLevel == 0)
            {
                itemLevel = 1;
            }

            // For example, with InitialValue 5 at level 3, the amount is 2^2 × 5 = 20.
            int nowCount = (int)Mathf.Pow(2, itemLevel - 1) * initValue;

            PlayerPrefs.SetInt(itemLevelStr, itemLevel);//存取物品的等级
            PlayerPrefs.SetInt(itemIdValue, nowCount);//存取物品应该给的数
            itemLabel.text = nowCount.ToString();
            Debug.Log("如果签到过，抽奖等级和次数都会使用本地存储值>>>>>>>>>>>>>>>id+nowCount:" + itemId + "------" + nowCount);
        }
    }
	
	/// <summary>
	/// 奖励对应物品
	/// num = 1
	/// </summary>
	public void RewardItem(int num)
	{
        string itemIdValue = "ItemId" + itemId;
        // The amount granted is the one stored before this draw. With InitialValue 5 at level 1,
        // the draw gives 5 and raises the level to 2, so the next draw gives 10.
        int getValue = PlayerPrefs.GetInt(itemIdValue);

        int type = (int)ConfigPool.Instance.GetConfigValue("Mark_Base", itemId.ToString(), "Type");
        Debug.Log("RewardItem>>>获得奖励:" + type);
        string giveScoreValue = string.Empty;
        // Config types 1–8 each grant one kind of resource. Any other type grants nothing, but the
        // level still rises below.
        switch (type)
        {
            case 1:
                BackpackInfoMangager.Instance.UpdateBackpack(201001, getValue);
                giveScoreValue = "抽奖获得" + getValue + "波弟碎片";
                Debug.Log("恭喜你抽奖获得>波弟碎片>：" + getValue);
                break;
            case 2:
                LoginManager.Instance.OnUpdateUserInfo(UserInfoType.diamond, getValue);
                giveScoreValue = "抽奖获得" + getValue + "钻石";
                Debug.Log("恭喜你抽奖获得>钻石>：" + getValue);
                break;
            case 3:
                LoginManager.Instance.OnUpdateUserInfo(UserInfoType.coin, getValue);
                giveScoreValue = "抽奖获得" + getValue + "金币";
                Debug.Log("恭喜你抽奖获得>金币>：" + getValue);
                break;
            case 4:
                LoginManager.Instance.OnUpdateUserInfo(UserInfoType.physical, getValue);
                giveScoreValue = "抽奖获得" + getValue + "体力";
                Debug.Log("恭喜你抽奖获得>体力>：" + getValue);
                break;
            case 5:
                BackpackInfoMangager.Instance.UpdateBackpack(201004, getValue);
                giveScoreValue = "抽奖获得" + getValue + "安格士碎片";
                Debug.Log("恭喜你抽奖获得>安格士碎片>：" + getValue);
                break;
            case 6:
                BackpackInfoMangager.Instance.UpdateBackpack(101001, getValue);
                giveScoreValue = "抽奖获得" + getValue + "得分道具";
                Debug.Log("恭喜你抽奖获得>得分道具>：" + getValue);
                break;
            case 7:
                BackpackInfoMangager.Instance.UpdateBackpack(301003, getValue);
                giveScoreValue = "抽奖获得" + getValue + "金钥匙";
                Debug.Log("恭喜你抽奖获得>金钥匙>：" + getValue);
                break;
            case 8:
                BackpackInfoMangager.Instance.UpdateBackpack(301002, getValue);
                giveScoreValue = "抽奖获得" + getValue + "银钥匙";
                Debug.Log("恭喜你抽奖获得>银钥匙>：" + getValue);
                break;
            default:
                break;
        }
		//每一格的奖励ID 先取 若之后再次抽到一样的奖励的格子时 物品等级i++
		string itemId2 = "ID" + itemId;

		// The level is reread from PlayerPrefs rather than taken from the field, so the stored
		// value is what increases.
		itemLevel = PlayerPrefs.GetInt (itemId2);

        itemLevel += num;
        //存储当前物品的等级 若重复抽中此物品 则等级t++

        PlayerPrefs.SetInt(itemId2, itemLevel);

        int initValue = (int)ConfigPool.Instance.GetConfigValue("Mark_Base", itemId.ToString(), "InitialValue");

        // The new amount is saved under "ItemId"+id and becomes what the next draw of this cell
        // grants.
        int nowCount = (int)Mathf.Pow(2, itemLevel - 1) * initValue;

        itemLabel.text = nowCount.ToString();

        PlayerPrefs.SetInt(itemIdValue, nowCount);//存取物品应该给的数

        //在签到页的右侧 会有抽奖次数 需更新抽奖次数
        signRewardRight.SteRewardRightEnable();
	}
}
