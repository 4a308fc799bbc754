/*
 * Single, lazily created object that stores the pet id chosen in the UI and the PetSkills
 * component the scene registers. BeforeStartGame passes that id on to activate a skill. A
 * PetSkills component must register before BeforeStartGame is called. An id of -1 means nothing
 * was chosen and grants no skill uses.
 */
using UnityEngine;

public class PetBehaviorControlCenter  {

    static PetBehaviorControlCenter instance = null;

    public static PetBehaviorControlCenter Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new PetBehaviorControlCenter();
                instance.InitPetCenter();
            }
            return instance;
        }
    }

    private PetSkills petSkills;

    private int selectedPetId = -1;
    //玩家所设置伪信息 所对应的 可识别码
    public const int A = 1;
    public const int B = 2;

    //获取精灵控制脚本  用于调用脚本控制技能效果
    public void SetCurrentPetSkillsScript(PetSkills petSkills)
    {
        this.petSkills = petSkills;
    }

    //从UI界面获取玩家设定情况
    public void SetSelectedPetId(int id)
    {
        this.selectedPetId = id;
    }

    //初始化设置
    public void InitPetCenter()
    {
        selectedPetId = -1;
    }

    //根据游戏开始前玩家的设定 精灵触发相应技能
    public void BeforeStartGame()
    {
        petSkills.ActivateSkillById(selectedPetId);
    }

}
