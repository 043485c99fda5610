/*
 * Decides which operations item, if any, a named node should show. GetOPSItem first moves every
 * recorded start entry forward through ResetEffectiveTime and SetffectiveTime, then scans the node
 * rows from TGOPStrategy for the requested name and asks GetOPSStrategyID for an item ID. That
 * method checks TGOPersona's entry and trigger conditions, may recurse into other nodes named by
 * glPart or defaultFill, and otherwise lets AnalyzingStrategy filter the weighted STRATEGY
 * candidates by ad fill, network time, cooldown and date window before a weighted pick. IDs have
 * three states: null blocks the node, "" means nothing matched, and any other value is an item ID.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 节点
/// </summary>
public class TGOPSNode
{
    /// <summary>
    /// Set by each GetOPSItem call and not by the recursive GetOPSStrategyID calls.
    /// AnalyzingStrategy checks ad fill against it, so nodes reached through glPart or defaultFill
    /// are checked for the outer node's fill.
    /// </summary>
    string m_NodeName;

    public void Init()
    {
    }

    /// <summary>
    /// style, when given, rejects a chosen item whose STYLE differs instead of looking for one that
    /// matches.
    /// </summary>
    public TGOPSItem GetOPSItem(string nodeName, string style = null)
    {
        // Cooldowns and filters are brought up to date first, so the choice below reads current
        // start times.
        ResetEffectiveTime();
        m_NodeName = nodeName;
        List<TGOPSNodeModel> list = TGOPStrategy.Instance.GetNode();
        if (list == null || list.Count == 0)
        {
            TGLog.Log_Warning(" OPSNODE配置表 没找到");
            return null;
        }
        for (int i = 0; i < list.Count; i++)
        {
            TGOPSNodeModel model = list[i];
            // Several rows can share a name, for example after TGOPStrategy.Init splits comma
            // lists. They are tried in order while they yield no ID.
            if (model.NODE.Equals(nodeName))
            {
                //符合node -  开始计算
                string id = GetOPSStrategyID(nodeName, model);

                if (!string.IsNullOrEmpty(id))
                {
                    //找到运营id了
                    if (id.Equals("jump"))
                    {
                        TGLog.Log_Strategy(" 特殊字段 jump=跳空 ");
                        return null;
                    }
                    TGOPSItemModel itemModel = TGOPStrategy.Instance.GetOPSItemByName(id);
                    if (itemModel == null)
                    {
                        TGLog.Log_Warning(" OPSITEMLIST配置表 找不到 ID = " + id);
                        // break leaves the row scan, so the method ends with null.
                        break;
                    }
                    if (!string.IsNullOrEmpty(style))
                    {
                        if (!itemModel.STYLE.Equals(style))
                        {
                            //不是请求的风格返回
                            TGLog.Log_Strategy(" 没有相同STYLE = " + style);
                            break;//跳出循环 继续获取其他
                        }
                    }
                    // An ngs item is not returned to users with remove-ads or a subscription. The
                    // break again ends the scan with null.
                    if (itemModel.STYLE.Equals(TGCOPSStyle.ngs.ToString()))
                    {
                        //在方法内处理阻塞
                        bool isRemoveAd = EldaRaSDK.UserHasRemoveAds();
                        bool isVip = EldaRaSDK.UserStatusSub();
                        if (isRemoveAd)
                        {
                            TGLog.Log_Strategy(" 用户去广告状态 ID = " + id);
                            break;//去广告状态 跳出循环 继续获取其他
                        }
                        else if (isVip)
                        {
                            TGLog.Log_Strategy(" 用户订阅状态 ID = " + id);
                            break;
                        }
                    }
                    // Building the item also writes nodeName into the shared model's NODE.
                    return new TGOPSItem(nodeName, itemModel);
                }
                else
                {
                    TGLog.Log_Strategy_Test("没有符合显示条件的ID ");
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 获取ID
    /// </summary>
    private string GetOPSStrategyID(string nodeName, TGOPSNodeModel tGOPSNodeModel)
    {
        TGLog.Log_Strategy("获取运营策略 NODE = " + nodeName);
        //1.是否符合进入条件
        if (!TGOPersona.Instance.AnalyzingCondition(tGOPSNodeModel.CONDITION))
        {
            return null;
        }
        //2.是否符合触发条件
        if (!TGOPersona.Instance.AnalyzingCalculation(nodeName, tGOPSNodeModel.CALCULATION))
        {
            TGLog.Log_Strategy_Test(" 不符合计算方式 => " + tGOPSNodeModel.CALCULATION);
            return null;
        }
        // CALCULATION has already passed AnalyzingCalculation and is now parsed only for its
        // glPart and defaultFill keys.
        Dictionary<string, string> calDic = TGUtil.Instance.ParseDic(tGOPSNodeModel.CALCULATION);

        //执行计算方式

        string glId = "";
        // glPart hands the choice to another node first. If it returns null (failed condition or
        // cooldown) this node is blocked too, a non-empty ID wins, and "" falls through to this
        // node's own strategy.
        if (calDic.ContainsKey(TGCOPSCalculation.glPart.ToString()))
        {
            string part = calDic[TGCOPSCalculation.glPart.ToString()];
            glId = GetOPSStrategyID(part, TGOPStrategy.Instance.GetOPSNodeByName(part));
            if (glId == null)
            {
                //还在CD时间的
                TGLog.Log_Strategy(" 执行计算方式 glPart 有ID在CD时间 中断交易");
                return null;
            }
            else if (!glId.Equals(""))
            {
                TGLog.Log_Strategy(" 执行计算方式 glPart 返回ID ===================== = " + glId);
                return glId;
            }
        }

        // This node's own weighted strategy. A null result (a cooldown) is passed up unchanged.
        glId = AnalyzingStrategy(tGOPSNodeModel.STRATEGY);
        if (glId == null)
        {
            return glId;
        }
        else if (!glId.Equals(""))
        {
            TGLog.Log_Strategy("符合所有条件 权重为 = " + tGOPSNodeModel.STRATEGY + " 返回ID ===================== " + glId);
            return glId;
        }

        // defaultFill is only reached when the strategy gave "". Its result, null or "" included,
        // is returned as is.
        if (calDic.ContainsKey(TGCOPSCalculation.defaultFill.ToString()))
        {
            string part = calDic[TGCOPSCalculation.defaultFill.ToString()];
            glId = GetOPSStrategyID(part, TGOPStrategy.Instance.GetOPSNodeByName(part));
            if (!string.IsNullOrEmpty(glId))
            {
                TGLog.Log_Strategy(" 执行计算方式 返回ID ===================== " + glId);
                return glId;
            }
        }
        return glId;
    }

    /// <summary>
    /// 分析ID
    /// </summary>
    private string AnalyzingStrategy(string strategy)
    {

        if (string.IsNullOrEmpty(strategy))
        {
            return "";
        }
        // A UTC time of 0 or below is treated as no network. It only removes promotions and piggy
        // banks below.
        long ts = TGUTime.Instance.GetUTCTime();
        if (ts <= 0)
        {
            TGLog.Log_Strategy(" 没网络，去除促销～ ");
        }
        Dictionary<string, string> newDic = new Dictionary<string, string>();
        // Keys are item IDs and values are what getWeightItem weighs. A value of "-1" is dropped
        // at the end of the checks.
        Dictionary<string, string> dic = TGUtil.Instance.ParseDic(strategy);
        // When "jump" is present it is set aside in newDic, and only IDs whose window has already
        // started join it. The pick then happens among those and "jump" instead of the filtered
        // dic.
        if (dic.ContainsKey("jump"))
        {
            newDic.Add("jump", dic["jump"]);
            dic.Remove("jump");
        }
        // The loop runs over a ToList copy, so entries can be removed from dic inside it.
        foreach (var item in dic.ToList())
        {
            TGOPSItemModel model = TGOPStrategy.Instance.GetOPSItemByName(item.Key);

            // IDs with no item row skip every check and stay as candidates.
            if (model != null)
            {
                // Video and ngs candidates need fill at m_NodeName, or they are dropped.
                if (model.STYLE.Equals(TGCOPSStyle.video.ToString()))
                {
                    if (!TGUInvoke.Instance._HasVideoAd(m_NodeName))
                    {
                        dic.Remove(item.Key);
                        continue;
                    }
                }
                else if (model.STYLE.Equals(TGCOPSStyle.ngs.ToString()))
                {
                    if (!TGUInvoke.Instance._HasNAd(m_NodeName))
                    {
                        dic.Remove(item.Key);
                        continue;
                    }
                }

                if (ts <= 0)
                {
                    if (model.STYLE.Equals(TGCOPSStyle.promotion.ToString()) ||
                        model.STYLE.Equals(TGCOPSStyle.piggyBank.ToString()))
                    {
                        //网络不通 促销活动不出现
                        dic.Remove(item.Key);
                        continue;
                    }
                }


                //在CD
                if (model.STYLE.Equals(TGCOPSStyle.piggyBank.ToString()))
                {
                    if (TGDUserData.GetInstance().GetEffectiveTime(TGCOPSStyle.piggyBank.ToString()) != null)
                    {
                        if (TGDUserData.GetInstance().GetEffectiveTime(TGCOPSStyle.piggyBank.ToString()).startTime > ts)
                        {
                            TGLog.Log_Strategy(" 存钱罐在CD时间内 ");
                            //用cd的带return 不可显示ngs了
                            return null;
                        }
                    }
                }

                // With a start entry: a filtered ID is dropped, a start in the future (cooldown)
                // blocks the node, and a started ID is returned at once, skipping the weighting,
                // unless "jump" is present.
                TGOPSLoopModel loopModel = TGDUserData.GetInstance().GetEffectiveTime(item.Key);
                if (loopModel != null)
                {
                    if (loopModel.isFilter)
                    {
                        //过滤掉这个选项
                        dic.Remove(item.Key);
                        continue;
                    }
                    else if (loopModel.startTime > ts)
                    {
                        TGLog.Log_Strategy(item.Key + "在CD时间内");
                        return null;
                    }
                    else
                    {
                        if (newDic.ContainsKey("jump"))
                        {
                            newDic.Add(item.Key, item.Value);
                        }
                        else
                        {
                            return item.Key;
                        }
                    }
                }

                if (model != null)
                {
                    if (model.LOOP_TYPE != null)
                    {
                        // Weekly items are dropped before this week's TIME_START stamp is reached.
                        // A TIME_START without '-' only logs a warning and keeps the candidate.
                        if (model.LOOP_TYPE.Equals(TGCOPSLoopType.Weekly.ToString()))
                        {
                            //有循环类型
                            string[] ss = model.TIME_START.Split(new char[] { '-' });
                            if (ss.Length < 2)
                            {
                                TGLog.Log_Warning(" 配置表异常 - 来自 OPSITEMLIST - ID = " + model.ID);
                            }
                            else
                            {
                                int week = TGUtil.Instance.ParseInt(ss[0]);
                                int cTime = TGUtil.Instance.ParseInt(ss[1]);

                                //计算_Time的数可以算出开始时间_Time_TO
                                long _Time_To = TGUTime.Instance.GetTimeStampByWeekAndHour(ts, week, cTime);
                                if (_Time_To > ts)
                                {
                                    dic.Remove(item.Key);
                                    continue;
                                }
                            }
                        }
                    }

                    if (model.LOOP_TYPE != null)
                    {
                        // LimitStart_noLoop items outside the inclusive TIME_START to TIME_END
                        // dates are dropped. An empty TIME_END counts as 0 and drops the item for
                        // any current date above 0.
                        if (model.LOOP_TYPE.Equals(TGCOPSLoopType.LimitStart_noLoop.ToString()))
                        {
                            //有循环类型
                            long times = string.IsNullOrEmpty(model.TIME_START) ? 0 : TGUtil.Instance.ParseInt(model.TIME_START);
                            long timee = string.IsNullOrEmpty(model.TIME_END) ? 0 : TGUtil.Instance.ParseInt(model.TIME_END);
                            int current = TGUTime.Instance.GetCurrentDate(ts);
                            if (current > timee || current < times)
                            {
                                dic.Remove(item.Key);
                                continue;
                            }
                        }
                    }
                    if (item.Value.Equals("-1"))
                    {
                        dic.Remove(item.Key);
                    }
                }
            }
        }

        // newDic is used whenever it holds anything, which is every time "jump" was configured.
        return TGUtil.Instance.getWeightItem(newDic.Count > 0 ? newDic : dic);
    }

    /// <summary>
    /// Each stored entry is matched back to its item row by ID. Entries whose row no longer exists
    /// are skipped by SetffectiveTime.
    /// </summary>
    private void ResetEffectiveTime()
    {
        for (int i = 0; i < TGDUserData.GetInstance().m_List_EffectiveTime.Count; i++)
        {
            SetffectiveTime(TGOPStrategy.Instance.GetOPSItemByName(
                TGDUserData.GetInstance().m_List_EffectiveTime[i].id));
        }
    }

    /// <summary>
    /// Moves one item's start entry forward once its window has passed. A future start is read as
    /// cooldown by AnalyzingStrategy, and isFilter removes the item for good.
    /// </summary>
    private void SetffectiveTime(TGOPSItemModel m_TGOPSItemModel)
    {
        if (m_TGOPSItemModel == null || string.IsNullOrEmpty(m_TGOPSItemModel.LOOP_TYPE))
        {
            return;
        }
        string id = m_TGOPSItemModel.ID;
        TGOPSLoopModel model = TGDUserData.GetInstance().GetEffectiveTime(id);
        if (model == null)
        {
            return;
        }
        long current = TGUTime.Instance.GetUTCTime();
        if (m_TGOPSItemModel.LOOP_TYPE.Equals(TGCOPSLoopType.Normal.ToString()))
        {
            //TIME
            int timeStart = string.IsNullOrEmpty(m_TGOPSItemModel.TIME) ? 0 : TGUtil.Instance.ParseInt(m_TGOPSItemModel.TIME);
            int timeLoop = string.IsNullOrEmpty(m_TGOPSItemModel.TIME_LOOP) ? 0 : TGUtil.Instance.ParseInt(m_TGOPSItemModel.TIME_LOOP);
            // Normal: TIME is the active span and TIME_LOOP the cooldown after it. A TIME of 0
            // never expires, and an item already filtered is left alone.
            if (current - model.startTime > timeStart && timeStart > 0)
            {
                //过去了
                if (model.isFilter)
                {
                    //被过滤内部
                    return;
                }
                // Example: start 0, TIME 600, TIME_LOOP 3600. At 1000, 1000 exceeds 600 but not
                // 4200, so start becomes 3600 and the item is in cooldown until then. At 5000
                // start becomes 5000 and a new active span begins.
                if (current - model.startTime > timeStart + timeLoop)
                {
                    //过去的开始时间 + 循环时间 CD就过了，直接重新倒计时
                    model.startTime = current;
                    TGLog.Log_Strategy(" ID = " + id + " 过期了，并且超出了CD时间，重新设置激活开始时间 = "
                               + TGUTime.Instance.TimestampToDateString(model.startTime));
                }
                else
                {
                    //接上去的 startTime 方便直接取到end值
                    model.startTime += timeLoop;
                    TGLog.Log_Strategy(" ID = " + id + " 过期了，没超出CD时间，重新设置激活开始时间 = "
                               + TGUTime.Instance.TimestampToDateString(model.startTime));
                }

                //自定义的 吃掉一次点击 删除动效
                if (!string.IsNullOrEmpty(m_TGOPSItemModel.TAG))
                {
                    Dictionary<string, string> dic = TGUtil.Instance.ParseDic(m_TGOPSItemModel.TAG);
                    if (dic.ContainsKey("ACTION_SHOWOVER"))
                    {
                        TGOPersona.Instance.SetOPSTAG(id, "ACTION_SHOWOVER");
                    }
                    if (dic.ContainsKey("SHOW_BUY"))
                    {
                        TGOPersona.Instance.SetOPSTAG(id, "SHOW_BUY");
                    }
                }

                // Without a loop time the item is filtered permanently once its active span is
                // over.
                if (timeLoop == 0)
                {
                    model.isFilter = true;
                    return;
                }
            }
        }
        else if (m_TGOPSItemModel.LOOP_TYPE.Equals(TGCOPSLoopType.Weekly.ToString()))
        {
            //TIME_START
            string[] tss = m_TGOPSItemModel.TIME_START.Split(new char[] { '-' });
            string[] tse = m_TGOPSItemModel.TIME_END.Split(new char[] { '-' });
            int weekStart = TGUtil.Instance.ParseInt(tss[0]);
            int hourStart = TGUtil.Instance.ParseInt(tss[1]);

            int weekEnd = TGUtil.Instance.ParseInt(tse[0]);
            int hourEnd = TGUtil.Instance.ParseInt(tse[1]);

            long ts = TGUTime.Instance.GetTimeStampByWeekAndHour(current, weekStart, hourStart);
            long te = TGUTime.Instance.GetTimeStampByWeekAndHour(current, weekEnd, hourEnd);

            // Weekly: once the time since start exceeds the window length te - ts, the start is
            // moved to this week's TIME_START stamp.
            if (current - model.startTime > te - ts)
            {
                //过去了
                model.startTime = ts;
                TGLog.Log_Strategy(" ID = " + id + " 过期了，重新设置激活开始时间 = "
                           + TGUTime.Instance.TimestampToDateTime(model.startTime));
                UnityEngine.Debug.Log(" 测试 == " + model.startTime);
            }
        }
        else if (m_TGOPSItemModel.LOOP_TYPE.Equals(TGCOPSLoopType.LimitStart_noLoop.ToString()))
        {
            //TIME
            long timeStart = string.IsNullOrEmpty(m_TGOPSItemModel.TIME) ? 0 : TGUtil.Instance.ParseInt(m_TGOPSItemModel.TIME);
            long timeLoop = string.IsNullOrEmpty(m_TGOPSItemModel.TIME_LOOP) ? 0 : TGUtil.Instance.ParseInt(m_TGOPSItemModel.TIME_LOOP);
            long times = string.IsNullOrEmpty(m_TGOPSItemModel.TIME_START) ? 0 : TGUtil.Instance.ParseInt(m_TGOPSItemModel.TIME_START);
            long timee = string.IsNullOrEmpty(m_TGOPSItemModel.TIME_END) ? 0 : TGUtil.Instance.ParseInt(m_TGOPSItemModel.TIME_END);
            long current_d = TGUTime.Instance.GetCurrentDate(-1);
            // LimitStart_noLoop: after TIME has passed, the item is either filtered (no TIME_LOOP)
            // or given a start of now + TIME_LOOP. Example: TIME 600, TIME_LOOP 3600 gives 3600 of
            // cooldown, then 600 active. An empty TIME is 0, so any elapsed time expires it.
            if (current - model.startTime > timeStart)
            {
                if (timeLoop == 0)
                {
                    model.isFilter = true;
                    TGLog.Log_Strategy(" ID = " + id + " 过期了，并且无循环时间，不会再出现 ");
                    return;
                }
                model.startTime = current + timeLoop;
                TGLog.Log_Strategy(" ID = " + id + " 过期了，重新设置激活开始时间 = "
                                   + TGUTime.Instance.TimestampToDateTime(model.startTime));
            }
        }
    }
}
