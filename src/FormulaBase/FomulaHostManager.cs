/*
 * Keeps in memory, per file name, the saved hosts by their object keys, and mirrors each file as a
 * JSON file under the persistent data folder. The first call to LoadHost, GetHostListByFileName or
 * SaveHost reads every file through EnsureLoaded; from then on memory is the source, and each
 * SaveHost rewrites the host's whole file from it. Template indexes map to file names through
 * FileNames and back through GetHostIdx, so a loaded host gets the index its file name stands for.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;

namespace FormulaBase
{
    /// <summary>
    /// Keeps the saved hosts, one file a template under persistentDataPath/FormulaHost: a JSON
    /// object of host key to that host's values. Files are read on first use (or by LoadAllHost)
    /// and written on every Save.
    /// </summary>
    public class FomulaHostManager
    {
        private const string FOLDER = "FormulaHost";

        // Template index -> the file its hosts are kept in (the HOST_IDX of each component).
        private static readonly Dictionary<int, string> FileNames = new Dictionary<int, string>
        {
            { 0, "Role" },
            { 1, "Account" },
            { 4, "BattleEnemy" },
            { 5, "Equip" },
            { 6, "material" },
            { 7, "Item" },
        };

        private static FomulaHostManager instance = null;

        // File name -> host key -> host.
        private Dictionary<string, Dictionary<string, FormulaHost>> hosts = new Dictionary<string, Dictionary<string, FormulaHost>>();
        /// <summary>
        /// Once true, EnsureLoaded never reads the disk again; LoadAllHost and DeleteAllHost set it
        /// even when no folder exists, so an empty start counts as loaded.
        /// </summary>
        private bool loaded = false;

        public static FomulaHostManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new FomulaHostManager();
                }
                return instance;
            }
        }

        public static string GetFileName(int hostIdx)
        {
            string name;
            if (FileNames.TryGetValue(hostIdx, out name))
            {
                return name;
            }
            // A template outside FileNames gets a file named from its index, e.g. 3 gives "Host3",
            // which GetHostIdx turns back into 3.
            return "Host" + hostIdx;
        }

        private static string GetFolder()
        {
            return Path.Combine(Application.persistentDataPath, FOLDER);
        }

        /// <summary>
        /// Reads every saved host again, dropping what was kept in memory.
        /// </summary>
        public void LoadAllHost()
        {
            hosts.Clear();
            loaded = true;
            string folder = GetFolder();
            if (!Directory.Exists(folder))
            {
                return;
            }
            string[] files = Directory.GetFiles(folder, "*.json");
            // Ordinal sorting fixes the load order whatever order the file system lists the files
            // in.
            Array.Sort(files, StringComparer.Ordinal);
            for (int i = 0; i < files.Length; i++)
            {
                LoadFile(files[i]);
            }
        }

        private void LoadFile(string path)
        {
            string fileName = Path.GetFileNameWithoutExtension(path);
            // A file name that maps to no template gives -1 as the index of every host loaded from
            // it.
            int hostIdx = GetHostIdx(fileName);
            JsonData json;
            try
            {
                json = JsonMapper.ToObject(File.ReadAllText(path));
            }
            catch (Exception e)
            {
                // An unreadable file is left out of memory, so GetHostListByFileName returns null
                // for it and a later SaveHost to that file rewrites it with only the hosts saved
                // since.
                Debug.LogError("FomulaHostManager>> unreadable " + path + ": " + e.Message);
                return;
            }
            if (json == null || !json.IsObject)
            {
                return;
            }
            Dictionary<string, FormulaHost> set = new Dictionary<string, FormulaHost>();
            foreach (string key in json.Keys)
            {
                JsonData values = json[key];
                FormulaHost host = new FormulaHost(hostIdx);
                host.ObjectKey = key;
                // A key whose value is not an object still yields a host, with no values, under
                // that key.
                if (values != null && values.IsObject)
                {
                    foreach (string valueKey in values.Keys)
                    {
                        host.SetDynamicData(valueKey, ToFloat(values[valueKey]));
                    }
                }
                set[key] = host;
            }
            // Replaces any set already kept for this file name, so reading a file again drops its
            // hosts' unsaved changes in memory.
            hosts[fileName] = set;
        }

        private static int GetHostIdx(string fileName)
        {
            foreach (KeyValuePair<int, string> pair in FileNames)
            {
                if (pair.Value == fileName)
                {
                    return pair.Key;
                }
            }
            int idx;
            // "Host" has four characters, so Substring(4) is the number part, e.g. "Host12" gives
            // 12; "Hostx" or any other name gives -1.
            if (fileName.StartsWith("Host") && int.TryParse(fileName.Substring(4), out idx))
            {
                return idx;
            }
            return -1;
        }

        private static float ToFloat(JsonData value)
        {
            if (value == null)
            {
                return 0;
            }
            if (value.IsInt)
            {
                return (int)value;
            }
            if (value.IsLong)
            {
                return (long)value;
            }
            if (value.IsDouble)
            {
                return (float)(double)value;
            }
            // Anything not read as a number above is parsed as invariant text, e.g. the text "2.5"
            // gives 2.5; a failed parse leaves f at 0.
            float f;
            float.TryParse(value.ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f);
            return f;
        }

        private void EnsureLoaded()
        {
            if (!loaded)
            {
                LoadAllHost();
            }
        }

        /// <summary>
        /// A new host of the template, with no values; it is kept once it is saved.
        /// </summary>
        public FormulaHost CreateHost(int hostIdx)
        {
            return new FormulaHost(hostIdx);
        }

        /// <summary>
        /// The saved host of the template (the first one of its file). When none is saved, a new
        /// host with initData's values (if any), not saved yet.
        /// </summary>
        public FormulaHost LoadHost(int hostIdx, JsonData initData = null)
        {
            EnsureLoaded();
            Dictionary<string, FormulaHost> set;
            if (hosts.TryGetValue(GetFileName(hostIdx), out set))
            {
                // Returns on the first entry the set enumerates; an empty set falls through to a
                // new host.
                foreach (FormulaHost saved in set.Values)
                {
                    return saved;
                }
            }
            // The new host has a fresh key and stays out of memory until it is saved, so each call
            // made while nothing is saved returns a different host.
            FormulaHost host = CreateHost(hostIdx);
            if (initData != null && initData.IsObject)
            {
                foreach (string key in initData.Keys)
                {
                    host.SetDynamicData(key, ToFloat(initData[key]));
                }
            }
            return host;
        }

        /// <summary>
        /// The saved hosts of a file by their keys, or null when the file holds none.
        /// </summary>
        public Dictionary<string, FormulaHost> GetHostListByFileName(string fileName)
        {
            EnsureLoaded();
            Dictionary<string, FormulaHost> set;
            if (hosts.TryGetValue(fileName, out set) && set.Count > 0)
            {
                // This is the manager's own dictionary, not a copy: changes through it show in
                // memory and reach disk with the file's next SaveHost.
                return set;
            }
            return null;
        }

        /// <summary>
        /// Forgets every host and deletes the saved files.
        /// </summary>
        public void DeleteAllHost()
        {
            hosts.Clear();
            // Marked loaded so the deleted files are not looked for again; the next SaveHost
            // starts its file with only that host.
            loaded = true;
            string folder = GetFolder();
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }

        public void SaveHost(FormulaHost host)
        {
            EnsureLoaded();
            string fileName = host.FileName;
            Dictionary<string, FormulaHost> set;
            if (!hosts.TryGetValue(fileName, out set))
            {
                set = new Dictionary<string, FormulaHost>();
                hosts[fileName] = set;
            }
            // The host's ObjectKey picks its entry: saving the same key again replaces the entry,
            // and a host loaded from the file keeps its key, so it overwrites itself.
            set[host.ObjectKey] = host;
            // The whole file is rewritten from the set, so every host kept in memory under that
            // file is written too.
            WriteFile(fileName, set);
        }

        private void WriteFile(string fileName, Dictionary<string, FormulaHost> set)
        {
            JsonData json = new JsonData();
            json.SetJsonType(JsonType.Object);
            foreach (KeyValuePair<string, FormulaHost> pair in set)
            {
                JsonData values = new JsonData();
                values.SetJsonType(JsonType.Object);
                foreach (KeyValuePair<string, float> value in pair.Value.DynamicData)
                {
                    // Values are held as float and written as double; ToFloat reads them back as
                    // float.
                    values[value.Key] = (double)value.Value;
                }
                json[pair.Key] = values;
            }
            string folder = GetFolder();
            // CreateDirectory does nothing when the folder exists, and recreates it on the first
            // save after DeleteAllHost.
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, fileName + ".json"), json.ToJson());
        }
    }
}
