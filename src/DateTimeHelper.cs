/*
 * Finds the next daily occurrence among a list of hour/minute/second times and converts between
 * DateTime values and epoch-based timestamps. FindNextDate turns each time into seconds of the day
 * and Cross compares against its result. The callback overload of GetTimeStamp requests a
 * timestamp over the network, or passes null when offline.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Text;

public static class DateTimeHelper
{
    public static bool Cross(DateTime cur, DateTime old, List<int[]> times)
    {
        // True while cur is still earlier than the next scheduled time after old.
        DateTime time = FindNextDate(old, times);

        return DateTime.Compare(cur, time) < 0;
    }

    public static DateTime FindNextDate(DateTime old, List<int[]> times)
    {
        List<long> all = new List<long>();

        int[] t;
        for (int i = 0, iMax = times.Count; i < iMax; ++i)
        {
            t = times[i];
            all.Add(t[0] * 3600 + t[1] * 60 + t[2]);
        }

        long curTime = old.Hour * 3600 + old.Minute * 60 + old.Second;
        int nextIndex = -1;
        // Takes the first entry later than old's time of day, so times must be in ascending order;
        // an empty list throws at times[nextIndex].
        for (int i = 0, iMax = all.Count; i < iMax; ++i)
        {
            if (curTime < all[i])
            {
                nextIndex = i;
                break;
            }
        }

        bool isTomorrow = false;
        // With times {8:00, 20:00} and old at 21:30, no entry is later, so 8:00 on the following
        // day is used.
        if (nextIndex == -1)
        {
            nextIndex = 0;
            isTomorrow = true;
        }
        t = times[nextIndex];
        DateTime time = new DateTime(old.Year, old.Month, old.Day, t[0], t[1], t[2]);

        if (isTomorrow)
        {
            time = time.AddDays(1);
        }

        // Moves the result forward a day at a time until it is no longer earlier than old.
        while (DateTime.Compare(time, old) < 0)
        {
            time = time.AddDays(1);
        }

        return time;
    }

    /// <summary>
    /// Gets the unix timestamp of the datetime
    /// </summary>
    /// <returns>The unix timestamp.</returns>
    public static string GetTimeStamp(DateTime dt)
    {
        return Math.Round((dt - TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1))).TotalSeconds).ToString();
    }

    /// <summary>
    /// Gets the world datetime using the timestamp from server
    /// </summary>
    /// <returns>The world date.</returns>
    /// <param name="timeStamp">Time stamp.</param>
    public static DateTime GetWorldDate(string timeStamp)
    {
        string stamp = timeStamp;
        if (string.IsNullOrEmpty(stamp))
        {
            stamp = "0";
        }

        StringBuilder sb = new StringBuilder(stamp);
        // Right-pads with zeros to 17 digits and reads the result as ticks, so "1500000000"
        // becomes 15000000000000000 ticks, or 1,500,000,000 seconds.
        while (sb.Length < 17)
        {
            sb.Append("0");
        }
        long ticks = long.Parse(sb.ToString());
        TimeSpan ts = new TimeSpan(ticks);
        return TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1)).Add(ts);
    }

    /// <summary>
    /// Gets the time stamp information
    /// </summary>
    public static void GetTimeStamp(Action<string> setTimeStamp)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            if (setTimeStamp != null)
            {
                // Null tells the caller that no timestamp could be fetched.
                setTimeStamp(null);
            }
            
            return;
        }

        LogicHelper.WaitOneFrame(()=>
        {
            LogicHelper.WWWForTimeOut("http://www.hko.gov.hk/cgi-bin/gts/time5a.pr?a=1", 1500, setTimeStamp);
        });
    }
}
