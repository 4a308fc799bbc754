/*
 * Serves as the popup shell for the sign-in reward screen: its close button asks UIManagers to
 * close the SignRewardPopup type that GetUIType reports.
 */
using UnityEngine;

public class SignRewardPopup : UIBaseMono {
	
	private UIButton signRewardCloseBtn;


	
	protected override UIType GetUIType()
	{
		return UIType.SignRewardPopup;
	}

	void Awake()
	{
		signRewardCloseBtn = transform.Find ("SignReward/SignRewardCloseBtn").GetComponent<UIButton>();
		
		EventDelegate ed = new EventDelegate(this, "OnSignRewardCloseBtnClick");
		signRewardCloseBtn.onClick.Add(ed);
	}
	
	private void OnSignRewardCloseBtnClick ()
	{
		UIManagers.Instance.CloseUI (UIType.SignRewardPopup);
	}
}
