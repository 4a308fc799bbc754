using UnityEngine;

namespace FormulaBase
{
    /// <summary>
    /// The battle role's hit points: full when a stage starts, taken by misses, given back by heals
    /// and revives.
    /// </summary>
    public class BattleRoleAttributeComponent
    {
        /// <summary>
        /// Hit points of a full role.
        /// </summary>
        public const int MAX_HP = 100;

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

        private int hp = MAX_HP;

        public bool IsDead()
        {
            return hp <= 0;
        }

        public float GetMaxHp()
        {
            return MAX_HP;
        }

        public float GetHp()
        {
            return hp;
        }

        public void AddHp(int value)
        {
            hp = Mathf.Clamp(hp + value, 0, MAX_HP);
        }

        /// <summary>
        /// Full hit points again.
        /// </summary>
        public void Revive(bool showEffect)
        {
            hp = MAX_HP;
        }
    }
}
