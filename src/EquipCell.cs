/*
 * Makes an equipment slot open the item info panel when pressed. Start caches the slot's Icon
 * sprite and hooks PressCell to the press event. PressCell passes that sprite's name to the bag
 * panel's ItemInfoPanel, shows the main menu exit button and switches the static character panel
 * state.
 */
using UnityEngine;

public enum EquipCellClick
{
    ACT_START,//符卡开始时
    ACT_LB,   //连段时
    ACT_OVER,//有机会关符
    EQUIP_ININFO,//初始化
    EQUIP_SHOWEQUIP,
}



public class EquipCell : MonoBehaviour {

    public static EquipCellClick m_EquipCellClick=EquipCellClick.EQUIP_ININFO;

    private UISprite m_sprite;

    public GameObject m_BagPanel;

    public GameObject m_EquipShowPanel;

    public float t_endTime=0;
    static float t_Timer = 0;

	void Start () {
        Time.timeScale = 1;
        m_sprite = transform.FindChild("Icon").GetComponent<UISprite>();
        UIEventListener.Get(gameObject).onPress = PressCell;
    }

    /// <summary>
    /// Runs on both press-down and release, since _state is never checked.
    /// </summary>
    public void PressCell(GameObject _ob,bool _state)
    {
        m_BagPanel.SetActive(true);
        m_BagPanel.GetComponent<ItemInfoPanel>().SetData(m_sprite.spriteName);
        GameObject.Find("MainMenuPanel").GetComponent<MainMenuPanel>().SetExitButtonShow(true);
        CharactorPanel2.m_PanelState = CharactorPanel2State.CHARACTOR_ITMESHOW;
    }

    public void ClickCell(GameObject _ob)
    {
    }
    void InitEquipCell()//初始化格子
    {

    }

	// Update is called once per frame
	void Update () {
	

	}

}
