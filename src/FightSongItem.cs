/*
 * One stage button in the personal challenge mode. ItemInit stores the id and calls UpdateItem,
 * which looks the id up in FightSongManager's FightSongUserDict and FightSongDict. The user entry
 * sets the lock and state icons. The FightSongDict entry sets the name, the equipment icon and a
 * spawned role model. Clicking opens FightSongItemPopup for the stored id.
 */
using UnityEngine;


/// <summary>
/// 个人挑战赛事   单个关卡的类
/// </summary>
public class FightSongItem : MonoBehaviour {
	
	private UIButton thisBtn;
	
	private UISprite userInfoBg;
	private UISprite userBg;
	private GameObject showObject;
	private UILabel userNmae;
	private UISprite equipIcon;
	private GameObject stateIcon;
	private GameObject stateSpr;
	private GameObject stateLab;
	private UILabel itemNum;
	
	private GameObject lockSmall;
	private GameObject lockBig;
	
	private Transform userIconPos;
	
	private int fsItemId;
	private FightSongUserInfo fsUserInfo;
	private FightSongInfo fsInfo;

	
	private FightSongItemPopup fsItemPopup; 
	
	
	void Awake()
	{
		thisBtn = GetComponent<UIButton> ();
		userInfoBg = transform.Find ("UserInfoBg").GetComponent<UISprite> ();
		userBg = transform.Find ("UserInfoBg/UserBg").GetComponent<UISprite> ();
		showObject = transform.Find ("ShowObject").gameObject;
		userNmae = transform.Find ("UserInfoBg/UserName").GetComponent<UILabel> ();
		equipIcon = transform.Find ("ShowObject/EquipIcon").GetComponent<UISprite> ();
		stateIcon = transform.Find ("ShowObject/StateIcon").gameObject;
		stateSpr = transform.Find ("ShowObject/StateIcon/Sprite").gameObject;
		stateLab = transform.Find ("ShowObject/StateIcon/Label").gameObject;
		itemNum = transform.Find ("ShowObject/ItemNumBg/ItemNum").GetComponent<UILabel> ();
		
		lockSmall = transform.Find ("ShowObject/UnLockSmall").gameObject;
		lockBig = transform.Find ("LockBig").gameObject;
		
		userIconPos = thisBtn.transform.Find ("UserIncoPos");

		// Found by name during Awake, so an active FightSongItemPopup object must be in the scene
		// at that point.
		fsItemPopup = GameObject.Find ("FightSongItemPopup").GetComponent<FightSongItemPopup>();
		
		EventDelegate onThisBtnClick = new EventDelegate (this, "OnThisBtnClick");
		thisBtn.onClick.Add (onThisBtnClick);
	}

	/// <summary>
	/// 关卡信息初始化
	/// </summary>
	/// <param name="_id">The identifier.</param>
	public void ItemInit(int _id)
	{
		fsItemId = _id;
		itemNum.text = _id.ToString ();
		
		UpdateItem (_id);
	}
	
	/// <summary>
	/// 关卡信息更新
	/// </summary>
	/// <param name="_id">The identifier.</param>
	public void UpdateItem(int _id){
		// This PlayerPrefs key is reset to 0 when the stage has no user entry or its isPass is
		// false. For id 5 the key is FightPassEffect_5.
		string _effectName = "FightPassEffect_"+_id;
		
		FightSongManager.Instance.FightSongUserDict.TryGetValue (_id, out fsUserInfo);
		
		FightSongManager.Instance.FightSongDict.TryGetValue (_id, out fsInfo);
		
		if (fsUserInfo != null) {
			lockBig.SetActive (false);
			lockSmall.SetActive (false);
			// isOccupy without isRobbed shows the label, and isRobbed without isOccupy shows the
			// sprite. Any other combination hides the state icon.
			if (fsUserInfo.isOccupy && !fsUserInfo.isRobbed) {
				stateIcon.SetActive (true);
				stateSpr.SetActive (false);
				stateLab.SetActive (true);
			}
			else if (!fsUserInfo.isOccupy && fsUserInfo.isRobbed) {
				stateIcon.SetActive (true);
				stateSpr.SetActive (true);
				stateLab.SetActive (false);
			}
			else {
				stateIcon.SetActive (false);
			}

            if (!fsUserInfo.isPass)
            {
                PlayerPrefs.SetInt(_effectName, 0);
                Debug.Log("                                nnnnnnnnnnnnnnnnnn            :" + _effectName);    
            }
		}
		else {
			lockBig.SetActive (true);

			// Ids 4 to 12 and 13 to 57 get fixed lock offsets; other ids keep the lock's current
			// position.
			if (_id > 3 && _id < 13) {
				lockBig.transform.localPosition = new Vector3 (0, -5, 0);
			}
			else if (_id > 12 && _id < 58) {
				lockBig.transform.localPosition = new Vector3 (0, -11, 0);
			}

			stateIcon.SetActive (false);
			lockSmall.SetActive (false);
			
			PlayerPrefs.SetInt (_effectName, 0);
		}
		
		// The background sprite names come from FightSongModePopup.loadUiSprite after SetLoadUISpr
		// runs with this id.
		FightSongModePopup.Instance.SetLoadUISpr (_id);
		userInfoBg.spriteName = FightSongModePopup.Instance.loadUiSprite.userInfoBg;
		userBg.spriteName = FightSongModePopup.Instance.loadUiSprite.userBg;
		
		// Without a FightSongDict entry, the id is shown as the name at font size 24. With one,
		// the nickname is shown at size 15 along with the role model.
		if (fsInfo == null) {
			showObject.SetActive (false);
			userNmae.text = _id.ToString ();
			userNmae.fontSize = 24;
		}
		else {
			showObject.SetActive (true);
			userNmae.text = fsInfo.userNick;
			userNmae.fontSize = 15;
			
			int roleId = fsInfo.roleId;
			PlayerUpdateInfo roleInfo = null;
			CharUpdateManager.Instance.RoleInfos.TryGetValue (roleId, out roleInfo);
			
			int equipId = fsInfo.equipId;
			InventoryItem item = null;
			InventoryManager.InventoryItems.TryGetValue (equipId, out item);

			// A missing equipment item still shows the role, using equip id 0 in the prefab name.
			// A missing role shows nothing and logs an error.
			if (roleInfo != null) {
				if (item != null) {
					equipIcon.spriteName = item.IconImg;
					ShowCurrentRole (_id, roleInfo.Id, item.Id);
				}
				else {
					equipIcon.spriteName = null;
					ShowCurrentRole (_id, roleInfo.Id, 0);
				}
			}
			else {
				Debug.LogError ("         没有拿到对应角色信息！！！！");
			}
		}
	}
	
	private void OnThisBtnClick()
	{

		fsItemPopup.UpdateInit (fsItemId);
	}
	
	private string roleModelPath = "Prefabs/girls/girls_animation/";
	
	/// <summary>
	/// 展示当前角色
	/// </summary>
	/// <param name="_id">The identifier.</param>
	/// <param name="roleId">Role identifier.</param>
	/// <param name="equipId">Equip identifier.</param>
	private void ShowCurrentRole(int _id, int roleId, int equipId)
	{
		// Loads the prefab named role_{roleId}_{equipId} from Resources, and does nothing if it is
		// absent. For example, role 2 with equip 0 loads Prefabs/girls/girls_animation/role_2_0.
		string _name = "role_";
		_name += roleId.ToString () + "_" + equipId.ToString ();
		string path = roleModelPath + _name;
		
		Debug.Log (".............玩家角色Id："+roleId+"..............玩家装备Id："+equipId+"..............预设路劲："+path);
		
		GameObject go = Resources.Load (path) as GameObject;
		if (go != null) {
			GameObject ins = GameObject.Instantiate (go);
			ins.AddComponent<RenderQueueManage> ();
			ins.name = _name;
			// The model sits at zero offset and unit scale under userIconPos. userIconPos itself
			// is scaled to 170 and then moved by the same id ranges as the lock.
			ins.transform.SetParent (userIconPos);
			ins.transform.localPosition = Vector3.zero;
			ins.transform.localScale = Vector3.one;
            userIconPos.localScale = new Vector3 (170,170, 1);
	            //滑动列表 layer位置错乱
				if (_id > 3 && _id < 13) {
					userIconPos.localPosition = new Vector3 (315, -45, 0);
				}
				else if (_id > 12 && _id < 58) {
					userIconPos.localPosition = new Vector3 (315, -53, 0);
				}

			Layers.SetLayer (ins, Layers.UI);
			SpineActionController.Play ("comein", ins);
			Debug.Log ("                    角色展示创建成功！");
		}
	}
}
