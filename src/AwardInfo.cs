/*
 * Maps an AwardModel to an AwardInfo with an int id and a DateTime end date. A null model returns
 * null.
 */
using UnityEngine;
using AlvadexTool;
using System;

public class AwardInfo
{

    public AwardInfo()
    { }
    public int id { get; set; }
    public string name { get; set; }
    public string content { get; set; }
    public DateTime endDate { get; set; }

    public static AwardInfo GetInfoByModel(AwardModel model)
    {
        if (model != null)
        {
            // endDate.iso is read without a null check, so every model passed in must have an end
            // date.
            return new AwardInfo()
            {
                id = int.Parse(model.id.ToString()),
                name = model.name,
                content = model.content,
                endDate = AlvadexTool.Util.GetDateTime(model.endDate.iso),
            };
        }
        return null;
    }
}
