/*
 * Displays one level-up material slot. On click, it opens the bag in its role level-up mode and
 * marks the character panel as choosing materials. SetAllItem shows an icon when a host is given,
 * otherwise an empty frame.
 */
using UnityEngine;

using FormulaBase;

public class ShowLvUpEquipCell : MonoBehaviour
{

    public GameObject m_Icon;
	public UISprite m_Rare;

	
	public void ClickItem()
	{
		GameObject bagpanel = GameObject.Find("UI Root").transform.FindChild("BagPanel").gameObject;

		if (bagpanel == null) {
			Debug.LogError ("Cant Find Bag");
		}
		bagpanel.GetComponent<bagPanel2> ().InitBagpanel (BagState.BAG_ROLELVSHOW);

		CharactorPanel2.m_PanelState=CharactorPanel2State.CHARACTOR_LVUPMATERIAL;
	}


	public void SetAllItem(FormulaHost _host)
	{
		if (_host != null) {
			ushort rareid = materialManageComponent.Instance.GetRareType (_host);
			// The sprite name is the rare type plus 10000, so rare type 3 gives "10003".
			m_Icon.GetComponent<UISprite> ().spriteName = (rareid + 10000).ToString();
			m_Icon.SetActive (true);
			m_Rare.gameObject.SetActive (false);
		} else {
			m_Icon.SetActive (false);
			m_Rare.gameObject.SetActive (true);
			m_Rare.spriteName = "itembase_empty";

		}
	}
	
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
