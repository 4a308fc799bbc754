/*
 * Drives a character screen with three role images. Clicking a role moves the background toward
 * that role's tag, fades out the other roles, and slides in an info panel showing level, HP and
 * attack. tempState gates the flow: CLickrole only runs in ROLETOBIG and moves to SHOWINFO, and
 * GoBackInit sets HIDEINFO and plays the tweens backwards. InfoPlayFinish then hides the info
 * panel, fades the roles back in and returns to ROLETOBIG. The static m_EquipCellState, together
 * with EquipCell.m_EquipCellClick, records whether the bag or an equip view is open, so that going
 * back closes one layer at a time.
 */
using UnityEngine;
using FormulaBase;
public enum CharAniStep
{
    ROLETOBIG,
    SHOWINFO,
    HIDEINFO
}
public class CharactorPanel : MonoBehaviour
{
	public UILabel m_Level;
	public UILabel m_Hp;
	public UILabel m_Att;
	public UILabel m_Weight;



	/// <summary>
	/// Holds the role last loaded by SetRoleData. ClickUpGrade reads its price and currency from
	/// it, so a role is expected to have been selected first.
	/// </summary>
	private FormulaHost tempRole=null;
	private ushort m_nowIndex;


	/// <summary>
	/// Indexed by the clicked cell's m_RoleId, so the background tween targets the entry for that
	/// role.
	/// </summary>
	public Transform[] m_TagArr=new Transform[3];
	public GameObject[] m_roles=new GameObject[3];
	public GameObject m_Bg;//背景
	public GameObject m_Info;//提升界面
	public UIPlayTween m_DownAni;
	public CommonPanel m_CommonPanel;
	public GameObject[] m_arr=new GameObject[4];
	public GameObject m_BagPanel;
	public GameObject m_ShowEquipPanel;
	public static EquipCellState m_EquipCellState = EquipCellState.NONE;

	public GameObject BeginSize;

	private CharAniStep tempState;
	/// <summary>
	/// 设置角色的数据
	/// </summary>
	/// <param name="_index">Index.</param>
	private void SetRoleData(ushort _index)
	{
		m_nowIndex = _index;
		tempRole=RoleManageComponent.Instance.GetRole(m_nowIndex);
		if (tempRole != null)
		{
			float lv=tempRole.GetDynamicDataByKey("LEVEL");
			float att=tempRole.Result(1);

			// HP is read from the battle attribute component, not from tempRole, so it does not
			// depend on the index passed in.
			float hp=BattleRoleAttributeComponent.Instance.GetMaxHp();

			m_Level.text = "LV:"+(int)lv;
			m_Hp.text = "HP:"+(int)hp;
			m_Att.text = "Att:"+(int)att;
		}
	}


	// Use this for initialization
	void Start ()
	{
		for (int i = 0; i < 3; i++) {
			// Each role image sends its click to CLickrole, which reads the role id from the
			// image's Ac_RoleCell.
			UIEventListener.Get(m_roles[i]).onClick = CLickrole;
		}
	}

	void OnEnable()
	{
	}

	void OnDisable()
	{
        // If the info panel was still open, cell clicks are set back to the in-info mode before
        // everything is reset.
        if (m_Info.activeSelf)
        {
            EquipCell.m_EquipCellClick = EquipCellClick.EQUIP_ININFO;
        }


		// Returns to the first step so that CLickrole accepts a click when the panel is enabled
		// again.
		tempState=CharAniStep.ROLETOBIG;
		m_Bg.transform.GetComponent<TweenTransform>().ResetToBeginning();
		m_Bg.transform.GetComponent<TweenTransform>().enabled=false;

		m_Bg.transform.position = BeginSize.transform.position;
		m_Bg.transform.localScale = BeginSize.transform.localScale;


		m_Info.transform.position=m_Info.GetComponent<TweenPosition>().from;

		m_Info.GetComponent<TweenPosition>().ResetToBeginning();
		m_Info.GetComponent<TweenPosition>().enabled=false;

		for (int i = 0,imax=m_arr.Length; i < imax; i++) {
			m_arr[i].transform.GetComponent<TweenPosition>().ResetToBeginning();
			m_arr[i].transform.localPosition=m_arr[i].transform.GetComponent<TweenPosition>().from;
			m_arr[i].transform.GetComponent<TweenPosition>().enabled=false;
		}

		for (int i = 0; i < 3; i++) {
			if(m_roles[i].transform.GetComponent<TweenAlpha>()!=null)
			{
				m_roles[i].transform.GetComponent<TweenAlpha>().ResetToBeginning();
				m_roles[i].transform.GetComponent<TweenAlpha>().enabled=false;
			}
			m_roles[i].transform.GetComponent<UISprite>().alpha=255;
		}

		m_BagPanel.SetActive(false);
		m_ShowEquipPanel.SetActive(false);
	}
	/// <summary>
	/// 显示信息界面
	/// </summary>
	public void ShowInfo()
	{
		if(tempState!=CharAniStep.SHOWINFO)
		{
			return;
		}
		m_Info.gameObject.SetActive(true);
		m_Info.GetComponent<TweenPosition>().PlayForward();
	}
	/// <summary>
	/// 动画播放完毕回调
	/// </summary>
	public void InfoPlayFinish()
	{
		// Returns early during the show step, so only the hide step does work here.
		if(tempState==CharAniStep.SHOWINFO)
		{
			return;
		}
		if(tempState==CharAniStep.HIDEINFO)
		{
			m_Info.gameObject.SetActive(false);//先将对象禁用解决 ngui从scale0过渡到1显示bug
			for (int i = 0; i < 3; i++) {
				// Only roles that CLickrole faded to near zero are faded back to full over 0.8
				// seconds.
				if (m_roles[i].transform.GetComponent<UISprite>().alpha < 0.1F) {
					TweenAlpha.Begin (m_roles[i], 0.8f, 1);
				}
			}

			tempState = CharAniStep.ROLETOBIG;
		}

	}

	/// <summary>
	/// 升级
	/// </summary>
	public void ClickUpGrade()
	{
		//如果是金币

		int istype=(int)tempRole.Result(4,true);
		// Result(4) picks the currency and Result(3) the price. Type 0 spends gold, type 1 spends
		// diamonds, and a gold price of zero does nothing.
		int price=(int)tempRole.Result(3,true);

		if(istype==0&&price!=0)
		{
			// The money change is passed a negative amount, and its result decides whether the
			// role levels up. After LevelUp, SetRoleData refreshes the labels for the same role.
			if(AccountGoldManagerComponent.Instance.ChnageMoney(-price))
			{
				//升级成功
				RoleLevelComponent.Instance.LevelUp(tempRole);

				SetRoleData(m_nowIndex);
			}
			else
			{
                Debug.Log("mongey or diamond is not enough");
                MoneyNotEnough();
			}
		}
		else if(istype==1)
		{
			// The diamond branch only spends diamonds; it does not level the role or refresh the
			// labels.
			if(AccountManagerComponent.Instance.ChangeDiamond(-price))
			{
                Debug.Log("设置解锁转换");
			}

		}
			

	}
    public void MoneyNotEnough()
    {
       m_CommonPanel.ShowOkBox("钱不够请充值（到GM命令零钱去)", null);
    }

	/// <summary>
	/// 显示背包,点击切换的时候切换模式
	/// </summary>
	public void ClickManual()
	{
		m_BagPanel.SetActive(true);
		// Sets the equip view style and cell click mode, and marks EQUIP_BAG so that the next
		// GoBackInit closes the bag.
		ShowEquipPanel.g_EquipShowStyel=EquipShowStyel.EQUIPSHOW_EQUIPSALE;
		EquipCell.m_EquipCellClick = EquipCellClick.EQUIP_SHOWEQUIP;


		m_EquipCellState=EquipCellState.EQUIP_BAG;
	}

	/// <summary>
	/// 暂时未知功能
	/// </summary>
	public void ClickSuitcase()
	{
		m_CommonPanel.ShowOkBox(string.Empty,null);

	}
	/// <summary>
	/// 暂时未知功能
	/// </summary>
	public void ClickUnknown()
	{
		m_CommonPanel.ShowOkBox(string.Empty,null);
	}
	/// <summary>
	/// 选择不同了角色称重
	/// </summary>
	/// <param name="_ob">对象.</param>
	public void CLickrole(GameObject _ob)
	{
		if(tempState!=CharAniStep.ROLETOBIG)
		{
			return;
		}

		Ac_RoleCell _cell = _ob.GetComponent<Ac_RoleCell>();


		m_Bg.transform.GetComponent<TweenTransform>().to = m_TagArr[_cell.m_RoleId];
		m_Bg.transform.GetComponent<TweenTransform>().PlayForward();
		m_DownAni.Play(true);
		SetRoleData((ushort)_cell.m_RoleId);

		for (int i = 0; i < 3; i++) {
			if (_cell.m_RoleId != i) {
				// Fades every other role from 1 to 0 over 0.8 seconds. InfoPlayFinish later
				// restores those whose alpha is below 0.1.
				TweenAlpha.Begin (m_roles[i], 0.8f, 1,0);
			}
		}

		tempState = CharAniStep.SHOWINFO;
	}

	public void GoBackInit()
	{

		// Goes back one layer. With no equip view open, it reverses the info animations. From the
		// bag, it closes the bag. From an equip view, it returns to the bag if the bag is still
		// open, otherwise to the info state.
		if(m_EquipCellState==EquipCellState.NONE)
		{
			// There is nothing to close while the info panel is hidden, so the step is left as it
			// is.
			if(!m_Info.activeSelf)
			{
				return;
			}

			tempState = CharAniStep.HIDEINFO;

			m_DownAni.Play(false);
			m_Info.GetComponent<TweenPosition>().Play(false);
			m_Bg.transform.GetComponent<TweenTransform>().PlayReverse();
		}
		else if(m_EquipCellState==EquipCellState.EQUIP_BAG)
		{
			HideBag();

			m_EquipCellState=EquipCellState.NONE;
			EquipCell.m_EquipCellClick = EquipCellClick.EQUIP_ININFO;
		}
		else if(m_EquipCellState==EquipCellState.EQUIP_SHOWEQUIP)
		{
			if(m_BagPanel.activeSelf)
			{
				//跳转到背包
				Debug.Log("go to beibao");

				m_ShowEquipPanel.SetActive(false);
				m_EquipCellState=EquipCellState.EQUIP_BAG;
				EquipCell.m_EquipCellClick = EquipCellClick.EQUIP_SHOWEQUIP;
			}
			else
			{
				m_ShowEquipPanel.SetActive(false);
				m_EquipCellState=EquipCellState.NONE;
				EquipCell.m_EquipCellClick = EquipCellClick.EQUIP_ININFO;

			}
		}
	}


	public void HideBag()
	{
		m_BagPanel.SetActive(false);
	}


	// Update is called once per frame
	void Update ()
	{
	}
}
