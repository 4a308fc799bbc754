/*
 * Displays one level reward of activity 1003 and grants it on click. UpgradeInfoItemInit splits
 * the comma entry, fills the labels and sprite, and compares CharUpdateManager's top level with
 * the level in field 8 to choose a locked, claimed or claimable state. It keeps the entry string
 * so the click handler can read the entry id, item id and count. A click grants the item, records
 * the entry id and shows the claimed view.
 */
using UnityEngine;

public class UpgradeInfoItem : MonoBehaviour {

    private UISprite itemBg;//等级奖励item背景
    private UILabel upgradePos;
    private UILabel upgradeDes;
    private UILabel upgradeLevel;
    private UISprite upgradeIcon;
    private UILabel upgradeCount;
    private GameObject upgradeBtn;
    private GameObject maskSprite;
    private GameObject upgradeOk;

    private string myItemInfo;

    private void Awake()
    {
        itemBg = transform.Find("ItemBg").GetComponent<UISprite>();
        upgradePos = transform.Find("UpgradePos").GetComponent<UILabel>();
        upgradeDes = transform.Find("UpgradeDes").GetComponent<UILabel>();
        upgradeLevel = transform.Find("UpgradeLevel").GetComponent<UILabel>();
        upgradeIcon = transform.Find("UpgradeIcon").GetComponent<UISprite>();
        upgradeCount = transform.Find("UpgradeCount").GetComponent<UILabel>();

        upgradeBtn = transform.Find("UpgradeBtn").gameObject;
        maskSprite = transform.Find("UpgradeBtn/MaskSprite").gameObject;
        upgradeOk = transform.Find("UpgradeOk").gameObject;

        EventDelegate myBurstClick = new EventDelegate(this, "OnReceiveUpgradeBtnClick");

        upgradeBtn.GetComponent<UIButton>().onClick.Add(myBurstClick);

    }








    public void UpgradeInfoItemInit(string _item, bool isReceive)
    {

        myItemInfo = _item;

        int topLevel = CharUpdateManager.Instance.GetTopLevel();

        string[] itemArray = _item.Split(',');

        upgradePos.text = itemArray[0] + ".";
        upgradeDes.text = itemArray[6];
        // Field 8 is shown raw here, with no 万 shortening of large values.
        upgradeLevel.text = topLevel + "/" + itemArray[8];
        upgradeIcon.spriteName = itemArray[2];
        upgradeCount.text = itemArray[3];


        int itemLevel = int.Parse(itemArray[8]);
        // The level check comes first, so an entry above the current top level stays locked even
        // if it is marked claimed. For example, top level 12 against a field 8 value of 15 shows
        // "12/15" with a disabled, masked button.
        if (topLevel < itemLevel)
        {
            upgradeBtn.SetActive(true);
            upgradeOk.SetActive(false);
            upgradeBtn.GetComponent<UIButton>().isEnabled = false;
            maskSprite.SetActive(true);
            itemBg.spriteName = "yuanjiao1";
        }
        else if (isReceive)
        {
            upgradeBtn.SetActive(false);
            upgradeOk.SetActive(true);
            itemBg.spriteName = "diban_2";
        }
        else
        {
            upgradeBtn.SetActive(true);
            upgradeOk.SetActive(false);
            upgradeBtn.GetComponent<UIButton>().isEnabled = true;
            maskSprite.SetActive(false);
            itemBg.spriteName = "diban_2";
        }
    }


    private void OnReceiveUpgradeBtnClick()
    {

        string[] itemArray = myItemInfo.Split(',');
        int _id = int.Parse(itemArray[0]);
        int _itemId = int.Parse(itemArray[1]);
        string _name = itemArray[2];
        int _count = int.Parse(itemArray[3]);
        
        InventoryTransfer.Instance.AddIdWithCount(_itemId, _count, false);
        InventoryTransfer.Instance.Execute(false);
        // Field 0 is recorded, and ActivityShowUpgrade compares the recorded values with 1-based
        // list positions.
        ActivityInfoManager.Instance.UpdateActiveUser(1003, System.DateTime.Now, _id.ToString(), null);
        // Analytics are sent only when the sprite name in field 2 is "zuanshi".
        if (_name == "zuanshi")
            Engin_TalkingDataGA.Instance.OnGetInventedBi(_count, GetInventedBi_Type.ActivityGet);

        upgradeBtn.SetActive(false);
        upgradeOk.SetActive(true);
        itemBg.spriteName = "diban_2";

    }
}
