/*
 * Builds and manages the instrument list. On first use it clears the scroll grid and instantiates
 * one InsItem prefab per entry of InstrumentInfos, keyed by id in a SortedDictionary. Later calls
 * only rebind the existing items. The equip button asks the user info to switch to the chosen
 * instrument when it is owned, and EqpCallback then refreshes InstrumentManager and any body
 * panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class InsController : MonoBehaviour
{

    private static InsController _instance;

    private GameObject _insItemCopy;

    private UIGrid _uiGrid;
    private UIButton _eqpButton;

    private bool _isInit;
    /// <summary>
    /// Null until the first CreateIns fills it; after that, CreateIns only rebinds the ids it
    /// already holds.
    /// </summary>
    public SortedDictionary<int,InsItemController> InsItemControllers;

	private void Awake()
	{
    	_instance = this;
	}

    public static InsController Instance{
        get{
            return _instance;
        }
    }

    private void FindGameObject()
    {
        _uiGrid = transform.Find("Scroll View/Grid").GetComponent<UIGrid>();
		// The row prefab comes from Resources and is cloned once per instrument.
		_insItemCopy = Resources.Load<GameObject>("Prefabs/InventoryRole/InsItem");
        _eqpButton = transform.Find("_eqpButton").GetComponent<UIButton>();
    }

    void RegisterEvent()
    {
        _eqpButton.onClick.Add(new EventDelegate(OnEqp));
    }

    void OnEqp()
    {
        // Acts on InstrumentManager's chosen id rather than on any row here. An unowned instrument
        // only shows a message and sends nothing.
        int insId = InstrumentManager.Instance.CurChoseInsId;
        if(InstrumentManager.Instance.InstrumentInfos[insId].IsHave){
            // AdditionCallBack runs before the change request that receives ExeCallback, and
            // EqpCallback is added before Execute.
            InventoryTransfer.Instance.AdditionCallBack();
            LoginManager.Instance.userInfo.ChangeInstrument(insId, InventoryTransfer.Instance.ExeCallback);
            InventoryTransfer.Instance.AddCallback(EqpCallback);
            InventoryTransfer.Instance.Execute(false);
        }else{
            PopupText._instance.InstanceText("乐器尚未获得");
        }
    }

    void EqpCallback()
    {
        InstrumentManager.Instance.RefreshWhenEqpIns();
        // The body panel is found by type when the callback runs and is updated only if one
        // exists.
        BodiPanel bodiPanel = GameObject.FindObjectOfType<BodiPanel>();
        if (bodiPanel)
        {
            bodiPanel.ShowCurrentInstrument(LoginManager.Instance.userInfo.instrumentId);
        }
    }

    private void Init()
    {
		_isInit = true;
		FindGameObject();
		RegisterEvent();
    }

    /// <summary>
    /// 标签点击至乐器时的调用
    /// </summary>
    public void InitWithId(int id)
    {
		if(!_isInit)
		{
		    Init();
		}

        CreateIns();
    }

    /// <summary>
    /// OnEnter时调用
    /// </summary>
    public void CreateIns()
    {
		//清空子物体，初始化ConponentsScript，添加子物体,GameObject -> Script
        if(InsItemControllers == null)
        {
            // Clears any rows already in the grid so the freshly built rows are its only children.
            NGUITools.DestroyChildren(_uiGrid.transform);

            InsItemControllers = new SortedDictionary<int, InsItemController>();
            foreach(KeyValuePair<int,InstrumentInfo> pr in InstrumentManager.Instance.InstrumentInfos)
            {
                int id = pr.Key;
                
                // Each row is initialized before AddChild parents it to the grid, and its scale is
                // reset to one afterwards.
                GameObject go = GameObject.Instantiate(_insItemCopy, Vector3.zero, Quaternion.identity);
                InsItemController itemController = go.GetComponent<InsItemController>();
                InsItemControllers.Add(id,itemController);

                itemController.InitWithId(id);
                _uiGrid.AddChild(go.transform);

                go.transform.localScale = Vector3.one;
            }
        }
        else
        {
            foreach(KeyValuePair<int,InsItemController> pr in InsItemControllers)
            {
                pr.Value.InitWithId(pr.Key);
            }
        }
       
    }

    public void Refresh()
    {
        RefreshEqpStatus();
    }

    /// <summary>
    /// 判断是否可装备（如获得没获得）
    /// </summary>
    void RefreshEqpStatus(){
        // Enables equip only when the chosen instrument is owned.
        int insId = InstrumentManager.Instance.CurChoseInsId;
        if(InstrumentManager.Instance.InstrumentInfos[insId].IsHave){
            ConstUtilities.SetButtonEnable(_eqpButton);
        }else{
            ConstUtilities.SetButtonDisable(_eqpButton);
        }
    }

}
