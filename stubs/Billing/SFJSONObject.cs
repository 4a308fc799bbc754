// Stand-in for the YiJie SDK's SFJSONObject: a parsed JSON object read by key.
using System.Collections;
using LitJson;

public class SFJSONObject
{
    private readonly JsonData data;

    /// <summary>Throws on text that is not JSON.</summary>
    public SFJSONObject(string json)
    {
        data = JsonMapper.ToObject(json);
    }

    /// <summary>
    /// The value under key: a string, int, long, double or bool as written; an object or array as
    /// its JSON text; null when the key is missing.
    /// </summary>
    public object get(string key)
    {
        if (data == null || !data.IsObject || !((IDictionary)data).Contains(key))
        {
            return null;
        }
        JsonData value = data[key];
        if (value == null)
        {
            return null;
        }
        if (value.IsString)
        {
            return (string)value;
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
            return (double)value;
        }
        if (value.IsBoolean)
        {
            return (bool)value;
        }
        return value.ToJson();
    }
}
