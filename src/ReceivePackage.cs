/*
 * Shows a reward popup that SetPopupInfo fills with a title, description, reward type and count.
 * Clicking receive acts only for diamond rewards: it closes the popup, adds the count to the
 * user's diamonds and records the gain. For a positive count it also shows floating text from
 * LanguageConfig row 4, with $1 replaced by the count, so a count of 20 puts 20 in the text.
 */
using UnityEngine;

public class ReceivePackage : UIBaseMono {

	public static ReceivePackage Instance {
        get;
        private set;
    }

	#region Variables

	private UILabel popupName;
    private UILabel popupDes;
    private UIButton receivePopupBtn;

    private UserInfoType infoType;
    private int count;

	#endregion

	#region Interface

    protected override UIType GetUIType() {
        return UIType.ReceivePackage;
    }

	#endregion

	#region Unity Funtion

	private void Awake(){
		Instance=this;

		popupName = this.transform.Find("Popup/PopupName").GetComponent<UILabel> ();
        popupDes = this.transform.Find("Popup/PopupDes").GetComponent<UILabel> ();
        receivePopupBtn = this.transform.Find("Popup/ReceivePopupBtn").GetComponent<UIButton> ();

        // Wired by method name, so the handler must keep the name OnReceivePopupBtnClick.
        EventDelegate ed = new EventDelegate (this, "OnReceivePopupBtnClick");
        receivePopupBtn.onClick.Add (ed);

	}

    #endregion

    #region API

    public void SetPopupInfo(string _name,string _des,UserInfoType _infoType,int _count){
        popupName.text = _name;
        popupDes.text = _des;
        infoType = _infoType;
        Debug.Log("........................................."+_infoType+","+infoType);
        count = _count;
    }

    

    #endregion

    #region  EventFunction

    /// <summary>
    /// 点击获得物品
    /// </summary>
    private void OnReceivePopupBtnClick(){
        if(infoType == UserInfoType.diamond){
            UIManagers.Instance.CloseUI(UIType.ReceivePackage);
            LoginManager.Instance.OnUpdateUserInfo(UserInfoType.diamond, count);
            Engin_TalkingDataGA.Instance.OnGetInventedBi(count, GetInventedBi_Type.CardGet);
            if (count > 0)//猜中一张后飘字得钻石
            {
                string str = ConfigPool.Instance.GetConfigValue("LanguageConfig", 4.ToString(), "value").ToString();
                str = str.Replace("$1", count.ToString());
                PopupText._instance.InstanceText(str);
            }
        }else{
            // For any other type, the popup stays open and nothing is granted.
            Debug.Log(".....................................this.infoType..:"+infoType);
        }
    }

    #endregion
}
