/// <summary>
/// Shared numeric command and event codes; they must match the values the native side uses.
/// </summary>
public class TInternalCode
{
    //status of handler
    /// <summary>
    /// 获取插件数据列表
    /// </summary>
    internal const int INIT = 0;

    /// <summary>
    /// iap捕获丢单
    /// </summary>
    internal const int EV_CATCH_MISSING_ORDER = 275;

    /// <summary>
    /// iap订阅捕获
    /// </summary>
    internal const int EV_CATCH_SUBSCRIPED = 276;
    /// <summary>
    /// 恢复开屏启动
    /// </summary>
    internal const int EV_RESUME_SPLASH = 277;

    //update
    /// <summary>
    /// 根据key取json中的对应内容
    /// </summary>
    internal const int UT_GET_ONLINE_CONFIG = 768;

    //＝＝＝＝＝＝＝＝＝＝事件统计 //＝＝＝＝＝＝＝＝＝＝
    /// <summary>
    /// 普通事件统计上报
    /// </summary>
    internal const int GA_EVENT = 1024;
    /// <summary>
    /// Adjust事件统计上报 msg 为Adjust申请的token
    /// </summary>
    internal const int GA_ADJUST_EVENT = 1026;
    /// <summary>
    /// Firebase事件统计上报 msg 为Firebase申请的id
    /// </summary>
    internal const int GA_FIREBASE_EVENT = 1027;
    //＝＝＝＝＝＝＝＝＝＝广告＝＝＝＝＝＝＝＝＝＝
    /// <summary>
    /// 横幅广告显示
    /// </summary>
    internal const int AD_B_SHOW = 1280;
    /// <summary>
    /// 插屏广告是否存在
    /// </summary>
    internal const int AD_N_HAS = 1281;
    /// <summary>
    /// 插屏广告显示
    /// </summary>
    internal const int AD_N_SHOW = 1282;
    /// <summary>
    /// 视频广告是否存在
    /// </summary>
    internal const int AD_V_HAS = 1283;
    /// <summary>
    /// 视频广告显示
    /// </summary>
    internal const int AD_V_SHOW = 1284;
    /// <summary>
    /// 开屏广告显示
    /// </summary>
    internal const int AD_SPLASH_SHOW = 1285;
    /// <summary>
    /// 退屏广告显示
    /// </summary>
    internal const int AD_EXIT_SHOW = 1286;

    //＝＝＝＝＝＝＝＝＝＝内购＝＝＝＝＝＝＝＝＝＝
    /// <summary>
    /// 购买
    /// </summary>
    internal const int IAP_BUY = 1537;
    /// <summary>
    /// 恢复购买
    /// </summary>
    internal const int IAP_RESTORE = 1538;

    #region push
    internal const int PUSH_CHECK_NOTIFIC = 2048;
    internal const int PUSH_REQUEST_PERMISSION = 2049;
    internal const int PUSH_ADD_NOTICE = 2050;
    internal const int PUSH_REMOVE_ONE_NOTICE = 2051;
    internal const int PUSH_REMOVE_ALL_NOTICE = 2052;
    internal const int PUSH_GOTO_SETTING = 2053;
    #endregion

    //防沉迷
    internal const int ANTI_IS_REGISTERED = 1024 * 8 + 512;
    /// <summary>
    /// Anti-addiction codes follow 8192 + 512 = 8704 in sequence.
    /// </summary>
    internal const int ANTI_REGISTER = 1024 * 8 + 513;
    internal const int ANTI_GET_USER_TYPE = 1024 * 8 + 514;
    internal const int ANTI_LOGIN_OUT = 1024 * 8 + 515;
    /// <summary>
    /// 从外部获取key
    /// </summary>
    internal const int UT_GET_PLUGIN_DATA = 1024 * 12;
    internal const int UT_GET_COCOS_DATA = 1024 * 12 + 1;
}
