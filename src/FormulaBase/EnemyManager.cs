using System.Collections.Generic;
using UnityEngine;

namespace FormulaBase
{
    /// <summary>
    /// The objects of the notes that have come in, by note index.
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

        private readonly Dictionary<int, GameObject> objects = new Dictionary<int, GameObject>();

        public void Clear()
        {
            objects.Clear();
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
