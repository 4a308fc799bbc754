/*
 * Turns a CodeModel into a CodeInfo with an int award id, a DateTime end date and a plain bool for
 * whether the code was awarded. Null gives null.
 */
using UnityEngine;
using System;

public class CodeInfo
{
    public CodeInfo()
    { }
    public string code { get; set; }
    public string name { get; set; }
	public int awardId { get; set; }
	public DateTime endDate { get; set; }
	public bool isAwarded { get; set; }

    public static CodeInfo GetInfoByModel(CodeModel model)
    {
        if (model != null)
        {
            // endDate and isAwarded are dereferenced without null checks, so the model must carry
            // both.
            return new CodeInfo()
            {
                code = model.code,
				name = model.name,
				awardId = int.Parse(model.awardId.ToString()),
				endDate = AlvadexTool.Util.GetDateTime(model.endDate.iso),
				isAwarded = model.isAwarded.Get(),
            };
        }
        return null;
    }
}
