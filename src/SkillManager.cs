/*
 * A singleton component that owns the current battle's SkillInfo objects, keyed by skill id, and
 * the spawned effect objects, keyed by path. On FIGHT_START it unsubscribes, removes old skills,
 * resets SkillProperty, and adds the active pet's skill if the pet has enough stars. addSkill
 * builds the SkillInfo from the "PetSkill_Base" config row. Passive skills start at once and
 * active ones wait for clickSkillBtnHandle; either way, removeType 1 schedules removal through
 * onKillOneSkill. OnDestroy unsubscribes and removes every skill.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;



/// <summary>
/// SkillManager： 初始化技能类（SkillInfo从配置表取数据构造）、 启动技能、 技能+宠物交互表现
///  SkillPool: 根据petId，返回skillIdList（宠物技能Id列表）
/// </summary>


public class SkillManager : MonoBehaviour
{

	//技能列表，当前技能信息
	public Dictionary<int,SkillInfo> m_skills;

	//已实例化的技能
	public Dictionary<string, GameObject> m_skillEffects; 
	/// <summary>
	/// The first instance to run Awake becomes the instance; later ones still create their own
	/// dictionaries, but getInstance keeps returning the first.
	/// </summary>
	private static SkillManager _instance;
	public SkillManager ()
	{

	}
	public static SkillManager getInstance()
	{
		return _instance;
	}
	
	private void Awake ()
	{ 
		if (_instance == null) {
			_instance = this;
		}
		m_skills = new Dictionary<int, SkillInfo> ();
		m_skillEffects = new Dictionary<string, GameObject> ();
		// The handler removes itself on the first FIGHT_START, so it reacts to one fight start
		// only.
		EventProtocol.dispatcher.addEventListener (EventName.FIGHT_START, EventHandle);
	}

	// The battle scene goes: its skills end and it stops waiting for the fight's start.
	private void OnDestroy ()
	{
		EventProtocol.dispatcher.removeEventListener (EventName.FIGHT_START, EventHandle);
		Destory ();
	}

	//方法执行：事件回调
	private void EventHandle (UEvent uEvent)
	{
		string eventType = uEvent.eventType;
		if (eventType == EventName.FIGHT_START) {
			
			// The loop below iterates a copy because SkillInfo.remove deletes entries from
			// m_skills.
			EventProtocol.dispatcher.removeEventListener (EventName.FIGHT_START, EventHandle); //战斗启动，移除监听
			
			//删除：所有技能
			foreach (SkillInfo _skill in new List<SkillInfo> (this.m_skills.Values)) {
				_skill.remove ();
			}

			// Runs after the removals so every modifier starts at its default before the new skill
			// is applied.
			SkillProperty.onInit ();  //技能类，属性初始化。

			int petId = LoginManager.Instance.userInfo.petId;
			if (petId != 0) {  //有激活宠物

				PetBaseInfo PetBase = PetManager.Instance.GetPetInfoWithId (petId);

				if (PetBase != null) {

					if (PetBase.PetInfo == null) {
						return;
					}
					// With a limit of 3, a pet with 2 stars gets no skill.
					if (PetBase.PetInfo.Starts < GirlManager.petStarLimit) {  //star小于限制（不激活）不加技能
						return;
					}

					addSkill (PetBase.PetSkillId);
				}
			}
		} else {
		}

	}


	//方法实现：加载技能
	private IEnumerator test(){
		addSkill (101);
		Debug.Log ("启动开始 ===========================");
		yield return new WaitForSeconds (5);
		clickSkillBtnHandle (101);
	}

	//根据skillId，添加技能
	public void addSkill (int skillId)
	{
		//防止重复加载技能
		if (this.m_skills.ContainsKey (skillId)) {
			// A duplicate id returns early, so a running skill is never re-created or restarted
			// from here.
			return;
		}
		// Id 0 means the pet has no skill.
		if (skillId == 0) {
			return;
		}

		//取人物技能：配置表
		JsonData data = ConfigPool.Instance.GetConfigValueById ("PetSkill_Base", skillId.ToString ());

		// An id with no config row adds nothing.
		if (data != null) {
			
			SkillInfo skillInfo = new SkillInfo ();
			skillInfo.init (data); //初始化：搞到当前事件的技能数据
			skillInfo.skillId = skillId;
			// Stored before onStart so that remove can find and delete the entry.
			this.m_skills [skillId] = skillInfo;
			//技能类型： isActivity，1需要主动触发，0不需要主动触发
			//removeType 清除类型， 自动或者设置时间
			if (!skillInfo.isActivity) {
				skillInfo.onStart ();


				if (skillInfo.removeType == 1) {
					Debug.Log (Time.timeScale);
					int time = Convert.ToInt32 (skillInfo.skillRemoveTime);
					//启动“自动技能·携程” ：
					StartCoroutine (onKillOneSkill (skillId, time));
				}
			}

		}
	}

	/// <summary>
	/// The wait uses scaled time, so Time.timeScale stretches or shrinks it; time is in seconds.
	/// </summary>
	private IEnumerator onKillOneSkill (int skillId, int time)
	{
		//取出 对应技能
		SkillInfo skillInfo = this.m_skills [skillId];
		if (skillInfo != null) {
			yield return new WaitForSeconds (time);
			//一但技能启动，就会等待，等待时间到，再移除技能
			Debug.Log ("onKillOneSkill>> 技能播放完成！");
			skillInfo.remove ();
		}
	}

	//点击技能按钮 - 由SkillPoolView监听回调
	public void clickSkillBtnHandle (int skillId)
	{
		// The id must already be in m_skills, or the indexer throws.
		SkillInfo skillInfo = this.m_skills [skillId];

		//如果存在，通过技能ID，调用对应的方法
		if (skillInfo != null) {

			skillInfo.clickSkillBtnHandle (); //直接走  宠物点击按钮表现：播放宠物特效
			// Every click calls onStart again and, for removeType 1, schedules another removal.
			skillInfo.onStart();

			if (skillInfo.removeType == 1) {
				Debug.Log (Time.timeScale);
				int time = Convert.ToInt32 (skillInfo.skillRemoveTime);
				//启动自动技能携程
				StartCoroutine (onKillOneSkill (skillId, time));
			}

		}
	}
	//返回 技能类型值：是不是主动技能
	public bool IsActivitySkill(int petId){
        int petSkillId = 0;
        PetBaseInfo PetBase =  PetManager.Instance.GetPetInfoWithId (petId);
        int isActivity = 0;
        if (PetBase != null) {  
            petSkillId = PetBase.PetSkillId;
        }
        if (petSkillId != 0) {
        // Reads the isActivity column directly; only 1 counts as active, and a pet with no skill
        // returns false.
        isActivity = int.Parse (ConfigPool.Instance.GetConfigValue ("PetSkill_Base", petSkillId.ToString (), "isActivity").ToString());
        }
        return isActivity == 1;
	}
	
	
	public void Destory ()
	{
		//调用技能里的remove方法 ，删除所有技能
        foreach (SkillInfo _skill in new List<SkillInfo> (this.m_skills.Values)) {
			_skill.remove ();
		}
	}



	//技能-展示特效
	public void showEffect (int skillId, string path) //路径：配置表数据
	{
		SkillInfo skillInfo = this.m_skills [skillId];

		//如果存在对应yaoIds（要获取的对象），则实例化，否则不生成
		GameObject _prefab = this.m_skillEffects.ContainsKey (path) ? this.m_skillEffects [path] : null; 

		//集合里有，那么置true，显示
		if (_prefab != null) {
			_prefab.SetActive (true);
		} else { //没有，那么预加载

			GameObject prefab = null;
			// The skill's own prefabs are tried first, by matching URL, before loading the path
			// from Resources.
			if (skillInfo.clickSkillBtnEffectUrl == path) {
				prefab = skillInfo.clickSkillBtnEffectUrl_Prefable;
			} else if (skillInfo.showEffectUrl == path) {
				prefab = skillInfo.showEffectUrl_Prefable;
			} else {
				
				prefab = (GameObject)Resources.Load (path);
			}

			if (prefab != null) {
				GameObject skill = Instantiate(prefab);
				// Parented to the singleton at local zero position and unit scale; a prefab that
				// fails to load leaves nothing cached.
				skill.transform.SetParent (getInstance().transform);
				skill.transform.localPosition = Vector3.zero;
				skill.transform.localScale = Vector3.one;
				this.m_skillEffects.Add (path, skill);
			}
		}
	}

}
