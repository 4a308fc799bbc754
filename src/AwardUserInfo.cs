/*
 * Converts an AwardUserModel into an int id plus the DateTime it was obtained. getDate must be
 * present, and a null model returns null.
 */
using AlvadexTool;
using System;

public class AwardUserInfo
{

    public AwardUserInfo()
    { }

    public int id { get; set; }
    public DateTime getDate { get; set; }

    public static AwardUserInfo GetInfoByModel(AwardUserModel model)
    {
        if (model != null)
        {
            return new AwardUserInfo()
            {
                id = int.Parse(model.id.ToString()),
                getDate = AlvadexTool.Util.GetDateTime(model.getDate.iso)
            };
        }
        return null;
    }
}
