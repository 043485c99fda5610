/*
 * Turns completed purchases into player state. Init registers two TGUCallback listeners, which
 * fire only once TGUCallback.Init has hooked the SDK: one replays orders caught as missing through
 * IapDone, and the other sets the subscription tier from the product's RESTORE_ITEM. IapDone
 * parses the promotion JSON, marks purchase tags in TGOPersona, restarts the promotion's
 * activation time, sets the remove-ads or subscription status from ITEM, adds to the purchase
 * count and total, and reports the click-success event.
 */
using System.Collections.Generic;
using UnityEngine;

public class TGUIAP
{
    private static TGUIAP _instance;
    public static TGUIAP Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TGUIAP();
            }
            return _instance;
        }
    }

    private TGUIAP()
    { 
    
    }
    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        TGUCallback.Instance.AddListener(TInternalCode.EV_CATCH_MISSING_ORDER, (string product_id) => {
            if (!string.IsNullOrEmpty(product_id) && TGDUserData.GetInstance().m_Dic_MissingOrder.ContainsKey(product_id))
            {
                // The stored strategy JSON is replayed before the entry is removed, so a throw
                // inside IapDone leaves the entry for a later catch.
                IapDone(TGDUserData.GetInstance().m_Dic_MissingOrder[product_id]);
                TGDUserData.GetInstance().m_Dic_MissingOrder.Remove(product_id);
            }
        });
        TGUCallback.Instance.AddListener(TInternalCode.EV_CATCH_SUBSCRIPED, (string product_id) => {
            if (!string.IsNullOrEmpty(product_id))
            {
                TGOIapModel iapModel = TGOPStrategy.Instance.GetIapModel(product_id);
                TGLog.Log_Test(" 111111111111111 ");
                // The markers are tested as 1, 2 and 3 in turn, and the first match wins; an
                // unknown product or no marker leaves the status unchanged.
                if (iapModel != null && iapModel.RESTORE_ITEM.Contains("subStatus=1"))
                {
                    TGDUserData.GetInstance().USER_I_STATUS_SUB = (int)TGCUserSubInfoType.weekview;
                }
                else if (iapModel != null && iapModel.RESTORE_ITEM.Contains("subStatus=2"))
                {
                    TGDUserData.GetInstance().USER_I_STATUS_SUB = (int)TGCUserSubInfoType.monthview;
                }
                else if (iapModel != null && iapModel.RESTORE_ITEM.Contains("subStatus=3"))
                {
                    TGDUserData.GetInstance().USER_I_STATUS_SUB = (int)TGCUserSubInfoType.yearview;
                }
            }
        });
    }

    /// <summary>
    /// 内购完成
    /// </summary>
    /// <param name="strategyMsg"></param>
    public void IapDone(string strategyMsg)
    {
        TGOPSItemModel tgpSItemModel = JsonUtility.FromJson<TGOPSItemModel>(strategyMsg);
        string node = tgpSItemModel.NODE;
        string item = tgpSItemModel.ITEM;
        string op_id = tgpSItemModel.ID;
        string tag = tgpSItemModel.TAG;
        // TAG uses the {key=value} list form; only the presence of ACTION_BUY or SHOW_BUY matters,
        // and both may be recorded.
        if (!string.IsNullOrEmpty(tag))
        {
            Dictionary<string, string> dict = TGUtil.Instance.ParseDic(tag);
            if (dict.ContainsKey("ACTION_BUY"))
            {
                TGOPersona.Instance.SetOPSTAG(op_id, "ACTION_BUY");
            }
            if (dict.ContainsKey("SHOW_BUY"))
            {
                TGOPersona.Instance.SetOPSTAG(op_id, "SHOW_BUY");
            }
        }
        UpdatePromotionByStatus(tgpSItemModel);
        TGLog.Log_Test(" 4444444444444444 ");
        // Only one status changes per purchase: an item with removeAdsStatus=1 never also sets a
        // subscription tier.
        if (item.Contains("removeAdsStatus=1"))
        {
            TGDUserData.GetInstance().USER_I_STATUS_REMOVEADS = (int)TGCUserSubInfoType.removeads;
        }
        else if (item.Contains("subStatus=1"))
        {
            TGDUserData.GetInstance().USER_I_STATUS_SUB = (int)TGCUserSubInfoType.weekview;
        }
        else if (item.Contains("subStatus=2"))
        {
            TGDUserData.GetInstance().USER_I_STATUS_SUB = (int)TGCUserSubInfoType.monthview;
        }
        else if (item.Contains("subStatus=3"))
        {
            TGDUserData.GetInstance().USER_I_STATUS_SUB = (int)TGCUserSubInfoType.yearview;
        }

        // The count always rises by one; an unparseable PRICE adds 0 to the total because
        // ParseFloat falls back to 0.
        UpdateIapTimes(tgpSItemModel.PRICE);

        // The event type is always "GUIDE", whatever TYPE the model holds.
        TGDEvent.Instance.OPSClickSuc("GUIDE", op_id, node);
        TGLog.Log_Strategy("内购成功 金额 = "+ TGUtil.Instance.ParseFloat(tgpSItemModel.PRICE) + "，累计金额 = "+ TGDUserData.GetInstance().USER_F_AMOUNT_IAP);
    }

    public void UpdateIapTimes(string price)
    {
        TGDUserData.GetInstance().USER_I_TIMES_IAP++;
        TGDUserData.GetInstance().USER_F_AMOUNT_IAP += TGUtil.Instance.ParseFloat(price);
    }



    /// <summary>
    /// 购买产品以后，开始处理PS状态
    /// </summary>
    /// <param name="itemModel">打开的挂载对象</param>
    private void UpdatePromotionByStatus(TGOPSItemModel itemModel)
    {
        if (itemModel == null)
        {
            return;
        }
        // Without an effective-time record for this ID nothing is re-timed, not even the
        // piggy-bank record below.
        TGOPSLoopModel loopModel = TGDUserData.GetInstance().GetEffectiveTime(itemModel.ID);
        if (loopModel == null)
        {
            return;
        }
        long curTime = TGUTime.Instance.GetUTCTime();
        // Normal with no TIME_LOOP filters the promotion out; otherwise it reactivates TIME_LOOP
        // seconds from now, e.g. 86400 gives now plus one day.
        if (itemModel.LOOP_TYPE.Equals(TGCOPSLoopType.Normal.ToString()))
        {
            if (string.IsNullOrEmpty(itemModel.TIME_LOOP))
            {
                loopModel.isFilter = true;
            }
            else
            {
                loopModel.startTime = curTime + TGUtil.Instance.ParseInt(itemModel.TIME_LOOP);
            }
        }
        else if (itemModel.LOOP_TYPE.Equals(TGCOPSLoopType.Weekly.ToString()))
        {
            // Weekly adds 604800 seconds to the previous start, not to now, so it keeps its
            // weekday and hour. Other loop types are left alone.
            loopModel.startTime += 7 * 24 * 3600;
        }

        // Piggy-bank styles also keep a shared record keyed by the style name, created on the
        // first purchase and restarted at now plus TIME_LOOP; a missing TIME_LOOP parses to 0, so
        // it restarts at now.
        if (itemModel.STYLE.Equals(TGCOPSStyle.piggyBank.ToString()))
        {
            TGOPSLoopModel loopModel_p = TGDUserData.GetInstance().GetEffectiveTime(TGCOPSStyle.piggyBank.ToString());
            if (loopModel_p != null)
            {
                loopModel_p.startTime = curTime + TGUtil.Instance.ParseInt(itemModel.TIME_LOOP);
            }
            else
            {
                TGOPSLoopModel model_p = new TGOPSLoopModel();
                model_p.id = TGCOPSStyle.piggyBank.ToString();
                model_p.startTime = curTime + TGUtil.Instance.ParseInt(itemModel.TIME_LOOP);
                TGDUserData.GetInstance().m_List_EffectiveTime.Add(model_p);
            }
        }
        TGLog.Log_Strategy(" ID = "+ itemModel.ID + " 购买重新设置激活开始时间 = "+ TGUTime.Instance.TimestampToDateString(loopModel.startTime));
    }
}
