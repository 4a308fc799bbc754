using System;
using System.Collections.Generic;

namespace FormulaBase
{
    /// <summary>
    /// One game object's data: values by key (level, gold, item id...), made from a template index
    /// (HOST_IDX of the manage components). A host is kept by FomulaHostManager under its file
    /// (the template's) and its own key once it is saved. A key never set reads as 0.
    /// </summary>
    public class FormulaHost
    {
        private int hostIdx;
        private string objectKey;
        private Dictionary<string, float> dynamicData = new Dictionary<string, float>();

        public FormulaHost(int hostIdx)
        {
            this.hostIdx = hostIdx;
            objectKey = Guid.NewGuid().ToString("N");
        }

        public int HostIdx
        {
            get { return hostIdx; }
        }

        public string ObjectKey
        {
            get { return objectKey; }
            set { objectKey = value; }
        }

        public string FileName
        {
            get { return FomulaHostManager.GetFileName(hostIdx); }
        }

        public Dictionary<string, float> DynamicData
        {
            get { return dynamicData; }
        }

        public float GetDynamicDataByKey(string key)
        {
            float value;
            if (key != null && dynamicData.TryGetValue(key, out value))
            {
                return value;
            }
            return 0;
        }

        public void SetDynamicData(string key, float value)
        {
            dynamicData[key] = value;
        }

        public void AddDynamicValue(string key, float value)
        {
            dynamicData[key] = GetDynamicDataByKey(key) + value;
        }

        /// <summary>
        /// The value of formula formulaIdx (CustomFormula) over this host's data. It is computed
        /// from the current data on every call, so a fresh result and a plain one are the same.
        /// </summary>
        public float Result(int formulaIdx, bool fresh = false)
        {
            FormulaObject formula = FormulaManager.Instance.CreateFormula(this, formulaIdx);
            return CustomFormula.Result(formulaIdx, formula);
        }

        /// <summary>
        /// Writes this host to its file (kept over restarts).
        /// </summary>
        public void Save()
        {
            FomulaHostManager.Instance.SaveHost(this);
        }
    }
}
