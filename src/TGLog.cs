/*
 * Writes tagged lines to the Unity console behind two switches: the static m_IsDebug flag and a
 * game-debug query to EldaRaSDK, which must answer exactly "true". Each public method fixes a tag
 * and a severity, and the output reads "Focus-Unity-<tag> : <text>". The SDK is queried again on
 * every call that gets past the flag.
 */
using UnityEngine;

public class TGLog
{
    /// <summary>
    /// 禁止打印 在线参数会修改
    /// </summary>
    public static bool m_IsDebug = true;

    /// <summary>
    /// sdkdemo 修改
    /// </summary>
    public static bool m_IsTest = false;

    /// <summary>
    /// 防沉迷
    /// </summary>
    /// <param name="str"></param>
    public static void Log_Antiaddiction(string str)
    {
        Log("Antiaddiction", str);
    }
    public static void Log_Event(string str)
    {
        Log("Event", str);
    }
    public static void Log_Strategy(string str)
    {
        Log("Strategy", str);
    }
    /// <summary>
    /// 测试打印 无需上线关闭
    /// </summary>
    /// <param name="str"></param>
    public static void Log_Strategy_Test(string str)
    {
        // Strategy test lines need m_IsTest on top of both checks inside Log.
        if (!m_IsTest)
        {
            return;
        }
        Log("Strategy", str);
    }
    public static void Log_Warning(string str)
    {
        LogWarning("Warning", str);
    }
    public static void Log_Error(string str)
    {
        LogError("Error", str);
    }
    public static void Log_Test(string str)
    {
        Log("Test", str);
    }

    private static void Log(string tag, string str)
    {
        if (!m_IsDebug)
        {
            return;
        }
        // The comparison is exact and case-sensitive, so a reply of "True" suppresses output.
        if (EldaRaSDK.Invoke(TCode.UT_GET_GAME_DEBUG, "").Equals("true"))
        {
            Debug.Log("Focus-Unity-" + tag + " : " + str);
        }
    }

    /// <summary>
    /// LogWarning and LogError apply the same two gates; only the Unity severity differs.
    /// </summary>
    private static void LogWarning(string tag, string str)
    {
        if (!m_IsDebug)
        {
            return;
        }
        if (EldaRaSDK.Invoke(TCode.UT_GET_GAME_DEBUG, "").Equals("true"))
        {
            Debug.LogWarning("Focus-Unity-" + tag + " : " + str);
        }
    }
    private static void LogError(string tag, string str)
    {
        if (!m_IsDebug)
        {
            return;
        }
        if (EldaRaSDK.Invoke(TCode.UT_GET_GAME_DEBUG, "").Equals("true"))
        {
            Debug.LogError("Focus-Unity-" + tag + " : " + str);
        }
    }
}
