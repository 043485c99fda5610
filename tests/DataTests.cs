/*
 * Checks DataMgr.Instance against the game's tables and saved progress. It covers the fixed values
 * the game reads by id and that a PlayerPrefs entry written around DataBase is not taken as the
 * coin count. It also checks how a level number maps to a LevelModel, including levels stored in
 * server ranges, that the unlocked level never falls, and which section holds a level. Each test
 * starts from the Fresh base and asserts on what DataMgr hands back.
 */
using UnityEngine;
using Xunit;

public class DataTests : Fresh
{
    [Fact]
    public void EveryTableLoadsAndAnswersTheIdsTheGameReads()
    {
        DataMgr data = DataMgr.Instance;
        Assert.Equal(100, data.CoinCount);
        Assert.Equal(0, data.DiamondCount);
        Assert.Equal(10, data.UseCoin_p_backward);
        Assert.Equal(20, data.UseCoin_p_hint);
        Assert.Equal(50, data.UseCoin_p_solve);
        Assert.Equal(65, data.UnLockDiamond_Plant);
        Assert.Equal(30, data.GetCoin_daily(3));
        Assert.Equal(0, data.GetCoin_daily(8));
        Assert.Equal(1, data.GetCoin_HINT);
        Assert.Equal(20, data.GetCoinNum_Box(2));
        Assert.Equal(8, data.GetCurLevelDiamond(1));
        // Level 4 is a spin level with id "1.0", while level 5 has none and reads as an empty
        // string.
        Assert.Equal("1.0", data.GetIsSpinLevel(4));
        Assert.Equal("", data.GetIsSpinLevel(5));
        Assert.Equal(150, data.GetSpinReward_Num("3.0", SpinRewardType.coins3));
        Assert.Equal(0.2f, data.GetSpinReward_Rate(1, SpinRewardType.UNDO, 2));
        Assert.Equal(3, data.GetPlantVarData(20, PlantDataType.steps));
        Assert.Equal(4, data.GetLevelsCountInSection(2));
    }

    [Fact]
    public void AValueChangedOutsideDataBaseReadsAsItsDefault()
    {
        PlayerPrefs.SetString("key_coins", "9999");
        Assert.Equal(100, DataMgr.Instance.CoinCount);
    }

    [Fact]
    public void LevelNIsTheNthLevelClampedToTheLast()
    {
        DataMgr data = DataMgr.Instance;
        data.ReSetCurrentLevel(1);
        Assert.Equal(2, data.GetCurrentLevelConfig().width);
        Assert.Equal(1, data.GetCurrentLevelConfig().height);
        data.ReSetCurrentLevel(16);
        LevelModel last = data.GetCurrentLevelConfig();
        // Any index past 16 gives back the very same LevelModel object as level 16.
        data.ReSetCurrentLevel(40);
        Assert.Same(last, data.GetCurrentLevelConfig());
        Assert.False(data.GetIsLastLevel(16));
        Assert.True(data.GetIsLastLevel(17));

        // levels kept from the server in two ranges: a level reads the data of its own range
        DataBase.WriteConfig("CloudLevelRange", "20_21;30_31;");
        DataBase.WriteConfig("CloudLevel_20_21", "{\"start\":20,\"levels\":[{\"width\":3},{\"width\":4}]}");
        DataBase.WriteConfig("CloudLevel_30_31", "{\"start\":30,\"levels\":[{\"width\":5},{\"width\":6}]}");
        // Level 21 falls in range 20_21, whose start is 20, so it takes entry 1 of its levels,
        // width 4; level 30 takes entry 0 of 30_31, width 5.
        data.ReSetCurrentLevel(21);
        Assert.Equal(4, data.GetCurrentLevelConfig().width);
        data.ReSetCurrentLevel(30);
        Assert.Equal(5, data.GetCurrentLevelConfig().width);
    }

    [Fact]
    public void TheUnlockedLevelOnlyRises()
    {
        DataMgr data = DataMgr.Instance;
        Assert.Equal(0, data.GetUnLockLevelsIndex());
        data.ReSetCurrentLevel(5);
        data.SaveFinishCurrentLevels();
        // Finishing level 3 after level 5 leaves the unlocked index at 5.
        data.ReSetCurrentLevel(3);
        data.SaveFinishCurrentLevels();
        Assert.Equal(5, data.GetUnLockLevelsIndex());
    }

    [Fact]
    public void ALevelBelongsToTheSectionWhoseRangeHoldsIt()
    {
        DataMgr data = DataMgr.Instance;
        // Level 4 ends section 1, levels 5 to 12 sit in section 2, and 13 starts section 3.
        Assert.Equal(1, data.GetCurLevelInSection(4));
        Assert.Equal(2, data.GetCurLevelInSection(5));
        Assert.Equal(2, data.GetCurLevelInSection(12));
        Assert.Equal(3, data.GetCurLevelInSection(13));
    }
}
