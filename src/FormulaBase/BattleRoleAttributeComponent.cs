namespace FormulaBase
{
    /// <summary>
    /// The battle role's hit points.
    /// </summary>
    public class BattleRoleAttributeComponent
    {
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

        private int hp = 1;

        public bool IsDead()
        {
            return hp <= 0;
        }
    }
}
