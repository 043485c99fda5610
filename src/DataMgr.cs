/*
 * Lazily created singleton that keeps the game's progress and settings. Its constructor loads
 * every config table once. Most members are thin wrappers that pair one string key with a default
 * and pass it to the base class's keyed integer or string read/write calls. Where the default
 * comes from a config table, a value that was never stored falls back to the amount in that table.
 * Level data comes from the bundled levels table, or from cloud level data stored as strings under
 * a range key when the current level falls in a stored range. The box reward progression chains
 * the unlock level and the coin count together inside SetCurBoxLevelCoinCount.
 */
using System;

using LitJson;
using UnityEngine;
using DG.Tweening;
/// <summary>
/// 数据管理器运行在游戏内存中的数据管理中心
/// </summary>
public class DataMgr : DataBase
{
    /// <summary>
    /// This is the default version passed to Create.
    /// </summary>
    protected const string CurVersion = "2.0";
    public const int CurLvVersionCode = 1;

    /// <summary>
    /// These keys are shared by the getters and setters below, so renaming one orphans the values
    /// already stored under it.
    /// </summary>
    protected const string TypeCoins = "coins";
    protected const string TypeHasRate = "hasRate";
    protected const string TypeLevels = "levels";
    protected const string TypeFreeContinue = "freeContinue";
    protected const string TypeRemoveAd = "removeAd";

    public const int PlantMaxLevel = 20;

    protected CoinUse _coinUse;
    protected CoinGet _coinGet;
    protected CoinBox _coinBox;

    protected SectionsModel _sections;
    protected LevelsModel _levels;

    protected BonusModel _bonusModel;
    protected SpinModel _spinModel;

    protected PlantsModel _plantModel;

    protected int _curLevelIndex = 0; // 当前玩的关卡下标, 使用这个值获取当前关卡的详细数据


    public static DataMgr _instance;
    public static DataMgr Instance
    {
        get
        {
            // The first access runs the constructor, which loads every resource table. If a load
            // throws, _instance stays null and the next access tries again.
            if (_instance == null)
            {
                _instance = new DataMgr();                
            }
            return _instance;
        }
    }

    /// <summary>
    /// Parsed cloud levels for cloudLevelRange. It stays null until GetCurrentLevelConfig first
    /// hits a stored range.
    /// </summary>
    protected LevelsModel cloudLevel;
    // The range whose data cloudLevel holds.
    string cloudLevelRange;

    public DataMgr()
    {
        _coinUse = CoinUse.Load();
        _coinGet = CoinGet.Load();
        _coinBox = CoinBox.Load();

        _sections = SectionsModel.Load();
        _bonusModel = BonusModel.Load();
        _spinModel = SpinModel.Load();

        _levels = LevelsModel.Load();    //注释显示完整关卡
        _plantModel = PlantsModel.Load();
    }


    //数据格式的更改可以配置.这个函数主要用于以后
    public override void Create(string version = CurVersion)
    {
        base.Create(version);
        // Each launch records the day played; a new day makes the daily reward available again.
        TotalPlayedDay();
    }

    public override void MigrateCofig(string dataVersion)
    {
        if (dataVersion.Equals("1.0"))
        {
        }
    }
    //是否是第一次输
    public void SetIsFristFail()
    {
        WriteIntConfig("FristFail", 1);
    }
    public int GetIsFristFail()
    {
        return ReadIntConfig("FristFail", 0);
    }
    //7关的引导
    public void SetGuideStepLevel7(int step)
    {
        WriteIntConfig("GuideStepLevel7", step);
    }
    public int GetGuideStepLevel7()
    {
        return ReadIntConfig("GuideStepLevel7", 0);
    }
    //关闭分享界面的次数
    public void SetCloseShareWinTimes()
    {
        // Each call reads the stored count and writes it back plus one, so it counts calls instead
        // of setting a value.
        WriteIntConfig("CloseShareWinTimes", this.GetCloseShareWinTimes() + 1);
    }
    public int GetCloseShareWinTimes()
    {
        return ReadIntConfig("CloseShareWinTimes", 0);
    }
    //次数
    public void SetFristEnterGame(int times)
    {
        WriteIntConfig("FristEnterGame", times);
    }
    public int GetFristEnterGame()
    {
        return ReadIntConfig("FristEnterGame", 0);
    }

    //获取种植物某个等级的信息
    public int GetPlantVarData(int level, PlantDataType type)
    {
        return _plantModel.GetPlantData(level, type);
    }

    //最新种植领取奖杯的位置
    public int PlantGuild
    {
        set
        {
            WriteIntConfig("PlantGuild", value);
        }
        get
        {
            return ReadIntConfig("PlantGuild", 0);
        }
    }

    //钻石
    public int DiamondCount
    {
        get
        {
            // When nothing is stored yet, the configured "DIAMOND" amount is returned, or 0 if the
            // config has no such entry.
            return ReadIntConfig("Diamond", _coinGet.GetValue("DIAMOND"));
        }

        set
        {
            WriteIntConfig("Diamond", value);
        }

    }

    //体力
    public int PowerCount
    {
        get
        {
            return ReadIntConfig("Power", 0);
        }

        set
        {
            WriteIntConfig("Power", value);
        }

    }

    // 植物等级
    public int PlantLevel
    {

        get
        {
            return ReadIntConfig("PlantLevel", 1);
        }

        set
        {

            WriteIntConfig("PlantLevel", value);
        }


    }

    // 当前植物等级已经获得经验值
    public int CurPlantLvExeValue
    {
        get
        {
            return ReadIntConfig("CurPlantLvExeValue", 0);
        }

        set
        {
            WriteIntConfig("CurPlantLvExeValue", value);
        }
    }
    //是否解锁种植系统
    public int IsUnlockPlantSys
    {
        get
        {
            return ReadIntConfig("IsUnlockPlantSys", 0);
        }

        set
        {
            WriteIntConfig("IsUnlockPlantSys", value);
        }
    }
    //记录下线时间
    public void SetStartOffLineTime(string time)
    {
        WriteConfig("StartOffLineTime", time);
    }
    public int GetStartOffLineTime()
    {
        // The stored string is parsed with int.Parse. The default "0" gives 0, while text that is
        // not a valid int, such as an empty string, throws FormatException.
        return int.Parse(ReadConfig("StartOffLineTime", "0"));
    }
    //记录时钟结束的时间
    public void SetPlantItemEndTime(string id, string time)
    {
        // The id itself is the storage key, with no prefix, so it shares one key space with every
        // other stored key.
        WriteConfig(id, time);
    }
    public int GetPlantItemEndTime(string id)
    {
        return int.Parse(ReadConfig(id, "0"));
    }
    //是否种植
    public int IsPlantedSeed
    {
        get
        {
            return ReadIntConfig("IsPlantedSeed", 0);
        }
        set
        {
            WriteIntConfig("IsPlantedSeed", value);
        }
    }
    //当前显示的提示复制用的等级
    public int CurShowPropCreatorLv
    {
        get
        {
            return ReadIntConfig("CurShowPropCreatorLv", 0);
        }
        set
        {
            WriteIntConfig("CurShowPropCreatorLv", value);
        }
    }
    //是否领取金币
    public int CurCreartorIsGot_Coin
    {
        get
        {
            return ReadIntConfig("CurCreartorIsGot_Coin", 0);
        }
        set
        {
            WriteIntConfig("CurCreartorIsGot_Coin", value);
        }

    }
    //是否领取了撤销
    public int CurCreartorIsGot_Undo
    {
        get
        {
            return ReadIntConfig("CurCreartorIsGot_Undo", 0);
        }
        set
        {
            WriteIntConfig("CurCreartorIsGot_Undo", value);
        }

    }
    //是否领取了提示
    public int CurCreartorIsGot_Hint
    {
        get
        {
            return ReadIntConfig("CurCreartorIsGot_Hint", 0);
        }
        set
        {
            WriteIntConfig("CurCreartorIsGot_Hint", value);
        }

    }
    //是否领取了解决
    public int CurCreartorIsGot_Solve
    {
        get
        {
            return ReadIntConfig("CurCreartorIsGot_Solve", 0);
        }
        set
        {
            WriteIntConfig("CurCreartorIsGot_Solve", value);
        }
    }

    // section index
    public int SectionCount { get { return _sections.sections.Count; } }

    // 根据index获取配置sectionsitem数据
    public SectionsItem GetSectionsItem(int index)
    {

        // An index outside the sections list throws ArgumentOutOfRangeException.
        return _sections.sections[index];
    }

    //已经解锁的章节
    public int GetUnlockSectionCount()
    {

        // This passes the next playable level. For example, an unlocked index of 5 looks up the
        // section for level 6.
        return _sections.GetSectionByPart(GetUnLockLevelsIndex() + 1);

    }
    //根据当前关卡判断所在章节
    public int GetCurLevelInSection(int level)
    {

        return _sections.GetSectionByPart(level);
    }

    public int GetLevelsCountInSection(int index)
    {

        return _sections.GetLevelsCountInSection(index);
    }

    // 判断是否是奖励关卡
    public bool GetIsBonusLevel(int lv)
    {
        // Callers pass 1-based levels and the bonus model is 0-based, so level 1 is looked up at
        // index 0.
        return _bonusModel.IsBonusLevel(lv - 1);
    }

    // 当前奖励关卡的钻石数量
    public int GetCurLevelDiamond(int lv)
    {
        return _bonusModel.DiamondNum(lv - 1);
    }

    // 判断是否是转盘关卡
    public string GetIsSpinLevel(int lv)
    {
        return _bonusModel.IsSpinLevel(lv - 1);
    }

    // 获取转盘num奖励数量
    public int GetSpinReward_Num(string planId, SpinRewardType type)
    {
        return _spinModel.GetSpinReward_Num(planId, type);
    }

    // 获取转盘Rate奖励概率
    public float GetSpinReward_Rate(int planId, SpinRewardType type, int time)
    {
        return _spinModel.GetSpinReward_Rate(planId, type, time);
    }

    //记录奖券次数
    public void SetLotteryTimes(int level, int times)
    {
        WriteIntConfig("LotteryTimes_" + level, times);
    }
    public int GetLotteryTimes(int level)
    {
        return ReadIntConfig("LotteryTimes_" + level, 0);
    }

    // 判断levelIndex是不是最后一关
    public bool GetIsLastLevel(int levelIndex)
    {
        // Level indexes are 1-based here, so with 100 levels, 100 returns false and 101 returns
        // true.
        return levelIndex > _levels.levels.Count;
    }

    // 获取已经解锁的最大关卡下标，进入关卡判断是不是越界 -开局不给钻石关卡
    public int GetUnLockLevelsIndex()
    {
        // This holds the highest level index finished so far, and is 0 before any level is saved.
        return ReadIntConfig(TypeLevels, 0);
    }

    public int GetCurrentLevelIndex()
    {
        return _curLevelIndex;
    }

    // 重新设置当前关卡
    public void ReSetCurrentLevel(int levelIndex)
    {
        _curLevelIndex = levelIndex;
    }


    void RequestLevelData()
    {
    }

    /// <summary>
    /// Each range keeps its JSON under its own key, "CloudLevel_" plus the range string.
    /// </summary>
    void SetCloudLevelData(string rangeLevel, string cloudLevels)
    {
        WriteConfig("CloudLevel_" + rangeLevel, cloudLevels);
    }

    string GetCloudLevelData(string rangeLevel)
    {
        return ReadConfig("CloudLevel_" + rangeLevel, "");
    }

    void SetCloudLevelRange(string rangeLevels)
    {
        // This replaces the stored value with the given ranges plus a trailing ';'. The reader
        // splits on ';' and skips empty pieces, so the separator does no harm.
        WriteConfig("CloudLevelRange", rangeLevels + ";");
    }

    string GetCloudLevelRange()
    {
        return ReadConfig("CloudLevelRange", "");
    }

    /// <summary>
    /// Returns the first stored "start_end" entry whose inclusive range contains _curLevelIndex, or
    /// "" when none does. For example, with "1_50;51_100;" and index 60, this returns "51_100". A
    /// non-numeric bound throws FormatException, and an entry without '_' throws
    /// IndexOutOfRangeException.
    /// </summary>
    string CurLvIdxIsInCloudLvRg()
    {
        string rangeLvStr = "";

        if (GetCloudLevelRange() != "")
        {
            foreach (string item in GetCloudLevelRange().Split(';'))
            {
                if (item != "")
                {
                    int rangeLvStart = int.Parse(item.Split('_')[0]);
                    int rangeLvEnd = int.Parse(item.Split('_')[1]);
                    if (_curLevelIndex >= rangeLvStart && _curLevelIndex <= rangeLvEnd)
                    {
                        rangeLvStr = item;
                        break;
                    }
                }
            }
        }
        return rangeLvStr;
    }

    // 获取当前关卡的信息
    public LevelModel GetCurrentLevelConfig()
    {
        LevelModel curLevelConfig = null;
        if (CurLvIdxIsInCloudLvRg() == "")
        {
            RequestLevelData();
            // _curLevelIndex is 1-based, so 1 is subtracted. GetLevelConfig clamps any index past
            // the end to the last level, but index 0 gives -1, which throws.
            curLevelConfig = _levels.GetCurrentLevelConfig(_curLevelIndex - 1);
        }
        else
        {
            // The range data is parsed once and kept in cloudLevel. Later calls in the same range
            // reuse it; a level in another range parses that range's data.
            string rangeLevel = CurLvIdxIsInCloudLvRg();
            if (cloudLevel == null || cloudLevelRange != rangeLevel)
            {
                cloudLevelRange = rangeLevel;
                cloudLevel = JsonUtility.FromJson<LevelsModel>(GetCloudLevelData(cloudLevelRange));
            }
            // The cloud model's start is the first level it holds. With start 51 and index 60, it
            // reads entry 9 of that model's list.
            curLevelConfig = cloudLevel.GetCurrentLevelConfig(_curLevelIndex - cloudLevel.start);
        }
        return curLevelConfig;
    }

    // 保存已经解锁的关卡号
    public void SaveFinishCurrentLevels()
    {
        // Progress only moves forward: replaying an earlier level leaves the stored index as it
        // is.
        if (_curLevelIndex > GetUnLockLevelsIndex())
        {
            WriteIntConfig(TypeLevels, _curLevelIndex);
        }
    }

    public int CoinCount
    {
        get
        {
            // Before any coins are stored, the starting balance is the config's "init" amount.
            return ReadIntConfig(TypeCoins, _coinGet.GetValue("init", 0));
        }

        set
        {
            WriteIntConfig(TypeCoins, value);
        }
    }
    //使用金币 退一步，翻转使用
    public int UseCoin_p_backward
    {
        get
        {
            return _coinUse.GetValue("pBackward");
        }

    }
    public int UseCoin_p_reverse
    {
        get
        {
            return _coinUse.GetValue("pReverse");
        }
    }

    public int UseCoin_p_hint
    {
        get
        {
            return _coinUse.GetValue("pHint");
        }
    }

    public int UseCoin_p_solve
    {
        get
        {
            return _coinUse.GetValue("pSolve");
        }
    }
    public int UnLockDiamond_Plant
    {
        get
        {
            return _coinUse.GetValue("pPlant");
        }
    }
    //获取通过视频获取的金币
    public int GetCoin_video
    {
        get
        {
            return _coinGet.GetValue("rVideo");
        }
    }
    //开启分享 新增播放获取金币分享
    public int GetCoin_rate
    {
        get
        {
            return _coinGet.GetValue("rRate");
        }
    }
    //丝滑获取撤销 显示道具UI
    public int GetCoin_UNDO
    {
        get
        {
            return _coinGet.GetValue("UNDO");
        }
    }
    //丝滑获取提示
    public int GetCoin_HINT
    {
        get
        {
            return _coinGet.GetValue("HINT");
        }
    }
    //丝滑获取破解
    public int GetCoin_SOLVE
    {
        get
        {
            return _coinGet.GetValue("SOLVE");
        }
    }

    //每日登陆
    public int GetCoin_daily(int day)
    {
        // Daily amounts are keyed "Day1", "Day2" and so on, and a day with no entry gives 0.
        return _coinGet.GetValue("Day" + day);
    }
    //奖券 通关获取的金币
    public int GetBoxCoin
    {
        get
        {
            return _coinGet.GetValue("BOX");
        }
    }

    //获得配置的信息
    public int GetCoinNum_Box(int level)
    {
        // Box config IDs are written with a ".0" suffix, so level 3 reads the entry "3.0".
        return _coinBox.GetValue(level + ".0");
    }
    //获得配置的数量
    public int GetCount_Box()
    {
        return _coinBox.GetCount();
    }

    // 存取通关关卡金币领取信息
    public void SetLevelMapGold(string level_Pos, int got = 0)
    {
        WriteIntConfig(level_Pos, got);
    }

    public int GetLevelMapGold(string level_Pos)
    {
        return ReadIntConfig(level_Pos, 0);
    }

    //记录转盘是否领取 1未领取
    public void SetDailyCount(int got)
    {
        WriteIntConfig("Daily", got);
    }

    public int GetDailyCount()
    {
        // With nothing stored, this returns 1.
        return ReadIntConfig("Daily", 1);
    }

    public void SetUnLockBoxLevel(int level)
    {
        WriteIntConfig("UnLockBoxLevel", level);
    }
    //已经解锁的奖券等级
    public int GetUnLockBoxLevel()
    {
        return ReadIntConfig("UnLockBoxLevel", 0);
    }
    public void SetGotBoxRewardLevel(int level)
    {
        WriteIntConfig("BoxRewardLevel", level);
    }
    //已经公布的奖券等级 （预告）
    public int GetGotBoxRewardLevel()
    {
        return ReadIntConfig("BoxRewardLevel", 0);
    }
    public void SetCurBoxLevelCoinCount(int count)
    {
        WriteIntConfig("BoxLevelCoinCount", count);
        // After the count is stored, reaching the next box level's requirement unlocks that level
        // and resets the count to 0. The count of 0 then goes through this same check. For
        // example, with unlocked level 2, "3.0" set to 50 and a count of 55, the unlocked level
        // becomes 3, the count becomes 0, and the extra 5 are not kept. A missing or zero
        // requirement lets the chain keep advancing until the unlocked level reaches GetCount_Box.
        if (GetCurBoxLevelCoinCount() >= (GetCoinNum_Box(GetUnLockBoxLevel() + 1)) && GetUnLockBoxLevel() < GetCount_Box())
        {
            //当前关卡下已获得硬币达到要求（可以开启下一个奖劵）
            SetUnLockBoxLevel(GetUnLockBoxLevel() + 1);
            SetCurBoxLevelCoinCount(0);
        }
    }
    public int GetCurBoxLevelCoinCount()
    {
        return ReadIntConfig("BoxLevelCoinCount", 0);
    }

    public void SetTodayIsGotLoginReward(int isGot)
    {
        WriteIntConfig("IsGotLoginReward", isGot);
    }
    public int GetTodayIsGotLoginReward()
    {
        return ReadIntConfig("IsGotLoginReward", 0);
    }

    public void SetPropsTimes(string propName, int times)
    {
        WriteIntConfig(propName, times);
        // Every write also refreshes the game UI, so Game.Instance and its GameUI must already
        // exist when this is called.
        Game.Instance.GameUI.UIRefreshProf();
    }

    public int GetPropsTimes(string propName)
    {
        int defaultNum = 0;
        // Only these three prop names have configured starting amounts; any other name defaults to
        // 0 until it is stored.
        switch (propName)
        {
            case "Prop_Backward":
                defaultNum = GetCoin_UNDO;
                break;
            case "Prop_Hint":
                defaultNum = GetCoin_HINT;
                break;
            case "Prop_Solve":
                defaultNum = GetCoin_SOLVE;
                break;
        }
        return ReadIntConfig(propName, defaultNum);
    }

    public void SetMusic(string music, int got = 0)
    {
        WriteIntConfig(music, got);
    }

    public int GetMusic(string music, int value = 0)
    {
        return ReadIntConfig(music, value);
    }

    public void SetShake(string shake, int got = 0)
    {
        WriteIntConfig(shake, got);
    }

    public int GetShake(string shake, int value = 1)
    {
        // Shake defaults to on (1), while music defaults to 0.
        return ReadIntConfig(shake, value);
    }

    public bool HasRate
    {
        get
        {
            return ReadIntConfig(TypeHasRate, 0) != 0;
        }

        set
        {
            // The assigned value is ignored and 1 is always written, so after any assignment the
            // getter returns true.
            WriteIntConfig(TypeHasRate, 1);
        }
    }

    public int FreeContinue
    {
        get
        {
            // A player starts with 3 free continues until a value is stored.
            return ReadIntConfig(TypeFreeContinue, 3);
        }

        set
        {
            WriteIntConfig(TypeFreeContinue, value);
        }
    }
}
