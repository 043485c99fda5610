/*
 * Wraps one configured operations item chosen for a named node and runs what happens when it is
 * shown or clicked. ActionShow first records a start entry for looping items in TGDUserData's
 * m_List_EffectiveTime, then logs a show event or, for the ngs style, registers a TGUCallback
 * listener and asks TGUInvoke to show the ad. ActionClick does the same for rewarded video and
 * in-app purchase. Results come back as string messages to the registered lambdas, which remove
 * their listener on a final message and report to the caller's delegate. GetEndTime reads the same
 * start entry to give the time left.
 */
using System.Collections.Generic;
using UnityEngine;

public class TGOPSItem
{
    /// <summary>
    /// Node this item was picked for. It is passed with every event, ad call and Hit, so one model
    /// shown at two nodes is counted per node.
    /// </summary>
    public string m_Node;
    /// <summary>
    /// Config row wrapped by this item; SetItems writes into it, so the change is seen by every
    /// holder of the same model object.
    /// </summary>
    public TGOPSItemModel m_TGOPSItemModel;

    public TGOPSItem(string node, TGOPSItemModel model)
    {
        this.m_Node = node;
        this.m_TGOPSItemModel = model;
        // The constructor writes the node onto the shared config model, so a later item built from
        // the same model for a different node overwrites it; ActionShow and NgsCallback read the
        // item's own m_Node.
        this.m_TGOPSItemModel.NODE = node;
    }

    /// <summary>
    /// ITEM is turned into key/value pairs by TGUtil.ParseDic; null means there is no model, not an
    /// empty ITEM.
    /// </summary>
    public Dictionary<string, string> GetItems()
    {
        if (this.m_TGOPSItemModel == null)
        {
            return null;
        }
        return TGUtil.Instance.ParseDic(m_TGOPSItemModel.ITEM);
    }

    /// <summary>
    /// Same as GetItems but over the INFO field.
    /// </summary>
    public Dictionary<string, string> GetInfos()
    {
        if (m_TGOPSItemModel == null)
        {
            return null;
        }
        return TGUtil.Instance.ParseDic(m_TGOPSItemModel.INFO);
    }

    public void SaveExtraParams(string key, string value)
    {

    }

    /// <summary>
    /// 获取结束时间 剩余秒数，-1 表示无结束时间
    /// </summary>
    public long GetEndTime()
    {
        // Items without a loop type have no countdown.
        if (string.IsNullOrEmpty(m_TGOPSItemModel.LOOP_TYPE))
        {
            return -1;
        }
        string id = m_TGOPSItemModel.ID;
        // The entry is created by InitOPSEffectiveTime on first show and moved by
        // TGOPSNode.SetffectiveTime; no entry means the item has not been shown yet, so -1.
        TGOPSLoopModel loopModel = TGDUserData.GetInstance().GetEffectiveTime(id);

        if (loopModel == null)
        {
            return -1;
        }
        // isFilter is set once the item has expired with no loop time, and such an item also
        // reports no end.
        if (loopModel.isFilter)
        {
            return -1;
        }
        long current = TGUTime.Instance.GetUTCTime();

        long endTime = -1;
        if (m_TGOPSItemModel.LOOP_TYPE.Equals(TGCOPSLoopType.Normal.ToString()))
        {
            //TIME
            int timeEnd = TGUtil.Instance.ParseInt(m_TGOPSItemModel.TIME);
            // Normal: TIME is the active span after startTime. Example: startTime 1000, TIME 600,
            // now 1300 gives 600 + 1000 - 1300 = 300 left.
            endTime = (loopModel.startTime + timeEnd) - current;
        }
        else if (m_TGOPSItemModel.LOOP_TYPE.Equals(TGCOPSLoopType.Weekly.ToString()))
        {
            //TIME_START
            string[] tss = m_TGOPSItemModel.TIME_START.Split(new char[] { '-' });
            // Weekly: TIME_END is read as "week-hour", and a value with no '-' throws on tse[1].
            // Only the end stamp is used here.
            string[] tse = m_TGOPSItemModel.TIME_END.Split(new char[] { '-' });
            int weekStart = TGUtil.Instance.ParseInt(tss[0]);
            int hourStart = TGUtil.Instance.ParseInt(tss[1]);

            int weekEnd = TGUtil.Instance.ParseInt(tse[0]);
            int hourEnd = TGUtil.Instance.ParseInt(tse[1]);

            endTime = TGUTime.Instance.GetTimeStampByWeekAndHour(current, weekEnd, hourEnd) - current;
        }
        else if (m_TGOPSItemModel.LOOP_TYPE.Equals(TGCOPSLoopType.LimitStart_noLoop.ToString()))
        {
            int timeEnd = TGUtil.Instance.ParseInt(m_TGOPSItemModel.TIME);
            // LimitStart_noLoop uses the same start-plus-TIME formula as Normal.
            endTime = (loopModel.startTime + timeEnd) - current;
            //TIME
        }
        // Results of -1 and above are returned as they are, and anything lower becomes 0, so an
        // overdue item reads 0 (e.g. 50 past end gives -50, then 0). An unknown LOOP_TYPE leaves
        // the initial -1.
        if (endTime >= -1)
        {
            return endTime;
        }
        return 0;
    }

    /// <summary>
    /// 获取附加参数
    /// </summary>
    public string GetExtraParams(string key, string defaultValue)
    {
        return "";
    }

    /// <summary>
    /// 设置 实现动态修改
    /// </summary>
    public void SetItems(string items)
    {
        if (m_TGOPSItemModel == null)
        {
            return;
        }
        // Null or empty input is ignored, so the existing ITEM is kept.
        if (string.IsNullOrEmpty(items))
        {
            return;
        }
        m_TGOPSItemModel.ITEM = items;
    }

    /// <summary>
    /// 展示 
    /// </summary>
    public void ActionShow()
    {
        if (m_TGOPSItemModel == null)
        {
            return;
        }
        // The start entry is written before the show is reported, so GetEndTime and TGOPSNode's
        // cooldown checks see it from the first show. It is only added when the ID has no entry
        // yet.
        InitOPSEffectiveTime();
        // Promotion and piggy bank only log a show event here. The purchase itself happens in
        // ActionClick.
        if (m_TGOPSItemModel.STYLE.Equals(TGCOPSStyle.piggyBank.ToString()) || m_TGOPSItemModel.STYLE.Equals(TGCOPSStyle.promotion.ToString()))
        {
            TGDEvent.Instance.OPSShow("GUIDE", m_TGOPSItemModel.ID, m_Node);
        }
        else if (m_TGOPSItemModel.STYLE.Equals(TGCOPSStyle.video.ToString()))
        {
            TGDEvent.Instance.OPSShow("VIDEO", m_TGOPSItemModel.ID, m_Node);
        }
        else if (m_TGOPSItemModel.STYLE.Equals(TGCOPSStyle.ngs.ToString()))
        {
            // Splash and resume nodes go straight to the splash ad without a fill check. Other
            // nodes show an interstitial only when _HasNAd reports fill.
            if (m_Node.Equals("nd_splash") || m_Node.Equals("nd_resume"))
            {
                TGLog.Log_Strategy("开屏 - 调用");
                // The listener is registered before the show request, so messages sent during the
                // request are not missed.
                TGUCallback.Instance.AddListener(TInternalCode.AD_SPLASH_SHOW, (msg) =>
                {
                    NgsCallback(msg, "开屏");
                });
                TGUInvoke.Instance._AdSplashShow(m_Node);
            }
            else if (TGUInvoke.Instance._HasNAd(m_Node))
            {
                TGLog.Log_Strategy("插屏 - 调用");
                TGUCallback.Instance.AddListener(TInternalCode.AD_N_SHOW, (msg) =>
                {
                    NgsCallback(msg, "插屏");
                });
                TGUInvoke.Instance._AdNgsShow(m_Node);
                // Set straight after the show request. NgsCallback clears it on success or cancel.
                TGDUserData.GetInstance().m_Bool_IsNGS = true;
            }
            else
            {
                TGLog.Log_Strategy("插屏 展示失败，没填充");
                // With no fill the interstitial flag is cleared, so it does not stay set from an
                // earlier show.
                TGDUserData.GetInstance().m_Bool_IsNGS = false;
            }
        }
    }

    /// <summary>
    /// 点击
    /// </summary>
    public void ActionClick(DelegateActionAd delegateActionAd)
    {
        if (m_TGOPSItemModel == null)
        {
            return;
        }
        // Video path: the listener only logs "show" and "click". "cancel" and "success" remove it
        // and report fail or success, and an empty message is ignored.
        if (m_TGOPSItemModel.STYLE.Equals(TGCOPSStyle.video.ToString()))
        {
            //video
            TGDEvent.Instance.OPSClick("VIDEO", m_TGOPSItemModel.ID, m_Node);
            TGUCallback.Instance.AddListener(TInternalCode.AD_V_SHOW, (msg) =>
                {
                    if (string.IsNullOrEmpty(msg))
                    {
                        return;
                    }
                    if (msg.Equals("show"))
                    {
                        TGLog.Log_Strategy("激励视频 - 开始展示");
                    }
                    else if (msg.Equals("cancel"))
                    {
                        TGLog.Log_Strategy("激励视频 - 失败");
                        TGUCallback.Instance.RemoveListener(TInternalCode.AD_V_SHOW);
                        if (delegateActionAd != null)
                        {
                            delegateActionAd.Invoke(TGResultAdType.fail);
                        }
                    }
                    else if (msg.Equals("click"))
                    {
                        TGLog.Log_Strategy("激励视频 - 点击");
                    }
                    else if (msg.Equals("success"))
                    {
                        TGLog.Log_Strategy("激励视频 - 完成");
                        TGUCallback.Instance.RemoveListener(TInternalCode.AD_V_SHOW);
                        // Only a completed video counts as a hit, raises the video count, logs the
                        // success event and records the video gap in TGOPersona.
                        Hit();
                        TGDUserData.GetInstance().USER_I_TIMES_VIDEO++;
                        TGDEvent.Instance.OPSClickSuc("VIDEO", m_TGOPSItemModel.ID, m_Node);
                        TGOPersona.Instance.SetGapVideo();
                        if (delegateActionAd != null)
                        {
                            delegateActionAd.Invoke(TGResultAdType.success);
                        }
                    }
                });
            TGUInvoke.Instance._AdVideoShow(m_Node);
        }
        else if (m_TGOPSItemModel.STYLE.Equals(TGCOPSStyle.promotion.ToString()) ||
                 m_TGOPSItemModel.STYLE.Equals(TGCOPSStyle.piggyBank.ToString()))
        {
            //促销
            string commodityID = TGOPStrategy.Instance.GetBuyID(m_TGOPSItemModel.TYPE, m_TGOPSItemModel.PRICE);
            if (string.IsNullOrEmpty(commodityID))
            {
                TGLog.Log_Warning("内购失败，商品ID为空 - 检查配置表");
                return;
            }
            TGDEvent.Instance.OPSClick("GUIDE", m_TGOPSItemModel.ID, m_Node);
            TGUCallback.Instance.AddListener(TInternalCode.IAP_BUY, (msg) =>
                {
                    // The listener removes itself on its first message whatever the result, and
                    // clears this product's pending-order entry.
                    TGUCallback.Instance.RemoveListener(TInternalCode.IAP_BUY);
                    if (TGDUserData.GetInstance().m_Dic_MissingOrder.ContainsKey(commodityID))
                    {
                        TGDUserData.GetInstance().m_Dic_MissingOrder.Remove(commodityID);
                    }
                    // Only the exact message "true" counts as a purchase. IapDone receives the
                    // model as JSON.
                    if (msg.Equals("true") )
                    {
                        TGUIAP.Instance.IapDone(JsonUtility.ToJson(m_TGOPSItemModel));
                        if (delegateActionAd != null)
                        {
                            delegateActionAd.Invoke(TGResultAdType.success);
                        }
                    }
                    else if (delegateActionAd != null)
                    {
                        delegateActionAd.Invoke(TGResultAdType.fail);
                    }
                });
            TGLog.Log_Strategy("开始内购");
            TGUInvoke.Instance._IapBuy(commodityID);
            // After the buy request the model JSON is stored in m_Dic_MissingOrder under the
            // product ID, unless it is already there. The callback removes it, so an entry left
            // behind marks a purchase with no result yet.
            if (!TGDUserData.GetInstance().m_Dic_MissingOrder.ContainsKey(commodityID))
            {
                TGDUserData.GetInstance().m_Dic_MissingOrder.Add(commodityID, JsonUtility.ToJson(m_TGOPSItemModel));
            }
            // For purchases the hit is recorded when the request is made, not when it succeeds.
            Hit();
        }
    }

    /// <summary>
    /// Shared by the splash and interstitial paths. tag only picks the log text and which listener
    /// to remove.
    /// </summary>
    void NgsCallback(string msg, string tag)
    {
        if (string.IsNullOrEmpty(msg))
        {
            return;
        }
        if (msg.Equals("show"))
        {
            TGLog.Log_Strategy(tag + " - 开始展示");
            // A shown ad is what counts here: hit, NGS count, an NGS show event with an empty ID,
            // and the NGS gap in TGOPersona.
            Hit();
            TGDUserData.GetInstance().USER_I_TIMES_NGS++;
            TGDEvent.Instance.OPSShow("NGS", "", m_Node);
            TGOPersona.Instance.SetGapNgs();
        }
        else if (msg.Equals("cancel"))
        {
            TGLog.Log_Strategy(tag + " - 失败");
            // Cancel and success both clear the interstitial flag set in ActionShow.
            TGDUserData.GetInstance().m_Bool_IsNGS = false;
            // The numeric listener ID is picked by whether the tag contains the splash label.
            TGUCallback.Instance.RemoveListener(tag.Contains("开屏") ? 1285 : 1282);
        }
        else if (msg.Equals("click"))
        {
            TGLog.Log_Strategy(tag + " - 点击");
        }
        else if (msg.Equals("success"))
        {
            TGDUserData.GetInstance().m_Bool_IsNGS = false;
            TGLog.Log_Strategy(tag + " - 完成");
            TGUCallback.Instance.RemoveListener(tag.Contains("开屏") ? 1285 : 1282);
        }
    }

    /// <summary>
    /// Runs on every show but adds an entry only once per ID. Later restarts of the window are done
    /// by TGOPSNode.SetffectiveTime.
    /// </summary>
    private void InitOPSEffectiveTime()
    {
        if (string.IsNullOrEmpty(m_TGOPSItemModel.LOOP_TYPE))
        {
            return;
        }
        string id = m_TGOPSItemModel.ID;
        if (TGDUserData.GetInstance().GetEffectiveTime(id) != null)
        {
            return;
        }

        long current = TGUTime.Instance.GetUTCTime();
        if (m_TGOPSItemModel.LOOP_TYPE.Equals(TGCOPSLoopType.Normal.ToString()))
        {
            TGOPSLoopModel model = new TGOPSLoopModel();
            model.id = id;
            // Normal: the active window starts at the first show.
            model.startTime = current;
            TGDUserData.GetInstance().m_List_EffectiveTime.Add(model);
            TGLog.Log_Strategy(" ID = " + id + " 设置激活开始时间 = " + TGUTime.Instance.TimestampToDateString(model.startTime));
        }
        else if (m_TGOPSItemModel.LOOP_TYPE.Equals(TGCOPSLoopType.Weekly.ToString()))
        {
            string[] tss = m_TGOPSItemModel.TIME_START.Split(new char[] { '-' });
            string[] tse = m_TGOPSItemModel.TIME_END.Split(new char[] { '-' });
            int weekStart = TGUtil.Instance.ParseInt(tss[0]);
            int hourStart = TGUtil.Instance.ParseInt(tss[1]);

            int weekEnd = TGUtil.Instance.ParseInt(tse[0]);
            int hourEnd = TGUtil.Instance.ParseInt(tse[1]);

            // Weekly: the start is the TIME_START week/hour stamp worked out from now, not the
            // moment of the show.
            long ts = TGUTime.Instance.GetTimeStampByWeekAndHour(current, weekStart, hourStart);
            long te = TGUTime.Instance.GetTimeStampByWeekAndHour(current, weekEnd, hourEnd);

            TGOPSLoopModel model = new TGOPSLoopModel();
            model.id = id;
            model.startTime = ts;
            TGDUserData.GetInstance().m_List_EffectiveTime.Add(model);
            TGLog.Log_Strategy(" 设置激活开始时间 = " + TGUTime.Instance.TimestampToDateString(model.startTime));
        }
        else if (m_TGOPSItemModel.LOOP_TYPE.Equals(TGCOPSLoopType.LimitStart_noLoop.ToString()))
        {
            // LimitStart_noLoop: TIME_START and TIME_END are date bounds compared with
            // GetCurrentDate, and an empty bound counts as 0.
            long times = string.IsNullOrEmpty(m_TGOPSItemModel.TIME_START) ? 0 : TGUtil.Instance.ParseInt(m_TGOPSItemModel.TIME_START);
            long timee = string.IsNullOrEmpty(m_TGOPSItemModel.TIME_END) ? 0 : TGUtil.Instance.ParseInt(m_TGOPSItemModel.TIME_END);
            int current_d = TGUTime.Instance.GetCurrentDate(current);

            TGOPSLoopModel model = new TGOPSLoopModel();
            // Both bounds are inclusive: a current date equal to either one passes. Outside them
            // no entry is added and only a warning is logged.
            if (current_d > timee || current_d < times)
            {
                TGLog.Log_Warning(" LimitStart_noLoop还没到激活时间，出现问题 ～ ");
                return;
            }
            model.startTime = current;
            model.id = id;

            TGDUserData.GetInstance().m_List_EffectiveTime.Add(model);
            TGLog.Log_Strategy(" 设置激活开始时间 = " + TGUTime.Instance.TimestampToDateString(model.startTime));
        }

    }

    /// <summary>
    /// Records a hit for this item's node in TGOPersona.
    /// </summary>
    private void Hit()
    {
        TGOPersona.Instance.SetHitByNode(m_Node);
    }

}
