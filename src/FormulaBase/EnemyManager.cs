using System.Collections.Generic;
using UnityEngine;

namespace FormulaBase
{
    /// <summary>
    /// The objects of the notes that have come in, by note index, and the enemies' hosts (the boss
    /// first).
    /// </summary>
    public class EnemyManager
    {
        private static EnemyManager instance = null;

        public static EnemyManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new EnemyManager();
                }
                return instance;
            }
        }

        private const int HOST_IDX = 4;

        private readonly Dictionary<int, GameObject> objects = new Dictionary<int, GameObject>();

        public List<FormulaHost> Enemies = new List<FormulaHost> { new FormulaHost(HOST_IDX) };

        /// <summary>
        /// A new stage: no note objects, a fresh boss.
        /// </summary>
        public void Clear()
        {
            objects.Clear();
            Enemies = new List<FormulaHost> { new FormulaHost(HOST_IDX) };
        }

        public void AddObj(int idx, GameObject obj)
        {
            objects[idx] = obj;
        }

        /// <summary>
        /// The object of note idx, or null when it has not come in or is gone.
        /// </summary>
        public GameObject GetObj(int idx)
        {
            GameObject obj;
            if (!objects.TryGetValue(idx, out obj) || obj == null)
            {
                return null;
            }
            return obj;
        }
    }
}
