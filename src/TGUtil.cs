/*
 * Shared helpers: number parsing that falls back to 0 with a warning, an editor check, inclusive
 * random ranges with weighted picking, a hand-built JSON writer, and parsers for the
 * comma-separated {key=value} and {key>value} text used by tags, items and online config.
 * ParseIAPItems feeds ParseDic, and GetRandomRange backs getWeightItem.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// 数学逻辑model
/// </summary>
[System.Serializable]
public class TGOMathModel
{
    /// <summary>
    /// ParseMathDic stores the matched operator here, and in VALUE the untrimmed text after it.
    /// </summary>
    public string SYMBOL;
    public string VALUE;
}

public class TGUtil
{
    private static TGUtil _instance;
    public static TGUtil Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TGUtil();
            }
            return _instance;
        }
    }

    /// <summary>
    /// 兼容各个平台的解析
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public int ParseInt(string str)
    {
        int re = 0;
        // A failed parse returns 0, the same as a real "0"; only the warning tells them apart.
        if (!int.TryParse(str, out re))
        {
            TGLog.Log_Warning(" 转换int失败 str = " + str);
        }
        return re;
    }
    public float ParseFloat(string str)
    {
        float re = 0;
        // Invariant culture reads "1.99" as 1.99 on any device locale.
        if (!float.TryParse(str, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out re))
        {
            TGLog.Log_Warning(" 转换float失败 str = " + str);
        }
        return re;
    }
    public long ParseLong(string str)
    {
        long re = 0;
        if (!long.TryParse(str, out re))
        {
            TGLog.Log_Warning(" 转换long失败 str = " + str);
        }
        return re;
    }

    public bool IsEditor()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            return true;
        }
        return false;
    }

    private System.Random m_Random = new System.Random();
    /// <summary>
    /// 区间随机数
    /// </summary>
    public int GetRandomRange(int min,int max)
    {
        // Both ends are inclusive: GetRandomRange(1, 6) is Next(6) plus 1, giving 1 to 6; equal
        // bounds always give min.
        return m_Random.Next(max + 1 - min) + min;
    }
    
    /// <summary>
    /// 转化为json
    /// </summary>
    /// <param name="datas"></param>
    /// <param name="jsonName">不用加双斜杠的字段名</param>
    /// <returns></returns>
    public string GetJsonByHashtable(Hashtable datas,List<string> jsonName = null)
    {
        var jsonString = "{";
        bool firstPrint = false;
        // Order follows Hashtable enumeration, which is unspecified. Nested Hashtables recurse
        // with the same jsonName list; names in that list are written unquoted, so count 3 and
        // name a with jsonName [count] give "count":3 and "name":"a".
        foreach (DictionaryEntry data in datas)
        {
            if (!firstPrint)
            {
                firstPrint = true;
            }
            else
            {
                jsonString += ",";
            }

            jsonString += "\"" + data.Key + "\"";
            jsonString += ":";

            if (data.Value.GetType() == typeof(Hashtable))
            {
                jsonString += GetJsonByHashtable((Hashtable)data.Value, jsonName);
            }
            else if (jsonName != null && jsonName.Contains(data.Key.ToString()))
            {
                jsonString += data.Value;
            }
            else
            {
                jsonString += "\"" + data.Value + "\"";
            }
        }
        jsonString += "}";

        return jsonString;
    }
    /// <summary>
    /// 解析 数学逻辑
    /// </summary>
    /// <param name="input">{key=1},{key>1}</param>
    /// <returns></returns>
    public Dictionary<string,TGOMathModel> ParseMathDic(string input)
    {
        Dictionary<string, TGOMathModel> dic = new Dictionary<string, TGOMathModel>();
        if (string.IsNullOrEmpty(input))
        {
            return dic;
        }
        // Two-character operators come first so {x>=2} reads as >= with value 2, not > with value
        // =2; = comes last so != is not split at its =.
        string[] symbols = { ">=", "<=", "!=", ">", "<","="};
        input = input.Trim();
        // Pieces are split on bare commas and must each be wrapped in braces with nothing between
        // them, so values cannot contain commas.
        var lines = input.Split(',');
        foreach (var line in lines)
        {
            string tmp = line;
            tmp = tmp.Substring(1, tmp.Length - 2);
            for (int i = 0; i < symbols.Length; i++)
            {
                // IndexOf above 0 requires a non-empty key; a piece with no operator adds nothing,
                // and a repeated key makes Add throw.
                if (tmp.IndexOf(symbols[i]) > 0)
                {
                    int split = tmp.IndexOf(symbols[i]);
                    string key = tmp.Substring(0, split).Trim();
                    string value = tmp.Substring((split + symbols[i].Length));
                    var model = new TGOMathModel();
                    model.SYMBOL = symbols[i];
                    model.VALUE = value;
                    dic.Add(key, model);
                    break;
                }
            }
        }
        return dic;
    }

    /// <summary>
    /// 解析
    /// </summary>
    /// <param name="input">{key=1},{key=1}</param>
    /// <returns></returns>
    public Dictionary<string, string> ParseDic(string input)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        if (input != null && "" != input.Trim())
        {
            input = input.Trim();
            int startIndex = -1;
            int endIndex = -1;
            // For {a=1},{b=2}, the first pass reads a=1 and cuts to {b=2} by skipping the brace
            // and one separator; the second reads b=2 and stops because its } ends the string. The
            // length endIndex-1 fits only when each pair starts at position 0.
            while ((startIndex = input.IndexOf('{')) >= 0 && (endIndex = input.IndexOf('}')) > 0)
            {
                string temp = input.Substring(startIndex + 1, endIndex - 1);
                // Keys and values are trimmed; a pair without = is skipped, and a repeated key
                // throws.
                if (temp.IndexOf("=") > 0)
                {
                    int split = temp.IndexOf("=");
                    string key = temp.Substring(0, split).Trim();
                    string value = temp.Substring((split + 1)).Trim();
                    dic.Add(key, value);
                }
                if (input.Length == (endIndex + 1))
                {
                    break;
                }
                input = input.Substring(endIndex + 2);
            }
        }
        return dic;
    }

    /// <summary>
    /// 通过权重获取物品，返回物品
    /// </summary>
    /// <returns></returns>
    public string getWeightItem(Dictionary<string, string> dics)
    {
        if (dics == null || dics.Count == 0)
        {
            return "";
        }
        int curVal = 0;
        int weight = 0;
        foreach (var kvp in dics)
        {
            // int.Parse throws on non-numeric weights; weights of 0 or less are left out of the
            // total and can never be picked.
            int tmp = int.Parse(kvp.Value);
            if (tmp > 0)
            {
                weight += tmp;
            }
        }
        if (weight > 0)
        {
            // Cumulative walk: for a=1 and b=3 the total is 4, a draw of 1 picks a, and draws of 2
            // to 4 pick b.
            int temp = GetRandomRange(1, weight);
            foreach (var kvp in dics)
            {
                int tp = int.Parse(kvp.Value);
                if (tp > 0)
                {
                    curVal += tp;
                }
                if (curVal >= temp)
                {
                    return kvp.Key;
                }
            }
        }
        return "";
    }

    public Dictionary<string, string> ParseIAPItems(string input)
    {
        // Null or blank input returns null, not an empty dictionary, so callers must check;
        // otherwise only the ITEM field of the parsed IAPItem is read.
        if (input != null && "" != input.Trim())
        {
            IAPItem model = JsonUtility.FromJson<IAPItem>(input);
            return ParseDic(model.ITEM);
        }
        return null;
    }

    /// <summary>
    /// 获取item数量
    /// </summary>
    /// <returns></returns>
    public int GetItemCount(Dictionary<string,string> dic, string name, int defaultV = 0)
    {
        // A null or empty dictionary, or a null name, returns 0 even when defaultV is given; a
        // missing key or a non-integer count returns defaultV.
        if (dic == null || dic.Count == 0 || name == null)
        {
            return 0;
        }

        string item = string.Empty;
        dic.TryGetValue(name,out item);
        int count;
        if (int.TryParse(item, out count))
        {
            return count;
        }

        return defaultV;
    }
}
