/*
 * Turns game milestones into key-value tables and posts them as JSON through TGUInvoke._GaEvent.
 * These milestones are level start, end and retries, resource gains and spends, operation
 * displays, and named process steps. After every post it re-checks the configured adjust models
 * and fires their tokens when their conditions hold. Init hooks the SDK callback to add up
 * milliseconds spent away from the app or in a video; lvStart resets that total and lvComplete
 * subtracts it from the level duration. Resource events store the last balance per type in
 * TGStorage, which resReport reads back and reports one type per frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TGDEvent
{
    private static TGDEvent _instance;
    public static TGDEvent Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TGDEvent();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Each call adds another handler to EldaRaSDK.CallBack, so calling Init twice would count
    /// every gap twice; call it once before levels start.
    /// </summary>
    public void Init()
    {
        EldaRaSDK.CallBack += (type, msg) =>
        {
            // EV_KEY_HOME/EV_KEY_HOME_RESUME bracket time away from the app and
            // EV_VIDEO_START/EV_VIDEO_COMPLTE bracket video playback; both gaps are subtracted from
            // level time.
            if (type == TCode.EV_KEY_HOME)
            {
                m_HomeTime = Environment.TickCount;
            }
            else if (type == TCode.EV_KEY_HOME_RESUME)
            {
                // A resume with no recorded press (tick 0) adds nothing, and clearing the tick
                // stops a repeated resume from counting twice; a press at 20000 and a resume at
                // 35000 add 15000 ms.
                if (m_HomeTime != 0)
                {
                    long gap_time = Environment.TickCount - m_HomeTime;
                    m_GapTime += gap_time;
                    m_HomeTime = 0;
                    TGLog.Log_Event(" 离线间隔时间 = " + gap_time);
                }
            }

            if (type == TCode.EV_VIDEO_START)
            {
                m_VideoTime = Environment.TickCount;
            }
            else if (type == TCode.EV_VIDEO_COMPLTE)
            {
                // Only one video is tracked at a time: a second start before completion overwrites
                // m_VideoTime, so only the last video's span is counted.
                if (m_VideoTime != 0)
                {
                    long gap_time = Environment.TickCount - m_VideoTime;
                    m_GapTime += gap_time;
                    m_VideoTime = 0;
                    TGLog.Log_Event(" 播放视频间隔时间 = " + gap_time);
                }
            }
        };
    }
    const string USER_I_RES_ = "res_";
    private long m_StartLevelTime;
    private long m_HomeTime;
    private long m_VideoTime;
    /// <summary>
    /// Milliseconds to leave out of the level duration, summed from home and video gaps since the
    /// last lvStart.
    /// </summary>
    private long m_GapTime;
    /// <summary>
    /// Posts the event before resetting the timers, so a gap still open from an earlier level, such
    /// as an unmatched home press, is dropped rather than carried over.
    /// </summary>
    public void lvStart(int lv, Hashtable extraSets = null)
    {
        Hashtable table = new Hashtable();
        table.Add("event_id", "lvStart");
        table.Add("lv", lv);
        postEvent(table, extraSets);

        m_StartLevelTime = Environment.TickCount;
        m_HomeTime = 0;
        m_VideoTime = 0;
        m_GapTime = 0;
    }

    public void lvFailed(int lv, Hashtable extraSets = null)
    {
        Hashtable table = new Hashtable();
        table.Add("event_id", "lvFailed");
        table.Add("lv", lv);
        postEvent(table, extraSets);
    }

    public void lvRevive(int lv, Hashtable extraSets = null)
    {
        Hashtable table = new Hashtable();
        table.Add("event_id", "lvRevive");
        table.Add("lv", lv);
        postEvent(table, extraSets);
    }
    public void lvRestart(int lv, Hashtable extraSets = null)
    {
        Hashtable table = new Hashtable();
        table.Add("event_id", "lvRestart");
        table.Add("lv", lv);
        postEvent(table, extraSets);
    }

    public void lvQuit(int lv, Hashtable extraSets = null)
    {
        Hashtable table = new Hashtable();
        table.Add("event_id", "lvQuit");
        table.Add("lv", lv);
        postEvent(table, extraSets);
    }
    public void lvComplete(int lv, Hashtable extraSets = null)
    {
        Hashtable table = new Hashtable();
        table.Add("event_id", "lvComplete");
        table.Add("lv", lv);
        // Example: lvStart at tick 10000, a 15000 ms gap and completion at 70000 give (60000 -
        // 15000) / 1000 = 45; integer division truncates, so 45999 ms also reports 45.
        long cost_time = Environment.TickCount - m_StartLevelTime;
        cost_time -= m_GapTime;
        cost_time /= 1000;
        table.Add("cost_time", cost_time + "");

        TGLog.Log_Event(" lvComplete间隔时间 = " + cost_time);

        postEvent(table, extraSets);

        // The play counter changes only in memory here; it reaches PlayerPrefs only when
        // TGDUserData.Save runs.
        TGDUserData.GetInstance().USER_I_TIMES_PLAY++;
    }

    /// <summary>
    /// EventName becomes the event_id itself and EventProcess is sent as node, so each process gets
    /// its own event name.
    /// </summary>
    public void processOn(string EventName, string EventProcess, Hashtable extraSets = null)
    {
        Hashtable table = new Hashtable();
        table.Add("event_id", EventName);
        table.Add("node", EventProcess);
        postEvent(table, extraSets);
    }

    public void resGet(TGCResGetFrom ResGetFrom, TGCResType ResType, int Count, int LastCount, Hashtable extraSets = null)
    {
        Hashtable table = new Hashtable();
        table.Add("event_id", "resGet");
        table.Add("node", ResGetFrom.ToString());
        table.Add("type", ResType.ToString());
        // Mathf.Abs drops the sign, so a Count of -5 and of 5 both report 5; the direction comes
        // from the event_id, not the sign.
        table.Add("value", Mathf.Abs(Count));
        table.Add("lvplant", Mathf.Abs(LastCount));
        postEvent(table, extraSets);

        SaveResLastCount(ResType.ToString(), Mathf.Abs(LastCount));
    }

    public void resUse(TGCResUseTo ResUseTo, TGCResType ResType, int Count, int LastCount, Hashtable extraSets = null)
    {
        Hashtable table = new Hashtable();
        table.Add("event_id", "resUse");
        table.Add("node", ResUseTo.ToString());
        table.Add("type", ResType.ToString());
        table.Add("value", Mathf.Abs(Count));
        table.Add("lvplant", Mathf.Abs(LastCount));
        postEvent(table, extraSets);

        SaveResLastCount(ResType.ToString(), Mathf.Abs(LastCount));
    }
     /// <summary>
     /// 进入游戏or游戏退出的时候调
     /// </summary>
     /// <param name="resNames"></param>
    public void resReport(string resNames)
    {
        if (string.IsNullOrEmpty(resNames))
        {
            return;
        }
        // The coroutine runs on the EldaRaSDK instance, so the reports continue across frames only
        // while that object stays active.
        EldaRaSDK.GetInstance().StartCoroutine(IEResUpdate(resNames));
    }

    private IEnumerator IEResUpdate(string resNames)
    {
        // Names are used exactly as split, so spaces around commas stay in the type and the
        // storage key: "a, b" looks up "res_ b".
        var strs = resNames.Split(',');
        for (int i = 0; i < strs.Length; i++)
        {
            // Yielding first spreads the posts one per frame, and none is sent in the frame where
            // resReport was called.
            yield return null;
            string name = strs[i];
            Hashtable table = new Hashtable();
            table.Add("event_id", "resReport");
            table.Add("type", name);

            int lastCount = GetResLastCount(name);
            table.Add("lvplant", lastCount);
            postEvent(table, null);
        }
    }

    public void OPSShow(string opsType, string opsId, string node)
    {
        Hashtable table = new Hashtable();
        table.Add("event_id", "OPS_SHOW");
        table.Add("ops_type", opsType);
        table.Add("ops_id", opsId);
        table.Add("node", node);
        postEvent(table, null);
    }


    public void OPSClick(string opsType, string opsId, string node)
    {
        Hashtable table = new Hashtable();
        table.Add("event_id", "OPS_CLICK");
        table.Add("ops_type", opsType);
        table.Add("ops_id", opsId);
        table.Add("node", node);
        postEvent(table, null);
    }

    public void OPSClickSuc(string opsType, string opsId, string node)
    {
        Hashtable table = new Hashtable();
        table.Add("event_id", "OPS_CLICK_SUC");
        table.Add("ops_type", opsType);
        table.Add("ops_id", opsId);
        table.Add("node", node);
        postEvent(table, null);
    }

    /// <summary>
    /// Sends the tag straight to both tracking calls, with no table, no persona data and no
    /// AutoPostEvent pass.
    /// </summary>
    public void PostTagEvent(string tag)
    {
        TGUInvoke.Instance._GaAdjustEvent(tag);
        TGUInvoke.Instance._GaFirebaseEvent(tag);
    }

    /// <summary>
    /// Extras are added with Hashtable.Add, which throws on a duplicate key, so extraSets must not
    /// reuse event_id or any other key the calling method has already set.
    /// </summary>
    private void postEvent(Hashtable ht, Hashtable extraSets = null)
    {
        if (extraSets != null)
        {
            foreach (DictionaryEntry pair in extraSets)
            {
                ht.Add(pair.Key, pair.Value);
            }
        }
        Hashtable retValue = TGOPersona.Instance.InsertUserData(ht);
        string msg = TGUtil.Instance.GetJsonByHashtable(retValue, null);
        TGUInvoke.Instance._GaEvent(msg);

        //进行分析
        AutoPostEvent();
    }
    /// <summary>
    /// Runs after every posted event and re-evaluates every adjust model against TGOPersona's
    /// current state; a model that is not marked once fires again on each event while its condition
    /// holds.
    /// </summary>
    private void AutoPostEvent()
    {
        List<TGOAdjustModel> list = TGOPStrategy.Instance.GetAdjustList();
        for (int i = 0; i < list.Count; i++)
        {
            TGOAdjustModel model = list[i];
            string condition = model.CONDITION;
            string token = model.TOKEN;
            string once = model.ONCE;
            if (string.IsNullOrEmpty(condition) || string.IsNullOrEmpty(token))
            {
                continue;
            }

            // Only the exact, case-sensitive text YES makes a model fire once; any other value,
            // including yes, makes it repeat.
            if (!string.IsNullOrEmpty(once) && once.Equals("YES"))
            {
                //保存当前事件一次
                int value = TGStorage.Instance.GetInt(token, 0);
                // The sent flag lives in TGStorage under the token itself as the key, so it
                // survives restarts; a value of 1 means the token was already sent.
                if (value != 1)
                {
                    //还没有发送 进行判断
                    bool isShow = TGOPersona.Instance.AnalyzingCondition(condition);
                    if (isShow)
                    {
                        //发送一次后进行记录
                        TGUInvoke.Instance._GaAdjustEvent(token);

                        condition = condition.Replace("=", "_");
                        // The name passed to _GaFirebaseEvent swaps = for _ and drops the first
                        // and last characters, so "[lv=5]" becomes "lv_5"; a condition shorter
                        // than two characters makes Substring throw.
                        string eventTokenFire = condition.Substring(1, condition.Length - 2);
                        TGUInvoke.Instance._GaFirebaseEvent(eventTokenFire);

                        TGStorage.Instance.SetInt(token, 1);
                    }
                }
            }
            else
            {
                bool isShow = TGOPersona.Instance.AnalyzingCondition(condition);
                if (isShow)
                {
                    TGUInvoke.Instance._GaAdjustEvent(token);

                    condition = condition.Replace("=", "_");
                    string eventTokenFire = condition.Substring(1, condition.Length - 2);
                    TGUInvoke.Instance._GaFirebaseEvent(eventTokenFire);
                }
            }
        }
    }
    private void SaveResLastCount(string resName, int value)
    {
        TGStorage.Instance.SetInt(USER_I_RES_ + resName, value);
    }

    public int GetResLastCount(string resName)
    {
        return TGStorage.Instance.GetInt(USER_I_RES_ + resName, 0);
    }
}
