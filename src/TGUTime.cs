using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

/// <summary>
/// 获取时间
/// </summary>
[System.Serializable]
public class TGUTimeModel
{
    public string utcTime;
    public string localTime;
    public string offlineTime;
}

public class TGUTime
{
    private static TGUTime _instance;
    /// <summary>
    /// 系统回调
    /// </summary>
    TGUITime iTime;
    /// <summary>
    /// 模拟时间
    /// </summary>
    private long m_SimulationTime = 1613060921;
    private IEnumerator m_SimulationRoutine;

    public static TGUTime Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TGUTime();
            }
            return _instance;
        }
    }

    private TGUTime()
    {
        // Subscribes once when the singleton is first created; events arriving before then are
        // missed.
        EldaRaSDK.CallBack += CallBack;
    }

    private void CallBack(int type, string msg)
    {
        // EV_NETWORK_TIME carries a JSON TGUTimeModel and EV_OFFLINE_TIME a bare offline duration;
        // both are dropped when no listener is set.
        if (type == TCode.EV_NETWORK_TIME)
        {
            if (!string.IsNullOrEmpty(msg) && iTime!=null)
            {
                TGUTimeModel tiModel = JsonUtility.FromJson<TGUTimeModel>(msg);
                long utcTime = TGUtil.Instance.ParseLong(tiModel.utcTime);
                long localTime = TGUtil.Instance.ParseLong(tiModel.localTime);
                int offlineTime = TGUtil.Instance.ParseInt(tiModel.offlineTime);
                iTime.NetworkTime(utcTime, localTime, offlineTime);
            }
        }
        else if (type == TCode.EV_OFFLINE_TIME)
        {
            if (!string.IsNullOrEmpty(msg) && iTime != null)
            {
                int offlineTime = TGUtil.Instance.ParseInt(msg);
                iTime.OfflineTime(offlineTime);
            }
        }
    }

    /// <summary>
    /// 设置监听器
    /// </summary>
    /// <param name="iTime"></param>
    public void SetListener(TGUITime iTime)
    {
        this.iTime = iTime;
    }

    /// <summary>
    /// 服务器的UTC时间 
    /// </summary>
    /// <returns></returns>
    public long GetUTCTime()
    {
        if (TGUtil.Instance.IsEditor())
        {
            // The editor uses the machine's local clock rather than a server time.
            return GetTimestampToLong();
        }
        string time = EldaRaSDK.Invoke(TCode.UT_GET_UTC_TIME, "");
        return TGUtil.Instance.ParseLong(time);
    }


    /// <summary>
    /// 当前的本地时间 
    /// </summary>
    /// <returns></returns>
    public long GetLocalTime()
    {
        if (TGUtil.Instance.IsEditor())
        {
            return GetTimestampToLong();
        }
        string time = EldaRaSDK.Invoke(TCode.UT_GET_LOCAL_TIME, "");
        return TGUtil.Instance.ParseLong(time);
    }


    /// <summary>
    /// 获取当前时间转化为时间戳，单位 秒
    /// </summary>
    /// <returns></returns>
    public long GetTimestampToLong()
    {
        // The epoch is taken in local time so the result matches TimestampToDateTime; both shift
        // with the device time zone.
        DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        TimeSpan toNow = DateTime.Now.Subtract(dtStart);
        return (long)toNow.TotalSeconds;
    }


    /// <summary>
    /// 系统时间：受系统修改时间影响
    /// </summary>
    /// <returns></returns> 
    public int GetSystemTime()
    {
        // Masking the sign bit keeps the value non-negative once TickCount wraps past
        // Int32.MaxValue.
        return System.Environment.TickCount & Int32.MaxValue;
    }

    /// <summary>
    /// 返回当前日期 yyyyMMdd ，可根据时间戳转化。yyyy/MM/dd HH:mm:ss
    /// </summary>
    /// <param name="timestamp"></param>
    /// <returns></returns>
    public int GetCurrentDate(long timestamp = -1)
    {
        string _current = "";
        if (timestamp < 0)
        {
            int month = DateTime.Now.Month;
            int day = DateTime.Now.Day;
            // Builds yyyyMMdd with zero padding, e.g. 2024-03-07 becomes 20240307.
            _current = DateTime.Now.Year + (month < 10 ? "0" + month : "" + month) + (day < 10 ? "0" + day : day + "");
        }
        else
        {
            DateTime time = TimestampToDateTime(timestamp);
            int month = time.Month;
            int day = time.Day;
            _current = time.Year + (month < 10 ? "0" + month : "" + month) + (day < 10 ? "0" + day : day + "");
        }
        return int.Parse(_current);
    }
    /// <summary>
    /// 获取距离开始天数
    /// </summary>
    /// <param name="startDate"></param>
    /// <param name="timestamp"></param>
    /// <returns></returns>
    public int GetDistanceDay(int startDate, long timestamp = -1)
    {
        // Turns yyyyMMdd into yyyy-MM-dd before parsing; input must be exactly eight digits.
        DateTime startTime = Convert.ToDateTime((startDate + "").Insert(4, "-").Insert(7, "-"));
        DateTime nowTime;
        if (timestamp < 0)
        {
            nowTime = DateTime.Now;
        }
        else
        {
            nowTime = TimestampToDateTime(timestamp);
        }
        // Whole days since the start date's midnight: 0 all through the start day, 1 the day after.
        return (int)(nowTime - startTime).TotalDays;
    }

    /// <summary>
    /// 将时间戳换算成星期几
    /// </summary>
    public int ToWeek(long timestamp)
    {
        DateTime time = TimestampToDateTime(timestamp);
        // DayOfWeek counts Sunday as 0; it is mapped to 7 so the week runs Monday 1 to Sunday 7.
        int weekId = int.Parse(time.DayOfWeek.ToString("d"));
        if (weekId == 0)
        {
            weekId = 7;
        }
        return weekId;
    }

    /// <summary>
    /// 将时间戳转化始为 时
    /// </summary>
    public int ToHour(long timestamp)
    {
        DateTime time = TimestampToDateTime(timestamp);
        return time.Hour;
    }

    /// <summary>
    /// 将 星期几 和 时 转化始为 时间戳
    /// </summary>
    /// <param name="timestamp">当前时间戳</param>
    /// <param name="week"></param>
    /// <param name="hour"></param>
    /// <returns></returns>
    public long GetTimeStampByWeekAndHour(long timestamp, int week, int hour)
    {
        bool needAddDay = false;
        DateTime dt = TimestampToDateTime(timestamp);
        // week uses ToWeek's 1 to 7 scale, Monday to Sunday, so Sunday 7 on a Sunday is that day.
        int dayStep = week - ToWeek(timestamp);
        dt = dt.AddDays(dayStep);
        // An hour of 24 or more is treated as midnight of the following day; e.g. 24 gives 00:00
        // plus 86400 s.
        if (hour >= 24)
        {
            hour = 0;
            needAddDay = true;
        }
        DateTime targetTime = DateTime.ParseExact(
            dt.ToString("yyyy-MM-dd") + (hour > 9 ? " " + hour : " 0" + hour) + ":00:00",
            "yyyy-MM-dd HH:mm:ss",
            CultureInfo.InvariantCulture);
        long targetTimeStamp = DateTimeToTimestamp(targetTime);
        if (!needAddDay)
        {
            return targetTimeStamp;
        }
        else
        {
            return targetTimeStamp + 86400;
        }
    }

    /// <summary>
    /// 将时间戳换算为时间
    /// </summary>
    public DateTime TimestampToDateTime(long timestamp)
    {
        DateTime start = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        return start.AddSeconds(timestamp);
    }

    /// <summary>
    /// 将时间换算为时间戳
    /// </summary>
    public long DateTimeToTimestamp(DateTime time)
    {
        DateTime start = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        TimeSpan toNow = time.Subtract(start);
        return (long)toNow.TotalSeconds;
    }

    /// <summary>
    /// 将yyyyMMdd时间转换为时间戳
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public long DataToTimestamp(string data)
    {
        DateTime dtStart = DateTime.ParseExact(data, "yyyyMMdd", CultureInfo.CurrentCulture);
        return DateTimeToTimestamp(dtStart);
    }

    public string TimestampToDateString(long timestamp)
    {
        DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        return dtStart.AddSeconds(timestamp).ToString("yyyy/MM/dd HH:mm:ss");
    }

    /// <summary>
    /// 获取模拟时间 秒
    /// </summary>
    /// <returns></returns>
    public long GetSimulationTime()
    {
        // The first call starts the one coroutine that advances the value each elapsed second.
        if (m_SimulationRoutine == null)
        {
            m_SimulationRoutine = SimulationTime();
            EldaRaSDK.GetInstance().StartCoroutine(m_SimulationRoutine);
        }
        return m_SimulationTime;
    }

    public IEnumerator SimulationTime()
    {
        while (true)
        {
            yield return new WaitForSeconds(1f);
            m_SimulationTime++;
        }
    }

}
