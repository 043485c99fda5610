/// <summary>
/// Names starting with v_ are popup entries and names starting with n_ are flow nodes. Their
/// numbers follow declaration order.
/// </summary>
public enum TGCOPSNode
{
    //瀑布流弹窗入口定义
    v_claimBox, // 金币宝箱
    v_daily,// 日常推荐
    v_getCoin,// 免费金币
    v_spin, // 转盘
    v_skipLevel,// 跳关
    v_power,// 体力
    v_claimDiamond,// 钻石

    //流式节点定义
    n_lvFinished,// 通关
    n_lvResume,// enterGame
    n_lvPause,// 暂停
}
/// <summary>
/// Each comment gives how a schedule starts and repeats, for example a start time plus delay
/// repeated times.
/// </summary>
public enum TGCOPSLoopType
{
    //loop类型
    Normal, //begin+ delay * times
    Weekly,//weekn+ delay * times
    LimitStart_noLoop,//begin,
    NoCD,//无cd时间，那么ui落地时直接走show逻辑，会把剩余次数初始化为times-hitGapTimes（ABtest）
}
/// <summary>
/// Values are set explicitly.
/// </summary>
public enum TGCOPSStyle
{
    promotion = 0, //横幅推荐
    piggyBank = 1, //存钱罐
    video = 2, //横幅视频
    ngs =3 //nongooseplay round card amazine
}
public enum TGCOPSCalculation
{
    //计算列定义
    maxTimes,
    cdSeconds,
    glPart,
    initTimes, //可见数量(占满方案：cdSeconds初始化时为0),
    hitGapTimes,//谈强弹幅度（曝光几次减少maxTimes一次）
    defaultFill,//没有数据时填充的来源, 0none/1原始存钱罐/2原始横幅/3原始视频
}
