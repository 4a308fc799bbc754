using System;
/// <summary>
/// 日期类
/// </summary>
public class TimeUtil
{
    /// <summary>
    /// 计算两个日期的时间间隔差：time2 - time1
    /// </summary>
    /// <param name="DateTime1">日期1</param>
    /// <param name="DateTime2">日期2</param>
    /// <returns></returns>
    public static TimeSpan DateDiff(DateTime DateTime1, DateTime DateTime2)
    {
        TimeSpan ts1 = new TimeSpan(DateTime1.Ticks);
        TimeSpan ts2 = new TimeSpan(DateTime2.Ticks);
        // Duration() makes the gap non-negative, so the order of the two arguments does not
        // matter.
        TimeSpan ts = ts1.Subtract(ts2).Duration();

        string dateDiff = ts.Days.ToString() + "天" + ts.Hours.ToString() + "小时" + ts.Minutes.ToString() + "分钟" + ts.Seconds.ToString() + "秒";
        return ts;
    }

    /// <summary>
    /// 获取某月的最后一天
    /// </summary>
    /// <param name="DtStart"></param>
    /// <returns></returns>
    public static DateTime GetLastDateForMonth(DateTime DtStart)
    {
        // Time of day is dropped, so the result is midnight of the month's last day; a February in
        // a leap year gives the 29th.
        DateTime DateStart = new DateTime(DtStart.Year, DtStart.Month, 1);
        DateTime DateEnd = DateStart.AddMonths(1).AddDays(-1);

        return DateEnd;
    }

    /// <summary>
    /// 判定两个日期是否为同一天
    /// </summary>
    /// <param name="dtmE">日期1</param>
    /// <param name="dtmS">日期2</param>
    /// <returns>同一天返回true，否则返回false</returns>
    public static bool IsInSameDay(DateTime dtmS, DateTime dtmE)
    {
        TimeSpan spStartAndEnd = dtmE - dtmS;
        double days = spStartAndEnd.TotalDays;
        var result = DateDiff(dtmS, dtmE);
        if (dtmS.Date == dtmE.Date)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 判断是否为同一周
    /// </summary>
    /// <param name="dtmS"></param>
    /// <param name="dtmE"></param>
    /// <returns></returns>
    public static bool IsInSameWeek(DateTime dtmS,DateTime dtmE)
    {
        TimeSpan spStartAndEnd = dtmE.Date - dtmS.Date;
        double days = Math.Abs(spStartAndEnd.TotalDays);
        // Sunday is remapped from 0 to 7, so weeks run Monday to Sunday: with the later date on Wednesday
        // (3), a date 2 days earlier is the same week, 3 days earlier is not.
        int weekday = Convert.ToInt32((dtmE > dtmS ? dtmE : dtmS).DayOfWeek);
        if (0 == weekday)
        {
            weekday = 7;
        }
        if ((days >= 7) || (days >= weekday))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 得到当前小时
    /// </summary>
    /// <param name="DtStart"></param>
    /// <param name="hour"></param>
    /// <returns></returns>
    public static DateTime getTodayHour(DateTime DtStart, int hour)
    {
        int year = DtStart.Year;
        int month = DtStart.Month;
        // The result uses the given hour on the day of DtStart and zeroes minutes and seconds.
        return new DateTime(DtStart.Year, DtStart.Month, DtStart.Day, hour, 0, 0);
    }
    /// <summary>
    /// 获取指定日期当天早上六点的时间
    /// </summary>
    /// <param name="dt"></param>
    /// <returns></returns>
    public static DateTime GetTimeTest(DateTime dt)
    {

        // Takes the year, month and day of dt, then builds 06:00:00 of that
        // date.
        string str = dt.ToShortDateString();
        string[] day = str.Split('/');
        int year = dt.Year;
        int month = dt.Month;
        int date = dt.Day;
        DateTime time = new DateTime(year, month, date, 6, 0, 0);

        return time;
    }
}
