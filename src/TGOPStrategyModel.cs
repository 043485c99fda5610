using System.Collections.Generic;

#region model
/// <summary>
/// Root of the strategy config, filled by JsonUtility, so field names must match the JSON keys
/// exactly, upper case included.
/// </summary>
[System.Serializable]
public class TGOPStrategyModel
{
    /// <summary>
    /// Any list absent from the JSON is left null or empty by JsonUtility, so readers must not
    /// assume entries exist.
    /// </summary>
    public List<TGOAdjustModel> ADJUSTLIST;
    public List<TGOIapModel> IAPLIST;
    public List<TGOPSItemModel> OPSITEMLIST;
    public List<TGOPSNodeModel> OPSNODE;
}

/// <summary>
/// Every field is a string, even flags like ONCE, so callers parse values themselves.
/// </summary>
[System.Serializable]
public class TGOAdjustModel
{
    /// <summary>
    /// 条件
    /// </summary>
    public string CONDITION;
    /// <summary>
    /// adjustToken
    /// </summary>
    public string TOKEN;
    /// <summary>
    /// 是否单次
    /// </summary>
    public string ONCE;
}

/// <summary>
/// RESTORE_ITEM is matched by substring such as "subStatus=1" when a subscription is caught, so it
/// must be non-null for any product that can arrive there.
/// </summary>
[System.Serializable]
public class TGOIapModel
{
    /// <summary>
    /// 类型
    /// </summary>
    public string TYPE;
    /// <summary>
    /// 价格
    /// </summary>
    public string PRICE;
    /// <summary>
    /// 安卓id
    /// </summary>
    public string ANDROID;
    /// <summary>
    /// ios id
    /// </summary>
    public string IOS;
    /// <summary>
    /// Restore Items
    /// </summary>
    public string RESTORE_ITEM;
}

/// <summary>
/// PS 挂载model
/// </summary>
[System.Serializable]
public class TGOPSItemModel
{
    /// <summary>
    /// 挂载节点
    /// </summary>
    public string NODE;
    /// <summary>
    /// ID
    /// </summary>
    public string ID;
    /// <summary>
    /// 类型，默认 GUIDE
    /// </summary>
    public string TYPE;
    /// <summary>
    /// 价格
    /// </summary>
    public string PRICE;
    /// <summary>
    /// 展示图片
    /// </summary>
    public string STYLE;
    /// <summary>
    /// 活动描述
    /// </summary>
    public string INFO;
    /// <summary>
    /// 活动奖励
    /// </summary>
    public string ITEM;
    /// <summary>
    /// 循环类型，默认 no
    /// </summary>
    public string LOOP_TYPE;
    /// <summary>
    /// 有效时间
    /// </summary>
    public string TIME;
    /// <summary>
    /// 时间循环
    /// </summary>
    public string TIME_LOOP;
    /// <summary>
    /// 时间开始
    /// </summary>
    public string TIME_START;
    /// <summary>
    /// 有效时间
    /// </summary>
    public string TIME_END;
    /// <summary>
    /// 标签，自定义标记
    /// </summary>
    public string TAG;
}

/// <summary>
/// PS 节点
/// </summary>
[System.Serializable]
public class TGOPSNodeModel
{
    /// <summary>
    /// 节点，必填
    /// </summary>
    public string NODE;
    /// <summary>
    /// 条件
    /// </summary>
    public string CONDITION;
    /// <summary>
    /// 排序算法
    /// </summary>
    public string CALCULATION;
    /// <summary>
    /// 匹配策略
    /// </summary>
    public string STRATEGY;
}

#endregion
