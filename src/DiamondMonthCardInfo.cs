/*
 * Converts a DiamondMonthCardModel into a DiamondMonthCardInfo holding the card's start, end and
 * last-claim dates, its daily amount and whether a claim is possible. Null yields null.
 */
using UnityEngine;
using System;
using AlvadexTool;

public class DiamondMonthCardInfo
{
    public DiamondMonthCardInfo()
    { }

    public string userName { get; set;}
    public string userNick { get; set; }
    public DateTime startDate { get; set; }
    public DateTime endDate { get; set; }
    public int dayGet { get; set; }
	public DateTime lastGetDate { get; set; }
	public bool isAbleGet { get; set; }

    public static DiamondMonthCardInfo GetInfoByModel(DiamondMonthCardModel model)
    {
        if (model != null)
        {
            DiamondMonthCardInfo info = new DiamondMonthCardInfo();
            info.userName = model.userName;
			// These log lines only print progress markers and the raw ISO strings. They do not
			// affect the result.
			Debug.Log(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>2222");
			Debug.Log ("3333>>>"+model.startDate.iso);
            info.startDate = AlvadexTool.Util.GetDateTime(model.startDate.iso) ;
			Debug.Log ("444>>>"+model.endDate.iso);
			info.endDate = AlvadexTool.Util.GetDateTime(model.endDate.iso) ;
			Debug.Log ("555>>>"+model.endDate.iso);
			info.lastGetDate = AlvadexTool.Util.GetDateTime(model.lastGetDate.iso) ;
			// dayGet and isAbleGet are read through Get() rather than int.Parse. userNick is not
			// set here and stays null.
			info.dayGet = model.dayGet.Get();
			info.isAbleGet = model.isAbleGet.Get();
			Debug.Log(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>4444");
            return info;
        }
        return null;
    }

}
