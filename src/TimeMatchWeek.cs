/*
 * Keeps a Text label counting down to the weekly season settlement, refreshed once a second by a
 * coroutine started in Start. The countdown shows only while a role with a match has
 * MatchWeekStart set; otherwise the label is blanked.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class TimeMatchWeek : MonoBehaviour
{
    Text label;

    void Start()
    {
        label = GetComponent<Text>();
        StartCoroutine("CountDisWeekTime");
    }

    /// <summary>
    /// Maps the local day to 1 for Monday through 7 for Sunday.
    /// </summary>
    int ReturnWeeks()
    {
        switch (System.DateTime.Now.DayOfWeek)
        {
            case DayOfWeek.Monday:
                return 1;
            case DayOfWeek.Tuesday:
                return 2;
            case DayOfWeek.Wednesday:
                return 3;
            case DayOfWeek.Thursday:
                return 4;
            case DayOfWeek.Friday:
                return 5;
            case DayOfWeek.Saturday:
                return 6;
            case DayOfWeek.Sunday:
                return 7;
        }
        return 0;
    }

    IEnumerator CountDisWeekTime()
    {
        while (true)
        {
            if (MainData.role != null)
            {
                if (label != null && MainData.role.match != null)
                {
                    if (MainData.role.MatchWeekStart)
                    {
                        var currenttime = DateTime.Now;
                        int days = 0;
                        var weekday = ReturnWeeks();
                        // Counts days to the next Tuesday 00:00: on Wednesday (3) days is 7 - 3 +
                        // 2 = 6, on Tuesday it is 7, and on Monday it is 1.
                        if (weekday >= 2)
                        {
                            days = (7 - weekday) + 2;
                        }
                        else
                        {
                            days = 2 - weekday;
                        }
                        // Subtracting the seconds already gone today leaves the time to that
                        // midnight; Monday 18:00 gives 86400 - 64800 = 21600 seconds.
                        var secondsLeft = days * 24 * 3600 - (currenttime.Hour * 3600 + currenttime.Minute * 60 +
                                                               currenttime.Second);
                        label.text = Lng.GetText("距赛季结算") + GameUtil.FormatTimeDayHHMM(secondsLeft);
                    }
                    else//赛季马上开始时间
                    {
                        label.text = string.Empty;
                    }
                }
                else if (label != null)
                {
                    label.text = string.Empty;
                }
             }
             else
             {
                label.text = string.Empty;
             }
            yield return new WaitForSeconds(1.0f);
        }
    }
}
