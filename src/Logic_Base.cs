//公共类
using System;
public enum BuyType
{
    Coin,
    Daimond
}

public enum ScreenShotType
{
    LyPause,
    LyFailed,
}
public enum ItemType:int
{
    SectionItem,
    LevelItem
}

public enum TouchBaseType
{
    TouchBegan,
    TouchMove,
    TouchFinished
}

/// <summary>
/// Implicit values from Null = 0, noted beside each member, so the member order fixes each number.
/// </summary>
public enum ArrowType : int
{
    Null, // 0
    Up, // 1
    Right, // 2
    Down, // 3
    Left  // 4
}

public enum WinID
{
    NoWin,
    LyMain,
    LyLevels,
    LyPause, //暂停界面
}

//回调函数
public delegate void CallbackHandle(String msg);
public delegate void TGCallbackHandle(String msg);

public enum CreateItemType
{
    Coin,
    Undo,
    Hint,
    Solve,
}



public enum CoinSetType
{
    NORMAL,
    ONLY_ADD,
    ONLY_DELETE
}

//全局数据类型
public enum PlantDataType
{
    exp, steps, energy, energySpeed, diamond,
    offlineEnergy, offlineLimit, Coin, CoinTime,
    Undo,UndoTime, Hint, HintTime, Solve, SolveTime
}

//挂载块类型
public enum BlockType
{
    Blank,  //空白块
    Obstacle,   //障碍
    BlockBlue,  //蓝
    BlockGreen,     //绿
    BlockPurple,    //紫色
    BlockRed,   //红色
    BlockYellow, //黄色
    BlockPink,  //粉色
    BlockDarkBlue, //BlockDarkBlue 深蓝色
    BlockAdd,   //加号块
    BlockMinus, //减号块
    BlockMultiStep1,    //BlockMultiStep 
    BlockMultiStep2,    //BlockMultiStep 
    BlockMultiStep3,    //BlockMultiStep 
    BlockMultiStep4,    //BlockMultiStep 
    BlockGold,   //黄金块
    BlockBlack, //准备撤退
    BlockRed_2,//红色防火墙，加1次
    BlockRed_3,//红色防火墙，加2次 
    BlockWhite,//变相反色
    Source,
    EdgeDestroy,
    CoinGet,
    BlockClear,
    Bridge,

    BlockNone = Blank,
    BlockNormal = Obstacle,
    Empty = Blank,
    Stone = Obstacle,
    Coin = BlockGold,
    Edge = BlockMinus,
}

// 奖励界面显示类型
public enum PnOverUiShowType
{
    Normal,
    ClaimX2,              // x2 股价
    ClaimX5,              // x5 股价
    Box                // 开箱
}


public delegate void DelegateActionClick(bool isComplete);
//设置 QQ 小游戏 单次bannar
public delegate void DelegateActionClick_Str(string str);
//获得是否可以播放视频回调
public delegate void DelegateActionAd(TGResultAdType type);

/// <summary>
/// Values are set explicitly, so adding or reordering members keeps them unchanged.
/// </summary>
public enum TGResultAdType
{
    noAds = 0,
    fail = 1,
    success = 2
}

public interface TGUITime
{
    void NetworkTime(long utcTime, long localTime, int offlineTime);
    void OfflineTime(int offlineTime);
}

public interface IDeepLink
{
    void Share(bool isSuccess);
    void A_TaskComplete_Instance(System.Collections.Generic.List<string> cpt_users);
    void A_TaskComplete_Level(System.Collections.Generic.List<string> cpt_users);
}
