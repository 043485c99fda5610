/*
 * Fans out SDK callbacks by integer type to lists of handlers. Init subscribes to
 * EldaRaSDK.CallBack; until then no handler runs, and calling Init twice makes each handler run
 * twice per event.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 事件回调监听，统一管理
/// </summary>
public class TGUCallback
{
    private static TGUCallback _instance;

    public static TGUCallback Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TGUCallback();
            }
            return _instance;
        }
    }

    public Dictionary<int, List<TGCallbackHandle>> m_Dic = new Dictionary<int, List<TGCallbackHandle>>();

    /// <summary>
    /// 构造函数
    /// </summary>
    private TGUCallback()
    {
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        EldaRaSDK.CallBack += CallBack;
    }

    private void CallBack(int type, string msg)
    {
        if (m_Dic.ContainsKey(type))
        {
            List<TGCallbackHandle> tgList = m_Dic[type];
            // Handlers run in registration order; types with no entry are ignored, and a handler
            // that throws stops the ones after it.
            for (int i = 0; i < tgList.Count; i++)
            {
                tgList[i].Invoke(msg);
            }
        }
    }

    /// <summary>
    /// 添加监听
    /// </summary>
    /// <param name="type">类型</param>
    /// <param name="callback">委托, 参照CallBackHandle函数</param>
    public void AddListener(int type, TGCallbackHandle callback)
    {
        // Removing and re-adding the same list only appends to it; the same delegate added twice
        // runs twice.
        if (m_Dic.ContainsKey(type))
        {
            List<TGCallbackHandle> list = m_Dic[type];
            m_Dic.Remove(type);
            list.Add(callback);
            m_Dic.Add(type, list);
        }
        else
        {
            List<TGCallbackHandle> list = new List<TGCallbackHandle>();
            list.Add(callback);
            m_Dic.Add(type, list);
        }
    }

    /// <summary>
    /// 移除监听
    /// </summary>
    /// <param name="type"></param>
    public void RemoveListener(int type)
    {
        // Drops every handler for the type at once; there is no way to remove a single handler.
        if (m_Dic.ContainsKey(type))
        {
            m_Dic.Remove(type);
        }
    }
}
