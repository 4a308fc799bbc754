/*
 * Builds an ActivityUserInfo from an ActivityUserModel, parsing the activity id to int and
 * lastTime to DateTime. A null model yields null.
 */
using AlvadexTool;
using System;

public class ActivityUserInfo
{

    public ActivityUserInfo()
    { }
    public int activityId { get; set; }
    public string name { get; set; }
    public string itemsGot { get; set; }
    public DateTime lastTime { get; set; }

    public static ActivityUserInfo GetInfoByModel(ActivityUserModel model)
    {
        if (model != null)
        {
            // lastTime.iso is read without a null check, so every model passed in must carry
            // lastTime.
            return new ActivityUserInfo()
            {
                activityId = int.Parse(model.activityId.ToString()),
                name = model.name,
                itemsGot = model.itemsGot,
				lastTime=AlvadexTool.Util.GetDateTime(model.lastTime.iso)
            };
        }
        return null;
    }
}
