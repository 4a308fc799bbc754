/*
 * Base for config readers that keep their rows in an ArrayList. Index and count access read that
 * list. Keyed lookups return null or -1 here and are meant to be overridden. The helpers load a
 * JSON config through ConfigLoader and map JSON onto objects with the inherited JsonToObject.
 */
using System;
using System.Collections;
using System.Linq;

namespace DYConfigLib
{
    public class BaseConfigReader : DataPhaser
    {
        private ArrayList data = new ArrayList();

        public virtual void Init() { }

        public virtual void Init(ref string filename) { }

        public virtual ArrayList GetData()
        {
            return this.data;
        }
        /// <summary>
        /// Returns null when idx is at or past the row count instead of indexing out of range.
        /// </summary>
        public virtual Object GetData(int idx)
        {
            if (null != data && idx < data.Count)
            {
                return data[idx];
            }
            return null;
        }
        public virtual ArrayList GetData(ref string key)
        {
            return null;
        }
        public virtual int GetDataCount()
        {
            return data.Count;
        }
        public virtual int GetDataCount(int idx)
        {
            return -1;
        }
        /// <summary>
        /// Keeps the caller's list by reference, so later Add and ClearData calls change that same
        /// list.
        /// </summary>
        public virtual void SetData(ArrayList list)
        {
            data = list;
        }
        public virtual void ClearData()
        {
            data.Clear();
        }
        public virtual int GetDataCount(ref string key)
        {
            return -1;
        }
        public void Add(Object obj)
        {
            data.Add(obj);
        }

        /// <summary>
        /// Returns null when the file cannot be loaded; otherwise it returns the result of
        /// JsonFromExcelParse with 0 as its second argument.
        /// </summary>
        public LitJson.JsonData GetJsonConfig(string filename)
        {
            var js = DYUnityLib.ConfigLoader.Instance.LoadAsJsonData(filename);
            if (null == js)
            {
                return null;
            }
            return DYUnityLib.ConfigLoader.Instance.JsonFromExcelParse(js, 0);
        }

        public Object ConfigToObject(LitJson.JsonData jsonData, Object obj)
        {
            return JsonToObject(jsonData, obj);
        }
    }
}
