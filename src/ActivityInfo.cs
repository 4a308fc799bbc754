/*
 * Converts an ActivityModel into an ActivityInfo with an int id and DateTime bounds. A null model
 * returns null.
 */
using UnityEngine;
using AlvadexTool;
using System;

public class ActivityInfo
{

    public ActivityInfo()
    { }
    public int id { get; set; }
    public string name { get; set; }
    public string content { get; set; }
    public string describe { get; set; }
    public DateTime beginTime { get; set; }
    public DateTime endTime { get; set; }

    public static ActivityInfo GetInfoByModel(ActivityModel model)
    {
        if (model != null)
        {
            ActivityInfo info = new ActivityInfo();
            // The id goes through ToString and then int.Parse, so an id that is not a whole number
            // in Int32 range throws here.
            info.id = int.Parse(model.id.ToString());
            info.name = model.name;
            info.content = model.content;
            info.describe = model.describe;
            // If the begin or end time is missing, the property stays at default(DateTime), which
            // is DateTime.MinValue.
            if (model.beginTime != null) {
                info.beginTime = AlvadexTool.Util.GetDateTime(model.beginTime.iso);
            }
            if (model.endTime != null) {
                info.endTime = AlvadexTool.Util.GetDateTime(model.endTime.iso);
            }
            return info;
        }
        return null;
    }
}
