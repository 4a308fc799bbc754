/*
 * Shows a slot's lock state, the player's own pass/occupy status and the current occupant's
 * portrait and equipment icon. ItemInit reads the shared dictionaries in FightSongManager,
 * CharUpdateManager and InventoryManager.
 */
using UnityEngine;

public class UserSeizeInfoBg : MonoBehaviour
{
    private GameObject showObject;
    private UISprite userIcon;//对应英雄icon
    private UISprite equipIcon;//对应宠物icon
    private GameObject stateIcon;
    private GameObject stateSpr;
    private GameObject stateLab;
    private UILabel itemNum;
    private GameObject lockSmall;
    private GameObject lockBig;

    /// <summary>
    /// ItemInit overwrites these on each call.
    /// </summary>
    private FightSongUserInfo fsUserInfo = new FightSongUserInfo();
    private FightSongInfo fsInfo = new FightSongInfo();
    private FightSongItemPopup fsItemPopup = new FightSongItemPopup();

	void Awake ()
	{
	    showObject = transform.Find("ShowObject").gameObject;
	    userIcon = transform.Find("ShowObject/UserInco").GetComponent<UISprite>();
	    equipIcon = transform.Find("ShowObject/EquipIcon").GetComponent<UISprite>();
	    stateIcon = transform.Find("ShowObject/StateIcon").gameObject;
	    stateSpr = transform.Find("ShowObject/StateIcon/Sprite").gameObject;
	    stateLab = transform.Find("ShowObject/StateIcon/Label").gameObject;
	    itemNum = transform.Find("ShowObject/ItemNumBg/ItemNum").GetComponent<UILabel>();
        lockSmall = transform.Find("ShowObject/UnLockSmall").gameObject;
        lockBig = transform.Find("UnLockBig").gameObject; 
	}

    public void ItemInit(int _id)
    {
        itemNum.text = _id.ToString();
        // TryGetValue sets the out value to null when the id is absent, so a missing record reads
        // as "not unlocked" or "not occupied".
        FightSongManager.Instance.FightSongUserDict.TryGetValue(_id, out fsUserInfo);
        FightSongManager.Instance.FightSongDict.TryGetValue(_id, out fsInfo);
        if (fsUserInfo != null)
        {
            lockSmall.SetActive(false);
            if (fsUserInfo.isPass)
            {
                lockBig.SetActive(false);
            }
            else
            {
                lockBig.SetActive(true);
            }
            // A label marks a slot the player holds, and a sprite marks one taken from them. Any
            // other combination hides the state icon.
            if (fsUserInfo.isOccupy && !fsUserInfo.isRobbed)
            {
                stateIcon.SetActive(true);
                stateSpr.SetActive(false);
                stateLab.SetActive(true);
                Debug.Log(".....................占领........................占领................................" + _id);
            }else if (!fsUserInfo.isOccupy && fsUserInfo.isRobbed)
            {
                stateIcon.SetActive(true);
                stateSpr.SetActive(true);
                stateLab.SetActive(false);
                Debug.Log(".....................被抢占.......................被抢占................................" + _id);
            }
            else
            {
                stateIcon.SetActive(false);
            }
        }
        else
        {
            stateIcon.SetActive(false);
            lockSmall.SetActive(false);
            lockBig.SetActive(true);
            Debug.Log(".....................没有解锁.......................没有解锁................................" + _id);
        }
        // Occupant details are shown only when some player occupies the slot.
        if (fsInfo == null)
        {
            Debug.Log(".....................当前的斗歌坑没有被玩家占领id:" + _id);
            showObject.SetActive(false);
            return;
        }
        else
        {
            Debug.Log(".....................当前的斗歌坑被玩家占领id:" + _id);
            showObject.SetActive(true);
            int roleId = fsInfo.roleId;
            Debug.Log("......................................................" + roleId);
            PlayerUpdateInfo playerUpdateinfo = null;
            // An unknown role id falls back to a default portrait sprite.
            CharUpdateManager.Instance.RoleInfos.TryGetValue(roleId, out playerUpdateinfo);
            if (playerUpdateinfo != null)
            {
                Debug.Log("......................................................玩家角色Icon：" + playerUpdateinfo.FullPortrait);
                userIcon.spriteName = playerUpdateinfo.FullPortrait;
            }
            else
            {
                userIcon.spriteName = "AllIcon_bodi";
                Debug.LogError("没有拿到对应角色信息！！！！");
            }
            
            int equipId = fsInfo.equipId;
            InventoryItem equipInfo = null;
            // An unknown equip id clears the icon sprite.
            InventoryManager.InventoryItems.TryGetValue(equipId, out equipInfo);
            if (equipInfo != null)
            {
                equipIcon.spriteName = equipInfo.IconImg;
            }
            else
            {
                equipIcon.spriteName = string.Empty;
                Debug.Log("没有拿到对应宠物信息！！！！");
            }

        }
    }
}
