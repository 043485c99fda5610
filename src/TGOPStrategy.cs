/*
 * Singleton holding the operations config parsed with JsonUtility; TGOPSNode and TGOPSItem read
 * nodes, items and store products through it. Init must run before the getters return data. It
 * prefers the online config string from TGUInvoke, falls back to the TGConfig/OP_STRATEGY
 * resource, and splits node rows that list several names into one copy per name. Before Init, or
 * when no config loads, the list getters return new empty lists and the lookups return null. Store
 * IDs are chosen per platform: ANDROID on Android and IOS on every other platform.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// DNA 运营策略
/// </summary>
public class TGOPStrategy
{
    private static TGOPStrategy _instance;
    /// <summary>
    /// Created lazily on first access. There is one shared config for the whole program.
    /// </summary>
    public static TGOPStrategy Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TGOPStrategy();
            }
            return _instance;
        }
    }
    private TGOPStrategyModel m_TGOPStrategyModel;

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        //线上
        string file = TGUInvoke.Instance.GetOnlineConfig("_Config_TGO_NEW");

        // The bundled resource is read only when the online config is empty.
        if (string.IsNullOrEmpty(file))
        {
            TextAsset obj = Resources.Load<TextAsset>("TGConfig/OP_STRATEGY");
            if (obj != null)
            {
                file = obj.text;
            }
        }

        if (!string.IsNullOrEmpty(file))
        {
            m_TGOPStrategyModel = JsonUtility.FromJson<TGOPStrategyModel>(file);
            List<TGOPSNodeModel> listOPSNODE = GetNode();
            List<TGOPSNodeModel> listOPSNODE_Copy = new List<TGOPSNodeModel>();

            int count = listOPSNODE.Count;
            for (int i = 0; i < count; i++)
            {
                // A row such as "a,b" becomes rows "a" and "b" with the same other fields. Names
                // are not trimmed, so "a, b" gives " b".
                if (listOPSNODE[i].NODE.Contains(","))
                {
                    string[] keys = listOPSNODE[i].NODE.Split(new char[] { ',' });
                    //开始拷贝
                    string modelStr = JsonUtility.ToJson(listOPSNODE[i]);
                    for (int j = 0; j < keys.Length; j++)
                    {
                        TGOPSNodeModel m_TGOPSNodeModel_Copy = JsonUtility.FromJson<TGOPSNodeModel>(modelStr);
                        m_TGOPSNodeModel_Copy.NODE = keys[j];
                        listOPSNODE_Copy.Add(m_TGOPSNodeModel_Copy);
                    }
                }
                else
                {
                    listOPSNODE_Copy.Add(listOPSNODE[i]);
                }
            }
            // The split list replaces the parsed one, so lookups by node name never see the comma
            // form.
            m_TGOPStrategyModel.OPSNODE = listOPSNODE_Copy;
        }
        else
        {
            // With no config the model is left as it was, which is null on a first Init.
            TGLog.Log_Error(" 请检查本地配置 ------ ");
        }
    }

    /// <summary>
    /// 获取游戏调整配置
    /// </summary>
    public List<TGOAdjustModel> GetAdjustList()
    {
        if (m_TGOPStrategyModel != null)
        {
            return m_TGOPStrategyModel.ADJUSTLIST;
        }
        return new List<TGOAdjustModel>();
    }

    /// <summary>
    /// IAP商品
    /// </summary>
    public List<TGOIapModel> GetIAPList()
    {
        if (m_TGOPStrategyModel != null)
        {
            return m_TGOPStrategyModel.IAPLIST;
        }
        return new List<TGOIapModel>();
    }

    /// <summary>
    /// 所有运营元素
    /// </summary>
    public List<TGOPSItemModel> GetItemList()
    {
        if (m_TGOPStrategyModel != null)
        {
            return m_TGOPStrategyModel.OPSITEMLIST;
        }
        return new List<TGOPSItemModel>();
    }

    public List<TGOPSNodeModel> GetNode()
    {
        if (m_TGOPStrategyModel != null)
        {
            return m_TGOPStrategyModel.OPSNODE;
        }
        return new List<TGOPSNodeModel>();
    }

    /// <summary>
    /// 获取TGOIapModel
    /// </summary>
    public TGOIapModel GetIapModel(string productID)
    {
        // The first product whose platform ID equals productID is returned.
        if (string.IsNullOrEmpty(productID))
        {
            return null;
        }
        List<TGOIapModel> list = GetIAPList();
        for (int i = 0; i < list.Count; i++)
        {
            TGOIapModel item = list[i];
            if (Application.platform == RuntimePlatform.Android)
            {
                if (item.ANDROID.Equals(productID))
                {
                    return item;
                }
            }
            else if (item.IOS.Equals(productID))
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Exact, first match on the split node names; null when no row has that name.
    /// </summary>
    public TGOPSNodeModel GetOPSNodeByName(string node)
    {
        List<TGOPSNodeModel> nodes = GetNode();
        for (int i = 0; i < nodes.Count; i++)
        {
            TGOPSNodeModel item = nodes[i];
            if (item.NODE.Equals(node))
            {

                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Matches the item ID exactly and returns the first such item; null or empty input gives null.
    /// </summary>
    public TGOPSItemModel GetOPSItemByName(string node)
    {
        if (string.IsNullOrEmpty(node))
        {
            return null;
        }
        //开始查询
        List<TGOPSItemModel> nodeItems = GetItemList();
        for (int i = 0; i < nodeItems.Count; i++)
        {
            TGOPSItemModel item = nodeItems[i];
            if (item.ID.Equals(node))
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// 获取IAP 
    /// </summary>
    public string GetIaps()
    {
        // Builds "id|TYPE" pairs joined by commas, e.g. two products give "A|T1,B|T2", with the
        // platform's ID field for each.
        string result = "";
        List<TGOIapModel> list = TGOPStrategy.Instance.GetIAPList();
        for (int i = 0; i < list.Count; i++)
        {
            TGOIapModel item = list[i];
            if (Application.platform == RuntimePlatform.Android)
            {
                result += string.IsNullOrEmpty(result) ? (item.ANDROID + "|" + item.TYPE) : ("," + item.ANDROID + "|" + item.TYPE);
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                result += string.IsNullOrEmpty(result) ? (item.IOS + "|" + item.TYPE) : ("," + item.IOS + "|" + item.TYPE);
            }
            else
            {
                result += string.IsNullOrEmpty(result) ? (item.IOS + "|" + item.TYPE) : ("," + item.IOS + "|" + item.TYPE);
            }
        }
        return result;
    }

    /// <summary>
    /// 获取IAP 买的时候
    /// </summary>
    public string GetBuyID(string type, string price)
    {
        // The first product with equal TYPE and PRICE wins. An "inApp" product returns its
        // platform ID directly, while other types only match when RESTORE_ITEM is set, otherwise
        // the scan goes on. Products with an empty TYPE or PRICE are skipped.
        if (string.IsNullOrEmpty(type) || string.IsNullOrEmpty(price))
        {
            return null;
        }
        List<TGOIapModel> list = TGOPStrategy.Instance.GetIAPList();
        for (int i = 0; i < list.Count; i++)
        {
            TGOIapModel item = list[i];
            if (!string.IsNullOrEmpty(item.TYPE) && !string.IsNullOrEmpty(item.PRICE))
            {
                if (item.TYPE.Equals(type) && item.PRICE.Equals(price))
                {
                    if (type.Equals("inApp"))
                    {
                        if (Application.platform == RuntimePlatform.Android)
                        {
                            return item.ANDROID;
                        }
                        else
                        {
                            return item.IOS;
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(item.RESTORE_ITEM))
                        {
                            if (Application.platform == RuntimePlatform.Android)
                            {
                                return item.ANDROID;
                            }
                            else
                            {
                                return item.IOS;
                            }
                        }
                    }
                }
            }
        }
        return null;
    }

}
