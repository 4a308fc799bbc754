/*
 * Displays one reward entry of activity 1004 and grants it on click. RegalInfoItemInit splits the
 * comma entry, reads the player's running total chosen by field 7 and compares it with the
 * threshold in field 8 to show a locked, claimed or claimable state. It also keeps the entry so
 * the click handler can read the item id, count and entry id. A click grants the item, records the
 * entry id as claimed and switches to the claimed view.
 */
using UnityEngine;

public class RegalInfoItem : MonoBehaviour {

    private UISprite itemBg;//等级奖励item背景
    private UILabel regalPos;
    private UILabel regalDes;
    private UILabel regalLevel;
    private UISprite regalIcon;
    private UILabel regalCount;

    private GameObject regalBtn;
    private GameObject maskSprite;
    private GameObject regalOk;

    private string myItemInfo;
    private int allCount;

    private string strCount;

    private void Awake()
    {
        itemBg = transform.Find("ItemBg").GetComponent<UISprite>();
        regalPos = transform.Find("RegalPos").GetComponent<UILabel>();
        regalDes = transform.Find("RegalDes").GetComponent<UILabel>();
        regalLevel = transform.Find("RegalLevel").GetComponent<UILabel>();
        regalIcon = transform.Find("RegalIcon").GetComponent<UISprite>();
        regalCount = transform.Find("RegalCount").GetComponent<UILabel>();

        regalBtn = transform.Find("RegalBtn").gameObject;
        maskSprite = transform.Find("RegalBtn/MaskSprite").gameObject;
        regalOk = transform.Find("RegalOk").gameObject;

        EventDelegate myBurstClick = new EventDelegate(this, "OnReceiveRegalBtnClick");

        regalBtn.GetComponent<UIButton>().onClick.Add(myBurstClick);

    }



    /// <summary>
    /// Field 7 picks the total: 1 uses GetCoinGet and 2 uses GetDiamondGet. Any other value logs an
    /// error and keeps the previous allCount, which is 0 on first use.
    /// </summary>
    public void RegalInfoItemInit(string _item, bool isReceive)
    {

        myItemInfo = _item;

        string[] itemArray = _item.Split(',');


        switch (int.Parse(itemArray[7]))
        {
            case 1:
                allCount = ActivityInfoManager.Instance.GetCoinGet();
                break;
            case 2:
                allCount = ActivityInfoManager.Instance.GetDiamondGet();
                break;
            default :
                Debug.LogError("!!!!!!!!!!!!!!!!!!!!输入的类型不对！");
                break;
        }

        // Totals of 10000 or more are shown in units of 万 using integer division, so 25000 shows
        // as "2万". The threshold below follows the same rule.
        if (allCount >= 10000)
        {
            int data = allCount / 10000;
            strCount = data + "万";
        }
        else
        {
            strCount = allCount.ToString();
        }

        regalPos.text = itemArray[0] + ".";
        regalDes.text = itemArray[6];
        int itemLevel = int.Parse(itemArray[8]);
        string st = itemLevel.ToString();
        if(itemLevel>=10000)
           st = (itemLevel/10000)+"万";
        regalLevel.text = strCount + "/" + st;
        regalIcon.spriteName = itemArray[2];
        regalCount.text = itemArray[3];

        // The threshold check comes before the claimed flag, so an entry below its threshold shows
        // as locked even if it is recorded as claimed.
        if (allCount < itemLevel)
        {
            regalBtn.SetActive(true);
            regalOk.SetActive(false);
            regalBtn.GetComponent<UIButton>().isEnabled = false;
            maskSprite.SetActive(true);
            itemBg.spriteName = "yuanjiao1";
        }
        else if (isReceive)
        {
            regalBtn.SetActive(false);
            regalOk.SetActive(true);
            itemBg.spriteName = "diban_2";
            Debug.LogError("已领取！");
        }
        else
        {
            regalBtn.SetActive(true);
            regalOk.SetActive(false);
            itemBg.spriteName = "diban_2";
            regalBtn.GetComponent<UIButton>().isEnabled = true;
            maskSprite.SetActive(false);
             Debug.LogError("领取！");
        }


    }
    private void OnReceiveRegalBtnClick()
    {

        string[] itemArray = myItemInfo.Split(',');
        int _id = int.Parse(itemArray[0]);
        int _itemId = int.Parse(itemArray[1]);
        string _name = itemArray[2];
        int _count = int.Parse(itemArray[3]);
        string _des = "领取活动奖励：" + itemArray[2];
        InventoryTransfer.Instance.AddIdWithCount(_itemId, _count, false);
        InventoryTransfer.Instance.Execute(false);
        // Field 0 is recorded, and ActivityShowRegal compares the recorded values with 1-based
        // list positions.
        ActivityInfoManager.Instance.UpdateActiveUser(1004, System.DateTime.Now, _id.ToString(), null);
        // Analytics are reported only when the sprite name in field 2 is "zuanshi".
        if (_name == "zuanshi")
            Engin_TalkingDataGA.Instance.OnGetInventedBi(_count,GetInventedBi_Type.ActivityGet);
        regalBtn.SetActive(false);
        regalOk.SetActive(true);
        itemBg.spriteName = "diban_2";
    }
}
