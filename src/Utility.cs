/*
 * Static helpers: epoch timestamps, formatting seconds as HH:MM:SS, folding angles into a range,
 * counting digits, a cache of WaitForSeconds objects keyed by duration, and log delegates that
 * point to Unity's Debug methods and can be reassigned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 工具类
/// </summary>
public class Utility
{
    private static Dictionary<float, WaitForSeconds> delayTimes = new Dictionary<float, WaitForSeconds>();
    /// <summary>
    /// 时区，中国为8
    /// </summary>
    public static int timespace = 8;
    /// <summary>
    /// 获取时间戳
    /// </summary>
    /// <param name="bflag"></param>
    /// <returns></returns>
    public static long GetTimeStamp(bool bflag = true)
    {
        // Gives seconds by default and milliseconds when bflag is false; Convert.ToInt64 rounds
        // the fractional part instead of truncating it.
        System.TimeSpan startTime = DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0);
        long ret;
        if (bflag)
            ret = Convert.ToInt64(startTime.TotalSeconds);
        else
            ret = Convert.ToInt64(startTime.TotalMilliseconds);
        return ret;
    }

    /// <summary>
    /// 传入秒获取时分秒格式字符串
    /// </summary>
    public static string GetHMSTypeString(int second)
    {
        // Hours don't wrap at 24: 90061 gives "25:01:01".
        return string.Format("{0:D2}", second / 3600) + ":" + string.Format("{0:D2}", (second % 3600) / 60) + ":" + string.Format("{0:D2}", second % 60);
    }

    /// <summary>
    /// 获取今天零点时间戳，单位秒
    /// </summary>
    /// <returns></returns>
    public static long GetTimeToday(bool bflag = true)
    {
        // Subtracts an epoch set at timespace o'clock from local midnight, so the result matches
        // local midnight in epoch seconds only when the device's offset is timespace hours; the
        // DataBase day counters use it as a key that changes once per local day.
        System.TimeSpan Today = DateTime.Today - new DateTime(1970, 1, 1, timespace, 0, 0);
        long ret;
        if (bflag)
            ret = Convert.ToInt64(Today.TotalSeconds);
        else
            ret = Convert.ToInt64(Today.TotalMilliseconds);
        return ret;
    }

    /// <summary>
    /// 角度正数化，0~359
    /// </summary>
    public static float cover2Angle(float angle)
    {
        if (angle < 0)
        {
            // Only one turn is added: -30 becomes 330, but -400 becomes -40.
            return 360 + angle;
        }
        return angle;
    }

    /// <summary>
    /// 角度小角化，-60~300
    /// </summary>
    public static float cover2SmallAngle(float angle)
    {
        if (angle > 300)
        {
            // 360 becomes 0 and 301 becomes -59; values above 660 stay above 300.
            return angle - 360;
        }
        return angle;
    }

    /// <summary>
    /// 获得传入的数字是几位数
    /// </summary>
    public static int GetCountOfNumber(float num)
    {
        // Divides by 10 until the value is below 1: 123 goes to 12.3, 1.23, 0.123 and gives 3.
        // Values below 10, including zero and negatives, give 1.
        int num_count = 1;
        float divi = 10;
        num /= divi;
        while (num >= 1)
        {
            num_count++;
            num /= divi;
        }
        return num_count;
    }

    /// <summary>
    /// 获取延时
    /// </summary>
    public static WaitForSeconds GetDelayTimes(float delay)
    {
        WaitForSeconds returnObj = null;
        // Keyed by the exact float, so each distinct delay keeps one instance for as long as the
        // dictionary lives.
        if (delayTimes.ContainsKey(delay))
        {
            returnObj = delayTimes[delay];
        }
        else
        {
            returnObj = new WaitForSeconds(delay);
            delayTimes.Add(delay, returnObj);
        }
        return returnObj;
    }

    public static Action<string> Log = Debug.Log;
    public static Action<string> LogError = Debug.LogError;
    public static Action<string> LogWarning = Debug.LogWarning;
}
