using UnityEngine;
using System;

/// <summary>
/// Marked Serializable so Unity can fill these public fields by name from data.
/// </summary>
[Serializable]
public class PlantItem
{

    public int level;
    public int exp;
    public int steps;
    public int energy;
    public int energySpeed; // 一秒钟多少体力
    public int diamond;
    public int offlineEnergy; // 下线离线体力
    public int offlineLimit; // 离线体力上线 

    // 奖励配置
    public int Coin; // 奖励金币数量
    public int CoinTime; // 金币购买时间 秒计算
    public int Undo; // 奖励撤销数量
    public int UndoTime; // 撤销购买时间
    public int Hint; // 奖励提示数量
    public int HintTime; // 提示时间
    public int Solve; // 奖励解决数量
    public int SolveTime; // 解决时间


}
