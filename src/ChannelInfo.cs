/*
 * Holds per-channel settings. GetInfoByModel parses a ChannelModel into typed values, and two
 * static helpers parse comma-separated strings, one into an RGBA Vector4 and one into a list of
 * ints. textColor and showDays are stored as raw strings; the helpers turn strings of that
 * comma-separated form into typed values.
 */
using System;
using AlvadexTool;
using UnityEngine;
using System.Collections.Generic;

public class ChannelInfo {

    public ChannelInfo()
	{	}

	public int channelId { get; set; }

	public string channelName { get; set; }    


    public DateTime endTime { get; set; }
    public DateTime beginTime { get; set; }

    public bool isBlackApk { get; set; }

    public int payPoint1 { get; set; }
    public int payPoint2 { get; set; }
    public int payPoint3 { get; set; }
    public int payPoint4 { get; set; }
    public int payPoint5 { get; set; }
    public int payPoint6 { get; set; }
    public int payPoint7 { get; set; }

    public string textColor { get; set; }

    public int showPos { get; set; }
    public string showDays { get; set; }

    public static ChannelInfo GetInfoByModel(ChannelModel model)
    {
        if (model != null)
        {
            ChannelInfo info = new ChannelInfo();
            info.channelName = model.channelName;
            // Each numeric field is converted with ToString then int.Parse, so one bad value
            // throws and no ChannelInfo is returned.
            info.channelId = int.Parse(model.channelId.ToString());
            info.payPoint1 = int.Parse(model.payPoint1.ToString());
            info.payPoint2 = int.Parse(model.payPoint2.ToString());
            info.payPoint3 = int.Parse(model.payPoint3.ToString());
            info.payPoint4 = int.Parse(model.payPoint4.ToString());
            info.payPoint5 = int.Parse(model.payPoint5.ToString());
            info.payPoint6 = int.Parse(model.payPoint6.ToString());
            info.payPoint7 = int.Parse(model.payPoint7.ToString());
            info.isBlackApk = model.isBlackApk.Get();

            info.textColor = model.textColor;

            info.showPos = int.Parse(model.showPos.ToString());
            info.showDays = model.showDays;

            // An absent begin or end time leaves that property at DateTime.MinValue.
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

    /// <summary>
    /// Expects exactly four comma-separated integers. Each is divided by 255 and capped at 1, so
    /// "255,128,0,300" gives (1, 0.502, 0, 1). Negative values are not raised to 0.
    /// </summary>
    public static Vector4 getTextColor(string strColor) {

        Vector4 v = Vector4.zero;

        if (!string.IsNullOrEmpty(strColor)) {
            string[] strs = strColor.Split(','); 
            List<int> values = new List<int>();
            for (var i = 0; i < strs.Length; i++) {
                // A part that is not an integer, including the empty part in "1,,2", throws
                // FormatException.
                int value = int.Parse(strs[i]);
                values.Add(value);
            }
            // Any count other than four, such as the three-part "255,0,0", falls through and
            // returns Vector4.zero.
            if (values.Count == 4) {
                float c1 = Mathf.Min(values[0]/255.0f,1.0f);
                float c2 = Mathf.Min(values[1] / 255.0f, 1.0f);
                float c3 = Mathf.Min(values[2] / 255.0f, 1.0f);
                float c4 = Mathf.Min(values[3] / 255.0f, 1.0f);

                v = new Vector4(c1,c2,c3,c4);
            }
        }
        return v;
    }

    /// <summary>
    /// Splits "1,3,5" into [1, 3, 5]. Null or empty input gives an empty list, and a non-integer
    /// part throws.
    /// </summary>
    public static List<int> GetShowDaysList(string strDays) {
        List<int> values = new List<int>();
        if (!string.IsNullOrEmpty(strDays))
        {
            string[] strs = strDays.Split(',');           
            for (var i = 0; i < strs.Length; i++)
            {
                int value = int.Parse(strs[i]);
                values.Add(value);
            } 
             
        }
        return values;
    }
}
