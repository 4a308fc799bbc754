/*
 * Holds one pet skill built from a config row and applies its effect to the static modifiers in
 * SkillProperty. SkillManager creates it, calls init, sets skillId, and then calls onStart, either
 * at once or on a button click. onStart writes the modifier for its skillType and, for some types,
 * subscribes EventHandle to fight events. remove undoes that type's change, unsubscribes, and
 * deletes the entry from SkillManager's dictionary. The isStart flag ties the two together, so
 * events that arrive after remove are not applied.
 */
using UnityEngine;
using System;
using LitJson;


//技能类：SkillPool里有很多SkillInfo，会根据使用方的不同而不同。比如在出发、结束抽卡，结算等不同的地方


public class SkillInfo 
{
	
    /// <summary>
    /// Not read by init; SkillManager assigns it after init and remove uses it as the dictionary
    /// key.
    /// </summary>
    public int     skillId;                 // 特技ID
    public int     skillType;               // 特技类型
    public string  skillParam1;             // 特技参数1
    public string  skillParam2;             // 特技参数2
    public bool    isActivity;              // 特技主动
    public int     skillRemoveTime;         // 特技消除时间
    public string  showEffectUrl;           // 显示特效路径
    public string  showPetSpineAnimation;   // 显示宠物的SpineAnimation
    /// <summary>
    /// Value 1 makes SkillManager call remove after skillRemoveTime seconds.
    /// </summary>
    public int     removeType;              // 清除方式，0、战斗后，1、自动消除 2，
    public string clickSkillBtnEffectUrl;   // 点击技能按钮的特效路径
    /// <summary>
    /// init leaves these prefab fields empty; SkillManager.showEffect uses them when its path
    /// matches the matching URL field.
    /// </summary>
    public GameObject showEffectUrl_Prefable;
    public GameObject clickSkillBtnEffectUrl_Prefable;

    /// <summary>
    /// Set true by onStart and false by remove; EventHandle checks it before acting.
    /// </summary>
    private  bool isStart;
    
	public SkillInfo()
	{

	}

    //技能管理器 里的技能：从配置表取数据，初始化结构体
    public void init(JsonData data)
    {
        // The explicit casts need the row to hold integers under these keys, or they throw.
        this.skillType = (int)data["skillType"];
        this.removeType = (int)data["removeType"];
        this.skillRemoveTime = (int)data["skillRemoveTime"];
        this.skillParam1 = data["skillParam1"].ToString();
        this.skillParam2 = data["skillParam2"].ToString();
        // Only the exact text "1" counts as active; "0", "true" or anything else gives false.
        this.isActivity = data["isActivity"].ToString() == "1";
        this.showPetSpineAnimation = data["showPetSpineAnimation"].ToString();
    }

    //启动-启动特技
    public void onStart()
    {
        isStart = true;
        //通过 if 特技的种类 执行

        //清除方式是 消除
        if (this.removeType == 1)
        {
            System.Convert.ToInt32(this.skillRemoveTime);
        }
        //1，本局MISS判定视为PERFECT
        if (this.skillType == 1)
        {
            // Types 1 and 2 set a judgement flag and also subscribe EventHandle to the matching
            // fight event.
            SkillProperty.isMissToPerfec = true;
            //事件监听： 从SkillManage.EventHandle往这里传事件
            EventProtocol.dispatcher.addEventListener(EventName.FIGHT_MISS_TO_PERFEC, EventHandle);
        }
            //2.本局GERAT判定视为PERFECT
        else if (this.skillType == 2)
        {
            SkillProperty.isGREATToPerfec = true;
            //事件监听： 从SkillManage.EventHandle往这里传事件
            EventProtocol.dispatcher.addEventListener(EventName.FIGHT_GREAT_TO_PERFEC, EventHandle);
        }

            //3,增加光粉获取百分比
        else if (skillType == 3)
        {
            double bl = System.Convert.ToDouble(skillParam1);
            SkillProperty.addGoldPercent = bl;
        }
            //4,增加光粉获取次数
        else if (skillType == 4)
        {
            int num = System.Convert.ToInt32(this.skillParam1);
            // Replaces the count; remove puts it back to 0.
            SkillProperty.addGoldNum = num;
        }
            //5,本局COMBO数达到X的倍数时，回复X%的体力
        else if (skillType == 5)
        {
            //事件监听  从SkillManage.EventHandle往这里传:当连击的时候
            EventProtocol.dispatcher.addEventListener(EventName.FIGHT_COMBO, EventHandle);
        }
            //6,分数奖励增加X%（效果在结算时生效）
        else if (skillType == 6)
        {
            double bl = System.Convert.ToDouble(skillParam1);
            // Stored here and used at result time; remove resets it to 1.0.
            SkillProperty.addScorePercentResult = bl;
        }
            //7,计分方式改变为X（本局生效）
        else if (skillType == 7)
        {
            double bl = System.Convert.ToDouble(skillParam1);
            // Stored and also subscribed to FIGHT_SCORE; EventHandle handles only FIGHT_COMBO.
            SkillProperty.addScorePercent = bl;
            EventProtocol.dispatcher.addEventListener(EventName.FIGHT_SCORE, EventHandle);
        }
            //8,增加血量(直接修改固定值),Xxx
        else if (skillType == 8)
        {
            int num = System.Convert.ToInt32(skillParam1);
            SkillProperty.addBloodMaxNum = num;
            // The HP display is refreshed right away so the new maximum shows at once.
            FightMenuPanel.Instance.refleashHP();
        }
            //9,增加血量(直接修改百分比),XX%
        else if (skillType == 9)
        {
            float _float = System.Convert.ToSingle(skillParam1);
            SkillProperty.addBloodMaxPercent = _float;
            FightMenuPanel.Instance.refleashHP();
        }
            //10,增加攻击(直接修改固定值),Xxx
        else if (skillType == 10)
        {
            int num = System.Convert.ToInt32(skillParam1);
            SkillProperty.addAttackNum = num;
            // Types 10 and 11 both subscribe to FIGHT_ADD_ATTACK.
            EventProtocol.dispatcher.addEventListener(EventName.FIGHT_ADD_ATTACK, EventHandle);
        }
            //11,增加攻击(直接修改百分比),XX%
        else if (skillType == 11)
        {
            float _float = System.Convert.ToSingle(skillParam1);
            SkillProperty.addAttackPercent = _float;
            EventProtocol.dispatcher.addEventListener(EventName.FIGHT_ADD_ATTACK, EventHandle);
        }
    }


    private void Start()
    {
        Debug.Log("xxxxxxxxxxx");
    }

    //方法实现：事件处理
    private void EventHandle(UEvent uEvent)
    {
        // A callback that arrives after remove returns here without changing anything.
        if (isStart == false)
        {
            //移除，监听事件,自动消除时，再次获得“事件”
            EventProtocol.dispatcher.removeEventListener(EventName.FIGHT_GREAT_TO_PERFEC, EventHandle);
            return;
        }

        string eventType = uEvent.eventType;
        object eventParams = uEvent.eventParams;
        if (eventType == EventName.FIGHT_COMBO)
        {
            // Unboxes the event parameter, so it must be a boxed int or the cast throws.
            int com = (int)eventParams;
            // Heals on every 10th combo: 10, 20 and 30 heal, while 15 does nothing.
            if (com % 10 == 0)
            {
                //判断、修改、通知血量
                FormulaBase.FormulaHost attr = FormulaBase.BattleRoleAttributeComponent.Instance.GetBattleRole();
                if (attr == null)
                {
                    return ;
                }
                float maxHp = FormulaBase.BattleRoleAttributeComponent.Instance.GetMaxHp();
                float hp = attr.GetDynamicDataByKey("BATTLE_HP");
				Debug.Log("使用技能，恢复血量>>skillParam1: " + this.skillParam1);
				// skillParam1 is a flat heal amount; float.Parse throws if it is not a number.
				float skillParam1FLOAT = float.Parse(this.skillParam1);

                // Caps the heal at max HP. With maxHp 100 and a heal of 10, hp 95 gives 105, so HP
                // is set to 100; hp 80 simply gains 10 to reach 90.
                if (hp + skillParam1FLOAT > maxHp)
                {
                    attr.SetDynamicData("BATTLE_HP", maxHp);
                }
                else
                {
                    attr.AddDynamicValue("BATTLE_HP", skillParam1FLOAT);
                }
                FightMenuPanel.Instance.refleashHP();
            }
        }
        
    } 

    //技能宠物，播放点击按钮的特效
    public void clickSkillBtnHandle()
    {
        string path = clickSkillBtnEffectUrl;
		path = "Pet_skill_action";
        // Switches on the key assigned on the line above, so the pet's SkillAction animation
        // plays.
        switch (path)
        {
            //技能特效：PetSpineAni里，一个一个播
            case "Pet_skill_action":      //这是一个Pet下的 精灵动画
                GirlManager.Instance.PlayPetAnimation(PetAnimationType.SkillAction);
                break;
        }
    }

    //清除：一但技能结束，则需要从后面“事件”中，移除监听
    public void remove()
    {
        // Cleared first so that any event still being delivered is not applied.
        isStart = false;
        //1,怪物被吓跑
        if (skillType == 1)
        {
            SkillProperty.isMissToPerfec = false;
            EventProtocol.dispatcher.removeEventListener(EventName.FIGHT_MISS_TO_PERFEC, EventHandle);
        }
            //2段后
        else if (skillType == 2)
        {
            SkillProperty.isGREATToPerfec = false;
            EventProtocol.dispatcher.removeEventListener(EventName.FIGHT_GREAT_TO_PERFEC, EventHandle);
        }
            //3
        else if (skillType == 3)
        {
            // Each reset value matches the one SkillProperty.onInit uses.
            SkillProperty.addGoldPercent = 1.0;
        }
        else if (skillType == 4)
        {
            SkillProperty.addGoldNum = 0;
        }
        else if (skillType == 5)
        {
            EventProtocol.dispatcher.removeEventListener(EventName.FIGHT_COMBO, EventHandle);
        }
        else if (skillType == 6)
        {
            SkillProperty.addScorePercentResult = 1.0;
        }
        else if (skillType == 7)
        {
            SkillProperty.addScorePercent = 1.0;
            EventProtocol.dispatcher.removeEventListener(EventName.FIGHT_SCORE, EventHandle);
        }
        else if (skillType == 8)
        {
            SkillProperty.addBloodMaxNum = 0;
        }
        else if (skillType == 9)
        {
            SkillProperty.addBloodMaxPercent = 1.0f;
        }
        else if (skillType == 10)
        {
            SkillProperty.addAttackNum = 0;
            EventProtocol.dispatcher.removeEventListener(EventName.FIGHT_ADD_ATTACK, EventHandle);
        }
        else if (skillType == 11)
        {
            SkillProperty.addAttackPercent = 1.0f;
            EventProtocol.dispatcher.removeEventListener(EventName.FIGHT_ADD_ATTACK, EventHandle);
        }
        // Runs for every skill type, on top of the removal inside the type branches.
        EventProtocol.dispatcher.removeEventListener(EventName.FIGHT_ADD_ATTACK, EventHandle);
        // Deletes this skill from the manager's dictionary; callers that loop over m_skills copy
        // the values first so this removal is allowed.
        SkillManager.getInstance().m_skills.Remove(skillId);  //从技能管理器里，移除。（根据skillId）
    }
}
