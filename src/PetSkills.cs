/*
 * Tracks the remaining uses of two pet skills, and registers itself with PetBehaviorControlCenter
 * in Start. Activation gives skill 1 five uses and skill 2 ten, and each consume call takes one
 * use from the current skill. ifSkillEffects is true while that count is above zero. Touching the
 * pet resets all state once no uses remain.
 */
using UnityEngine;

public class PetSkills : MonoBehaviour
{
	
	//技能所剩余次数
	int skill_1_RemainTimes;
	int skill_2_RemainTimes;
	
	int currentSkillId = -1;

	void Start()
	{
		PetBehaviorControlCenter.Instance.SetCurrentPetSkillsScript( this );
		initSkills();
	}
	
	//技能效果初始化
	public void initSkills()
	{
		skill_1_RemainTimes = 0;
		skill_2_RemainTimes = 0;
		currentSkillId = -1;
	}
	

	//玩家所选择技能 所获得的效果
	public void ActivateSkillById( int id )
	{
        currentSkillId = id;
        
        switch (currentSkillId)
        {
            // Any other id, including -1, is stored as current but grants no uses, so
            // ifSkillEffects returns false for it.
            case 1: skill_1_RemainTimes = 5; break;
            case 2: skill_2_RemainTimes = 10; break;
            default:
                break;
        }

	}

	public void ConsumeSkillTimes()
	{
        switch (currentSkillId)
        {
            // Nothing stops a count from going below zero, and ifSkillEffects reports no effect
            // for any count of zero or less.
            case 1: skill_1_RemainTimes--; break;
            case 2: skill_2_RemainTimes--; break;
            default:
                break;
        }
	}

	//检测技能是否生效 
	public bool ifSkillEffects()
	{
		switch(currentSkillId)
		{
        case 1:
            if (skill_1_RemainTimes > 0)
            {
                return true;
            }
            return false;
        case 2:
            if (skill_2_RemainTimes > 0)
            {
                return true;
            }
            return false;
            default:break;
		}
        return false;
	}

    public void OnTouchPet(){
		if( ifSkillEffects() ){
		
		
	        return;
		}
 		
		// For example, after five consumes of skill 1 its count is 0, so a touch resets
		// currentSkillId to -1.
		initSkills();
    }
}
