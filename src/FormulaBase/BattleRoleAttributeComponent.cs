using UnityEngine;

namespace FormulaBase
{
    /// <summary>
    /// The battle role: a role host whose BATTLE_HP is the girl's hit points, full when a stage
    /// starts, taken by misses, given back by heals and revives.
    /// </summary>
    public class BattleRoleAttributeComponent
    {
        /// <summary>
        /// Hit points of a full role.
        /// </summary>
        public const int MAX_HP = 100;

        private const int HOST_IDX = 0;

        private const string HP_KEY = "BATTLE_HP";

        private static BattleRoleAttributeComponent instance = null;

        public static BattleRoleAttributeComponent Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new BattleRoleAttributeComponent();
                }
                return instance;
            }
        }

        private FormulaHost battleRole;

        private BattleRoleAttributeComponent()
        {
            battleRole = new FormulaHost(HOST_IDX);
            battleRole.SetDynamicData(HP_KEY, MAX_HP);
        }

        public FormulaHost GetBattleRole()
        {
            return battleRole;
        }

        public bool IsDead()
        {
            return GetHp() <= 0f;
        }

        /// <summary>
        /// The full amount: MAX_HP raised by the pet's skill (a fixed number, then a percentage).
        /// </summary>
        public float GetMaxHp()
        {
            return (MAX_HP + SkillProperty.addBloodMaxNum) * SkillProperty.addBloodMaxPercent;
        }

        public float GetHp()
        {
            return battleRole.GetDynamicDataByKey(HP_KEY);
        }

        /// <summary>
        /// Adds (or with a negative value takes) hit points; never below 0, nor above the full
        /// amount unless a buff has already raised them.
        /// </summary>
        public void AddHp(int value)
        {
            float hp = GetHp();
            float top = Mathf.Max(GetMaxHp(), hp);
            battleRole.SetDynamicData(HP_KEY, Mathf.Clamp(hp + value, 0f, top));
        }

        /// <summary>
        /// Full hit points again.
        /// </summary>
        public void Revive(bool showEffect)
        {
            battleRole.SetDynamicData(HP_KEY, GetMaxHp());
        }

        /// <summary>
        /// The fight starts: the pet's skill has raised the full amount, and the girl gets the raise
        /// as hit points (on top of a hit-point buff taken before the start).
        /// </summary>
        public void AddSkillHp()
        {
            battleRole.SetDynamicData(HP_KEY, GetHp() + GetMaxHp() - MAX_HP);
        }
    }
}
