/*
 * Shows an item's sprite with either a level button or an advance button, chosen by
 * m_ItemInfoPanelState. Each time the panel is enabled, it tells the MainMenuPanel object to show
 * its exit button and resets to the advance state. ClickAdvanceButton then switches to the
 * level-up state.
 */
using UnityEngine;

public  enum ItemInfoPanelState
{
    ITEMINFOPANEL_ADVANCE = 1,//进阶
    ITEMINFOPANEL_LEVELUP = 0,
}


public class ItemInfoPanel : MonoBehaviour 
{
    //this script is to show equip in bag

    public GameObject m_LevelButton; 
    public GameObject m_AdvanceButton;
    public UISprite m_sprite;

    public ItemInfoPanelState m_ItemInfoPanelState=ItemInfoPanelState.ITEMINFOPANEL_ADVANCE;


    void OnEnable()
    {
        UnityEngine.GameObject.Find("MainMenuPanel").GetComponent<MainMenuPanel>().SetExitButtonShow(true);
        InitPanel();
    }

    public void InitPanel()
    {
        m_ItemInfoPanelState = ItemInfoPanelState.ITEMINFOPANEL_ADVANCE;
        SetButton();
      
    }
    public void SetData(string _string)
    {
        m_sprite.spriteName=_string;
    }
    public void ClickAdvanceButton()
    {
           m_ItemInfoPanelState = ItemInfoPanelState.ITEMINFOPANEL_LEVELUP;
           SetButton();
    }
    public void CLickLevelButton()
    {
        

    }

    private  void SetButton()
    {
        // The mapping is crossed: the ADVANCE state shows m_LevelButton, and the LEVELUP state
        // shows m_AdvanceButton.
        if (m_ItemInfoPanelState == ItemInfoPanelState.ITEMINFOPANEL_ADVANCE)
        {
            m_LevelButton.SetActive(true);
            m_AdvanceButton.SetActive(false);
        }
        else if (m_ItemInfoPanelState == ItemInfoPanelState.ITEMINFOPANEL_LEVELUP)
        {
            m_LevelButton.SetActive(false);
            m_AdvanceButton.SetActive(true);
        }
    }

    void OnDisable()
    {
       
    }
    public void SetItemInfoData()
    {
    }
	// Use this for initialization
	void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
	}
}
