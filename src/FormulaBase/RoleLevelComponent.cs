/*
 * LevelUp adds one to a role host's "LEVEL" value and saves the host at once, which rewrites its
 * whole file; a null role is ignored.
 */
namespace FormulaBase
{
    /// <summary>
    /// Levels a role host up: one level more, saved.
    /// </summary>
    public class RoleLevelComponent : CustomComponentBase
    {
        private static RoleLevelComponent instance = null;

        public static RoleLevelComponent Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new RoleLevelComponent();
                }
                return instance;
            }
        }

        public void LevelUp(FormulaHost role)
        {
            if (role == null)
            {
                return;
            }
            // A host with no LEVEL yet reads as 0, so its first level-up sets 1.
            role.AddDynamicValue("LEVEL", 1);
            role.Save();
        }
    }
}
