// Stand-in for the Bmob cloud SDK's answers, errors, callback delegate and debug JSON (cn.bmob.response, .exception,
// .http, .json), plus the SDK namespaces that the game imports without using anything from them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Encodings.Web;
using System.Text.Json;
using cn.bmob.io;

namespace cn.bmob.exception
{
    public class BmobException : Exception
    {
        public BmobException(string message) : base(message)
        {
        }
    }
}

namespace cn.bmob.http
{
    public delegate void BmobCallback<T>(T response, cn.bmob.exception.BmobException exception);
}

namespace cn.bmob.response
{
    public class QueryCallbackData<T>
    {
        public List<T> results { get; set; }

        // Set when the query asked for Count().
        public BmobInt count { get; set; }
    }

    public class CreateCallbackData
    {
        public string objectId { get; set; }

        public string createdAt { get; set; }

        public override string ToString()
        {
            return "{objectId: " + objectId + ", createdAt: " + createdAt + "}";
        }
    }

    public class UpdateCallbackData
    {
        public string updatedAt { get; set; }

        public override string ToString()
        {
            return "{updatedAt: " + updatedAt + "}";
        }
    }

    public class DeleteCallbackData
    {
        public string msg { get; set; }

        public override string ToString()
        {
            return "{msg: " + msg + "}";
        }
    }

    public class EndPointCallbackData<T>
    {
        public T data { get; set; }

        public override string ToString()
        {
            return cn.bmob.json.JsonAdapter.JSON.ToDebugJsonString(data);
        }
    }

    public class TimeStampCallbackData
    {
        // Seconds since 1970-01-01 UTC.
        public long timestamp { get; set; }

        // The server clock as "yyyy-MM-dd HH:mm:ss".
        public string datetime { get; set; }
    }
}

namespace cn.bmob.json
{
    public class JsonAdapter
    {
        public static readonly JsonAdapter JSON = new JsonAdapter();

        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };

        // A row as the columns its write() puts plus the system columns; other objects by their public members.
        public string ToDebugJsonString(object data)
        {
            return JsonSerializer.Serialize(Plain(data, 0), Options);
        }

        private static object Plain(object value, int depth)
        {
            if (value == null || value is string || value is bool || BmobValues.IsNumber(value))
            {
                return value;
            }
            if (value is BmobInt || value is BmobBoolean || value is DateTime || value is BmobDate || value is BmobFile)
            {
                return BmobValues.ToPlain(value);
            }
            if (depth > 4)
            {
                return value.ToString();
            }
            BmobTable table = value as BmobTable;
            if (table != null)
            {
                Dictionary<string, object> row = new Dictionary<string, object>();
                if (table.objectId != null)
                {
                    row["objectId"] = table.objectId;
                }
                foreach (KeyValuePair<string, object> pair in BmobOutput.Of(table, true))
                {
                    row[pair.Key] = pair.Value;
                }
                return row;
            }
            IDictionary dict = value as IDictionary;
            if (dict != null)
            {
                Dictionary<string, object> result = new Dictionary<string, object>();
                foreach (DictionaryEntry entry in dict)
                {
                    result[Convert.ToString(entry.Key, CultureInfo.InvariantCulture)] = Plain(entry.Value, depth + 1);
                }
                return result;
            }
            IEnumerable list = value as IEnumerable;
            if (list != null)
            {
                List<object> result = new List<object>();
                foreach (object item in list)
                {
                    result.Add(Plain(item, depth + 1));
                }
                return result;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum)
            {
                return value.ToString();
            }
            Dictionary<string, object> members = new Dictionary<string, object>();
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                members[field.Name] = Plain(field.GetValue(value), depth + 1);
            }
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.CanRead && property.GetIndexParameters().Length == 0)
                {
                    try
                    {
                        members[property.Name] = Plain(property.GetValue(value, null), depth + 1);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return members;
        }
    }
}
