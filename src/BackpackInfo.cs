/*
 * Holds one backpack entry (owner username, item id, count) converted from a BackpackModel, and
 * can duplicate an entry.
 */
using UnityEngine;
using AlvadexTool;

public class BackpackInfo
{

    public BackpackInfo()
    { }

    public string username { get; set; }

    public int id { get; set; }

    public int count { get; set; }

    public static BackpackInfo GetInfoByModel(BackpackModel model)
    {
        if (model != null)
        {
            // Both id and count pass through int.Parse, so text outside Int32 range throws.
            return new BackpackInfo()
            {
                id = int.Parse(model.id.ToString()),
                username = model.username,
                count = int.Parse(model.count.ToString())
            };
        }
        return null;
    }
    /// <summary>
    /// 深拷贝
    /// </summary>
    /// <param name="info"></param>
    /// <returns></returns>
    public static BackpackInfo Copy(BackpackInfo info)
    {
        // Every field is an int or a string, so the copy shares nothing mutable with info. info
        // must not be null.
        return new BackpackInfo()
        {
            id = info.id,
            username = info.username,
            count = info.count
        };
    }
}
