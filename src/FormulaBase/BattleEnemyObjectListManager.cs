/*
 * Gives a single shared BattleEnemyObjectListManager, based on CustomComponentBase, that is
 * created the first time Instance is read and then returned on every later access.
 */
using UnityEngine;

namespace FormulaBase
{
    public class BattleEnemyObjectListManager : CustomComponentBase
    {

        private const int HOST_IDX = 4;

        public static BattleEnemyObjectListManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new BattleEnemyObjectListManager();
                }
                return BattleEnemyObjectListManager.instance;
            }
        }


        private static BattleEnemyObjectListManager instance = null;

    }
}
