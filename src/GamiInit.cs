using UnityEngine;
using System.Collections.Generic;

public class GamiInit : MonoBehaviour
{ 
    private List<FormulaBase.FormulaHost> m_ItemList = new List<FormulaBase.FormulaHost>();

    public GameObject mSDKClient;
    static bool once = true;

    void OnEnable()
    {
        if (GamiInit.once)
        {
            FormulaBase.FomulaHostManager.Instance.LoadAllHost();
            GameObject go = Instantiate(Resources.Load("Prefabs/ui/UIManage")) as GameObject;
      
            PlayerDAta2.tempRole = FormulaBase.RoleManageComponent.Instance.GetRole(2);
            Debug.Log("初始化");
            FormulaBase.BagManageComponent.Instance.Init();

            FormulaBase.AccountManagerComponent.Instance.Init();
            FormulaBase.ItemManageComponent.Instance.Init();


            GamiInit.once = false;
        }
        
    }

    void Awake()
    {
    }
	// Use this for initialization
	void Start ()
    {
        DontDestroyOnLoad(mSDKClient);
    }
	
	// Update is called once per frame
	void Update () {
	
	}

	
}
