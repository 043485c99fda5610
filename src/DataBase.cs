/*
 * Stores string settings in PlayerPrefs under "key_" plus the type, next to a "key_" plus type
 * plus "_s" entry. That entry holds the MD5 hex digest of the value wrapped in iemi on both sides,
 * and ReadConfig returns the value only when the digest matches, otherwise the caller's default.
 * The int and float helpers convert through strings on top of ReadConfig and WriteConfig. Create
 * compares the stored version with the given one and, on a mismatch, calls the overridable
 * MigrateCofig before saving the new version. Two day counters use the same storage.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.Text;

public class DataBase
{
    /// <summary>
    /// 二次加密字符串
    /// </summary>
    protected const string iemi = "SALT_PLACEHOLDER";

    /// <summary>
    /// 版本控制
    /// </summary>
    protected const string TypeVersion = "version";
    protected const string TypeLoginDays = "loginDays";
    protected const string TypeFirstLogin = "firstLogin";

    /// <summary>
    /// Hook that Create calls before the new version is written; it receives the old version
    /// string, which is "null" when no valid version was stored, and does nothing here.
    /// </summary>
    public virtual void MigrateCofig(string dataVersion)
    {
    }

    public virtual void Create(string version)
    {
        string dataVersion = ReadConfig(TypeVersion, "null");
        if (!dataVersion.Equals(version))
        {
            MigrateCofig(dataVersion);
            WriteConfig(TypeVersion, version);
        }
    }

    /// <summary>
    /// 加密
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    private static string md5(string input)
    {
        // Hashes the UTF-8 bytes and renders each of the 16 hash bytes as two lowercase hex
        // digits, giving a 32-character string; the comparison in ReadConfig depends on this exact
        // format.
        MD5 md5 = MD5.Create();
        byte[] inputBytes = Encoding.UTF8.GetBytes(input);
        byte[] hash = md5.ComputeHash(inputBytes);

        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < hash.Length; i++)
        {
            sb.Append(hash[i].ToString("x2"));
        }

        return sb.ToString();
    }

    /// <summary>
    /// 读取
    /// </summary>
    /// <param name="type"></param>
    /// <param name="defaultValue"></param>
    /// <returns></returns>
    public static string ReadConfig(string type, string defaultValue)
    {
        string value = PlayerPrefs.GetString("key_" + type, defaultValue);
        string checkValue = PlayerPrefs.GetString("key_" + type + "_s", "");
        // A value whose check entry is missing, or was changed apart from it, fails here and reads
        // as defaultValue. An absent key also fails, since the empty check string never equals a
        // 32-character digest.
        if (md5(iemi + value + iemi) == checkValue)
        {
            return value;
        }
        return defaultValue;
    }

    /// <summary>
    /// 读取int类型
    /// </summary>
    /// <param name="type"></param>
    /// <param name="defaultValue"></param>
    /// <returns></returns>
    public static int ReadIntConfig(string type, int defaultValue)
    {
        // int.Parse throws if a stored value that passes the check isn't an integer; the default
        // is turned into text so that it comes back out of ReadConfig unchanged when nothing valid
        // is stored.
        return int.Parse(ReadConfig(type, defaultValue + ""));
    }

    /// <summary>
    /// 读取float类型
    /// </summary>
    /// <param name="type"></param>
    /// <param name="defaultValue"></param>
    /// <returns></returns>
    public static float ReadFloatConfig(string type, float defaultValue)
    {
        return float.Parse(ReadConfig(type, defaultValue + ""));
    }

    /// <summary>
    /// 写入
    /// </summary>
    /// <param name="type"></param>
    /// <param name="value"></param>
    public static void WriteConfig(string type, string value)
    {
        // Both entries must be written together; if only one is written, the next read falls back
        // to the default.
        PlayerPrefs.SetString("key_" + type, value);
        PlayerPrefs.SetString("key_" + type + "_s", md5(iemi + value + iemi));
    }

    /// <summary>
    /// 写入float
    /// </summary>
    /// <param name="type"></param>
    /// <param name="value"></param>
    public static void WriteFloatConfig(string type, float value)
    {
        WriteConfig(type, value + "");
    }

    /// <summary>
    /// 写入int
    /// </summary>
    /// <param name="type"></param>
    /// <param name="value"></param>
    public static void WriteIntConfig(string type, int value)
    {
        WriteConfig(type, value + "");
    }

    /// <summary>
    /// 删除
    /// </summary>
    /// <param name="type"></param>
    public static void RemoveConfig(string type)
    {
        PlayerPrefs.DeleteKey("key_" + type);
        PlayerPrefs.DeleteKey("key_" + type + "_s");
    }


    /// <summary>
    /// 计算玩家游戏天数
    /// </summary>
    public static int TotalPlayedDay()
    {
        // Counts distinct days on which this is called: each new day's stamp from
        // Utility.GetTimeToday is appended to a comma list, and the result is the list length, so
        // a list "A,B" plus a new day C becomes "A,B,C" and returns 3.
        string dataStr = ReadConfig(TypeLoginDays, string.Empty);
        string todayStr;
        long todaySp = Utility.GetTimeToday();
        todayStr = todaySp.ToString();

        //是否第一次
        if (dataStr == string.Empty)
        {
            WriteConfig(TypeLoginDays, todayStr);
            // Each newly recorded day resets the login-reward flag through DataMgr.
            DataMgr.Instance.SetTodayIsGotLoginReward(0);
            return 1;
        }

        string[] splitArr = dataStr.Split(new char[] { ',' });
        //是否当天重复调用
        if (dataStr.Contains(todayStr))
        {
            // Contains is a substring test on the whole list; a repeat call on the same day finds
            // its stamp and returns the count without writing.
            return splitArr.Length;
        }

        WriteConfig(TypeLoginDays, dataStr + "," + todayStr);
        DataMgr.Instance.SetTodayIsGotLoginReward(0);
        return splitArr.Length + 1;
    }

    public static int TotalPlayedNaturalDay()
    {
        string dataStr = ReadConfig(TypeFirstLogin, string.Empty);
        if (dataStr == string.Empty)
        {
            dataStr = Utility.GetTimeToday().ToString();
            WriteConfig(TypeFirstLogin, dataStr);
        }
        long firstDay = long.Parse(dataStr);
        // Days are counted inclusively: with first stamp F and today F + 2*86400, the result is
        // 2*86400/86400 + 1 = 3.
        return System.Convert.ToInt32((Utility.GetTimeToday() - firstDay) / 86400 + 1);
    }
}
