/*
 * Keeps one in-memory copy of the player's counters, flags and lists. It is loaded from a JSON
 * string in PlayerPrefs on the first GetInstance call and written back by Save. JsonUtility does
 * not serialize Dictionary fields, so each dictionary is mirrored into two private key and value
 * lists. Save fills the lists from the dictionary before writing, and loading rebuilds the
 * dictionary from them and then empties them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TGDUserData
{
    public const string STR_SAVE_KEY = "TGCLocalData";

    public string S_PROMOTION_SHOWTIMES = "";

    public string PROMOTION_S_NOW = "";

    public string PROMOTION_I_LASTBUY = "";
    public string S_CONFIG_AILV = "";
    public int m_Int_DayGapOpen;
    public int m_Int_DayGapInstall;
    public int m_Int_DayN;
    public int m_Int_OpenTimes;
    public int USER_I_DAY_INSTALL;
    public int USER_I_DAY_LASTOPEN;
    public int USER_I_STATUS_SUB;
    public int USER_I_STATUS_REMOVEADS;
    public int USER_I_STATUS_RATE;
    public int USER_I_STATUS_FB_FOLLOW;
    public int USER_I_STATUS_TW_FOLLOW;
    public int USER_I_STATUS_LOGIN;
    public int USER_I_TIMES_OPENDAY;
    public int USER_I_TIMES_OPEN;
    public int USER_I_TIMES_SHARE;
    public int USER_I_TIMES_PLAY;
    public int USER_I_TIMES_IAP;
    public int USER_I_TIMES_VIDEO;
    public int USER_I_TIMES_NGS;
    public float USER_F_AMOUNT_IAP;
    public int USER_I_AILV_EXE_VERSION;
    public int USER_I_AILV_SOCRE;
    public int USER_I_AILV_CONFIG_TYPE;
    public int USER_I_OFFLINE_TIME;
    public int USER_I_REAL_LEVEL;
    public int USER_I_LV;
    public int USER_I_MAX_LV;
    public int USER_I_GAP_NGS;
    public int USER_I_GAP_VIDEO;
    /// <summary>
    /// Rebuilt from the two lists below on load; only those lists reach the JSON.
    /// </summary>
    public Dictionary<string, int> m_Dic_ShowTimes = new Dictionary<string, int>();
    [SerializeField]
    private List<string> m_Dic_ShowTimes_Key = new List<string>();
    [SerializeField]
    private List<int> m_Dic_ShowTimes_Value = new List<int>();
    public string USER_S_INSTANCE_VERSION = "";
    public string USER_S_TOPIC = "";
    public string USER_S_EVENT_ID = "";
    public bool m_Bool_FirstMigrate = true;
    public bool m_Bool_IsNGS;
    public List<TGOPSLoopModel> m_List_EffectiveTime = new List<TGOPSLoopModel>();
    public List<string> m_List_TAG = new List<string>();
    public Dictionary<string, string> m_Dic_MissingOrder = new Dictionary<string, string>();
    [SerializeField]
    private List<string> m_Dic_MissingOrder_Key = new List<string>();
    [SerializeField]
    private List<string> m_Dic_MissingOrder_Value = new List<string>();
    private static TGDUserData m_Instance;
    public static TGDUserData GetInstance()
    {
        if (m_Instance == null)
        {
            m_Instance = JsonUtility.FromJson<TGDUserData>(PlayerPrefs.GetString(STR_SAVE_KEY));
            // If parsing yields null, a fresh instance with the field defaults is used instead.
            m_Instance = m_Instance == null ? new TGDUserData() : m_Instance;

            // Rebuilding happens only here, once, so the lists hold data only between parsing and
            // this step, and again after each Save.
            SetDic(m_Instance.m_Dic_ShowTimes, m_Instance.m_Dic_ShowTimes_Key, m_Instance.m_Dic_ShowTimes_Value);
            SetDic(m_Instance.m_Dic_MissingOrder, m_Instance.m_Dic_MissingOrder_Key, m_Instance.m_Dic_MissingOrder_Value);
        }
        return m_Instance;
    }
    public void Save()
    {
        SaveDic(m_Dic_ShowTimes, m_Dic_ShowTimes_Key, m_Dic_ShowTimes_Value);
        SaveDic(m_Dic_MissingOrder, m_Dic_MissingOrder_Key, m_Dic_MissingOrder_Value);
        // Serializes the singleton returned by GetInstance rather than this.
        PlayerPrefs.SetString(STR_SAVE_KEY, JsonUtility.ToJson(GetInstance()));
    }

    public TGOPSLoopModel GetEffectiveTime(string id)
    {
        // Linear scan that returns the first entry whose id matches, or null when none does.
        for (int i = 0; i < m_List_EffectiveTime.Count; i++)
        {
            if (m_List_EffectiveTime[i].id.Equals(id))
            {
                return m_List_EffectiveTime[i];
            }
        }
        return null;
    }
    private void SaveDic<T1, T2>(Dictionary<T1, T2> dics, List<T1> listKey, List<T2> listValue)
    {
        listKey.Clear();
        listValue.Clear();
        foreach (var item in dics)
        {
            listKey.Add(item.Key);
            listValue.Add(item.Value);
        }
    }
    private static void SetDic<T1, T2>(Dictionary<T1, T2> dics, List<T1> listKey, List<T2> listValue)
    {
        // Lists of different lengths are left as loaded and the dictionary stays empty; the next
        // Save then rewrites both lists from that empty dictionary.
        if (listKey.Count != listValue.Count)
        {
            return;
        }
        for (int i = 0; i < listKey.Count; i++)
        {
            // Dictionary.Add throws on a repeated key, so a save holding the same key twice fails
            // here.
            dics.Add(listKey[i], listValue[i]);
        }
        listKey.Clear();
        listValue.Clear();
    }
}

[Serializable]
public class TGOPSLoopModel
{
    public string id;
    public long startTime;
    public bool isFilter;
}
