// Stand-in for the Bmob cloud service's storage: tables of rows (dictionaries of plain JSON values), kept in
// GAME_DATA/bmob.json and filled on first use from seed.json (the rows the service's console holds).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using cn.bmob.io;
using UnityEngine;

namespace cn.bmob.api
{
    public class BmobStore
    {
        public const string FileName = "bmob.json";
        public const string SeedFileName = "seed.json";

        // The server clock; tests may pin it.
        public static Func<DateTime> Clock = () => DateTime.Now;

        // Where the seed is read from; null looks beside the Stubs assembly.
        public static string SeedPath;

        private static BmobStore current;

        private readonly Dictionary<string, List<Dictionary<string, object>>> tables =
            new Dictionary<string, List<Dictionary<string, object>>>();
        // Session tokens given by Login, to the objectId of their user (not saved: a restarted client logs in again).
        private readonly Dictionary<string, string> sessions = new Dictionary<string, string>();
        private readonly string path;
        private long counter;

        private BmobStore(string path)
        {
            this.path = path;
        }

        // The store of the current GAME_DATA folder, loaded on first use.
        public static BmobStore Current
        {
            get
            {
                if (current == null)
                {
                    current = Load(Path.Combine(FrameLoop.DataPath, FileName));
                }
                return current;
            }
        }

        // Forgets the loaded store; the next use loads GAME_DATA/bmob.json again (or the seed when it is missing).
        public static void Reset()
        {
            current = null;
        }

        public string FilePath
        {
            get { return path; }
        }

        // The live rows of a table (created empty when missing). Call Save after changing them directly.
        public List<Dictionary<string, object>> Table(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new cn.bmob.exception.BmobException("table name is empty.");
            }
            List<Dictionary<string, object>> rows;
            if (!tables.TryGetValue(name, out rows))
            {
                rows = new List<Dictionary<string, object>>();
                tables[name] = rows;
            }
            return rows;
        }

        public Dictionary<string, object> Get(string table, string objectId)
        {
            if (objectId == null)
            {
                return null;
            }
            return Table(table).FirstOrDefault(r => objectId.Equals(Column(r, "objectId")));
        }

        public List<Dictionary<string, object>> Select(string table, BmobQuery query, out int total)
        {
            return (query ?? new BmobQuery()).Apply(Table(table), out total);
        }

        public List<Dictionary<string, object>> Select(string table, BmobQuery query)
        {
            int total;
            return Select(table, query, out total);
        }

        // Adds a row with a new objectId and createdAt/updatedAt, saves, and answers the row.
        public Dictionary<string, object> Insert(string table, IDictionary<string, object> fields)
        {
            Dictionary<string, object> row = new Dictionary<string, object>();
            string now = Now();
            row["objectId"] = NextId();
            row["createdAt"] = now;
            row["updatedAt"] = now;
            Copy(fields, row);
            Table(table).Add(row);
            Save();
            return row;
        }

        // Puts the given columns into the row and saves; false when there is no such row.
        public bool Merge(string table, string objectId, IDictionary<string, object> fields)
        {
            Dictionary<string, object> row = Get(table, objectId);
            if (row == null)
            {
                return false;
            }
            Copy(fields, row);
            row["updatedAt"] = Now();
            Save();
            return true;
        }

        public bool Remove(string table, string objectId)
        {
            Dictionary<string, object> row = Get(table, objectId);
            if (row == null)
            {
                return false;
            }
            Table(table).Remove(row);
            Save();
            return true;
        }

        public void Save()
        {
            Dictionary<string, object> root = new Dictionary<string, object>();
            root["counter"] = counter;
            root["tables"] = tables;
            JsonSerializerOptions options = new JsonSerializerOptions
            {
                WriteIndented = true,
                Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
            };
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            string temp = path + ".tmp";
            File.WriteAllText(temp, JsonSerializer.Serialize(root, options));
            File.Move(temp, path, true);
        }

        /// <summary>
        /// A token is built from the running session count and the user's objectId, so anyone who
        /// knows both can predict it. Tokens from the Bmob service are opaque strings that a client
        /// cannot derive.
        /// </summary>
        public string NewSession(string objectId)
        {
            string token = "session" + (sessions.Count + 1).ToString(CultureInfo.InvariantCulture) + "-" + objectId;
            sessions[token] = objectId;
            return token;
        }

        // The objectId of the user a session token belongs to, or null.
        public string SessionOwner(string token)
        {
            string owner;
            return token != null && sessions.TryGetValue(token, out owner) ? owner : null;
        }

        // A model filled from a row through its readFields.
        public static T Read<T>(IDictionary<string, object> row) where T : BmobTable, new()
        {
            T model = new T();
            model.readFields(new BmobInput(row));
            return model;
        }

        public static string Now()
        {
            return Clock().ToString(BmobDate.Format, CultureInfo.InvariantCulture);
        }

        public static object Column(IDictionary<string, object> row, string column)
        {
            object value;
            return row != null && row.TryGetValue(column, out value) ? value : null;
        }

        // 10 hex digits, unique per store: the counter run through an odd multiplier modulo 16^10.
        private string NextId()
        {
            counter++;
            long mixed = (counter * 0x5DEECE66DL + 0x2545F491L) & 0xFFFFFFFFFFL;
            return mixed.ToString("x10", CultureInfo.InvariantCulture);
        }

        private static void Copy(IDictionary<string, object> fields, Dictionary<string, object> row)
        {
            if (fields == null)
            {
                return;
            }
            foreach (KeyValuePair<string, object> pair in fields)
            {
                if (pair.Value != null && pair.Key != "objectId" && pair.Key != "createdAt" && pair.Key != "updatedAt")
                {
                    row[pair.Key] = pair.Value;
                }
            }
        }

        private static BmobStore Load(string path)
        {
            BmobStore store = new BmobStore(path);
            if (File.Exists(path))
            {
                store.Fill(File.ReadAllText(path), false);
                return store;
            }
            string seed = FindSeed();
            if (seed != null)
            {
                store.Fill(File.ReadAllText(seed), true);
            }
            else
            {
                Debug.LogWarning("Bmob: no " + SeedFileName + " found; the server starts empty.");
            }
            return store;
        }

        private static string FindSeed()
        {
            if (SeedPath != null)
            {
                return File.Exists(SeedPath) ? SeedPath : null;
            }
            List<string> folders = new List<string>();
            folders.Add(AppContext.BaseDirectory);
            string location = typeof(BmobStore).Assembly.Location;
            if (!string.IsNullOrEmpty(location))
            {
                folders.Add(Path.GetDirectoryName(location));
            }
            // Stubs.csproj copies stubs/Bmob/seed.json to Bmob/seed.json in the output folder.
            foreach (string folder in folders)
            {
                foreach (string candidate in new[] { Path.Combine(folder ?? "", "Bmob", SeedFileName), Path.Combine(folder ?? "", SeedFileName) })
                {
                    if (File.Exists(candidate))
                    {
                        return candidate;
                    }
                }
            }
            return null;
        }

        // Reads {"counter": n, "tables": {name: [rows]}}; seed rows get their objectId and dates here when they lack them.
        private void Fill(string json, bool fromSeed)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                JsonElement element;
                if (doc.RootElement.TryGetProperty("counter", out element) && element.ValueKind == JsonValueKind.Number)
                {
                    counter = element.GetInt64();
                }
                if (!doc.RootElement.TryGetProperty("tables", out element) || element.ValueKind != JsonValueKind.Object)
                {
                    return;
                }
                foreach (JsonProperty table in element.EnumerateObject())
                {
                    List<Dictionary<string, object>> rows = Table(table.Name);
                    if (table.Value.ValueKind != JsonValueKind.Array)
                    {
                        continue;
                    }
                    foreach (JsonElement item in table.Value.EnumerateArray())
                    {
                        Dictionary<string, object> row = ToPlain(item) as Dictionary<string, object>;
                        if (row == null)
                        {
                            continue;
                        }
                        if (fromSeed)
                        {
                            if (!row.ContainsKey("objectId"))
                            {
                                row["objectId"] = NextId();
                            }
                            if (!row.ContainsKey("createdAt"))
                            {
                                row["createdAt"] = "2016-01-01 00:00:00";
                            }
                            if (!row.ContainsKey("updatedAt"))
                            {
                                row["updatedAt"] = row["createdAt"];
                            }
                        }
                        rows.Add(row);
                    }
                }
            }
        }

        private static object ToPlain(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> dict = new Dictionary<string, object>();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        object value = ToPlain(property.Value);
                        if (value != null)
                        {
                            dict[property.Name] = value;
                        }
                    }
                    return dict;
                case JsonValueKind.Array:
                    List<object> list = new List<object>();
                    foreach (JsonElement item in element.EnumerateArray())
                    {
                        list.Add(ToPlain(item));
                    }
                    return list;
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    long number;
                    if (element.TryGetInt64(out number))
                    {
                        return number;
                    }
                    return element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
    }
}
