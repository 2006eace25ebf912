using System;

/// <summary>
/// Clock and time-format helpers. SystemTime is Unix time in seconds; SystemDay is today's local
/// date as yyyyMMdd (HuiJi_Detail cuts it into year, month and day).
/// </summary>
public static class GameUtil
{
    public static double SystemTime()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000.0;
    }

    public static int SystemDay()
    {
        DateTime now = DateTime.Now;
        return now.Year * 10000 + now.Month * 100 + now.Day;
    }

    /// <summary>
    /// 3725 gives "01:02:05"; hours are not capped at 24.
    /// </summary>
    public static string FormatTimeHHMMSS(int seconds)
    {
        return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
    }

    /// <summary>
    /// A countdown as "1时2分5秒"; a count that has run past zero shows as zero.
    /// </summary>
    public static string FormatTime时分秒(int seconds)
    {
        seconds = Math.Max(seconds, 0);
        return seconds / 3600 + Lng.GetText("时") + seconds / 60 % 60 + Lng.GetText("分") + seconds % 60 + Lng.GetText("秒");
    }

    /// <summary>
    /// 90061 gives "1天 01:01".
    /// </summary>
    public static string FormatTimeDayHHMM(int seconds)
    {
        return seconds / 86400 + Lng.GetText("天") + string.Format(" {0:00}:{1:00}", seconds / 3600 % 24, seconds / 60 % 60);
    }
}
