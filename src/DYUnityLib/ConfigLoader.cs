using System;
using LitJson;
using UnityEngine;

namespace DYUnityLib
{
    /// <summary>
    /// Reads the config tables. A table is the text asset Resources/Config/NAME.txt holding JSON:
    /// an object of rows keyed by id ("1": { "Column": value, ... }) or an array of row objects.
    /// A file with several sheets is a JSON array of such arrays, one per sheet.
    /// </summary>
    public class ConfigLoader
    {
        private const string CONFIG_FOLDER = "Config/";

        private static ConfigLoader instance = null;

        public static ConfigLoader Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ConfigLoader();
                }
                return instance;
            }
        }

        /// <summary>
        /// The table's JSON, or null when the file is missing or is not valid JSON.
        /// </summary>
        public JsonData LoadAsJsonData(string file)
        {
            TextAsset asset = Resources.Load(CONFIG_FOLDER + file) as TextAsset;
            if (asset == null)
            {
                Debug.LogWarning("ConfigLoader>> no config file " + CONFIG_FOLDER + file);
                return null;
            }
            try
            {
                return JsonMapper.ToObject(asset.text);
            }
            catch (Exception e)
            {
                Debug.LogError("ConfigLoader>> config " + file + " is not valid JSON: " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// The rows of one sheet. A file of several sheets (an array whose items are arrays)
        /// gives the sheet at that index; any other file is a single sheet, given whole for sheet
        /// 0. Null when there is no such sheet.
        /// </summary>
        public JsonData JsonFromExcelParse(JsonData data, int sheet)
        {
            if (data == null)
            {
                return null;
            }
            bool isWorkbook = data.IsArray && data.Count > 0 && data[0] != null && data[0].IsArray;
            if (!isWorkbook)
            {
                return sheet == 0 ? data : null;
            }
            if (sheet < 0 || sheet >= data.Count)
            {
                Debug.LogError("ConfigLoader>> no sheet " + sheet);
                return null;
            }
            return data[sheet];
        }
    }
}
