/*
 * Covers the plant screen: unlocking it, the first seed, watering with energy, upgrading with
 * diamonds, energy gained over time and offline, and the prop creators, checked through DataMgr
 * values and LyPlant's objects. Garden writes progress and the plant flags, marks today's login
 * reward as got and then launches, so every test starts on the main menu with the plant open to
 * it. Now is the timestamp from Utility cast to int, used as seconds when end times and offline
 * start times are written or compared.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlantTests : Fresh
{
    static LyPlant Plant => UIManager.Instance.LyPlant;
    static int Now => (int)Utility.GetTimeStamp();

    // the main menu with the plant unlocked (and, when planted, its seed in the pot)
    void Garden(bool planted = true)
    {
        DataBase.WriteIntConfig("levels", 5);
        DataMgr.Instance.IsUnlockPlantSys = 1;
        DataMgr.Instance.IsPlantedSeed = planted ? 1 : 0;
        DataMgr.Instance.SetTodayIsGotLoginReward(1);
        Launch();
    }

    [Fact]
    public void ThePlantUnlocksOnceByDiamondsOrByLevelThirteenWithoutANegativeBalance()
    {
        DataMgr.Instance.DiamondCount = 70;
        DataBase.WriteIntConfig("levels", 1);
        Launch();
        LyMain main = Active<LyMain>();
        // 70 diamonds unlock the plant at launch and leave 5, a cost of 65; the relaunch below
        // does not charge again.
        Assert.Equal((1, 5), (DataMgr.Instance.IsUnlockPlantSys, DataMgr.Instance.DiamondCount));
        Assert.True(main.MyPlantButton.interactable && !main.LockPlantImg.activeSelf);
        Launch();
        Assert.Equal(5, DataMgr.Instance.DiamondCount);

        // Clearing PlayerPrefs locks the plant again; 20 diamonds are below the 65 it costs, so it
        // waits for level 13.
        PlayerPrefs.DeleteAll();
        DataMgr.Instance.DiamondCount = 20;
        DataBase.WriteIntConfig("levels", 12);
        Launch();
        Assert.Equal("Reach Level 13", Active<LyMain>().UnloadPlantLv._text.text);
        Player.Press("LyMain.OnClickStart");
        Player.Wait(2.5f);
        Fold(0, 0, "right");
        Fold(0, 0, "up");
        Player.Wait(3);
        // Winning level 13 does not unlock the plant by itself; the next Launch does, taking all
        // 20 diamonds and leaving 0 rather than a negative count.
        Assert.Equal(0, DataMgr.Instance.IsUnlockPlantSys);
        Launch();
        Assert.Equal((1, 0), (DataMgr.Instance.IsUnlockPlantSys, DataMgr.Instance.DiamondCount));
    }

    [Fact]
    public void TheFirstVisitGivesASeedThatIsPlantedAndGrows()
    {
        Garden(planted: false);
        Player.Press("LyMain.OnClickEnterPlant");
        Player.Wait(1);
        LyGetSeed seed = Active<LyGetSeed>();
        // The first visit puts one seed under SeedPos.
        Assert.Equal(1, seed.SeedPos.childCount);
        Player.Press("LyGetSeed.OnClickTurnToPlantUI");
        Player.Wait(3);
        Assert.Null(Active<LyGetSeed>());
        Assert.Equal(1, DataMgr.Instance.IsPlantedSeed);
        // Planting switches the skeleton to skin "2", shows the watering button and empties the
        // seed parent.
        Assert.Equal("2", Plant.SkeletonGraphic.Skin);
        Assert.True(Plant.UpGradePower.activeSelf);
        Assert.Equal(0, Plant.SeedParent.childCount);

        Player.Press("LyPlant.OnClickClose");
        Player.Wait(1);
        Player.Press("LyMain.OnClickEnterPlant");
        Player.Wait(1);
        // Once planted, opening the plant again skips the seed layer.
        Assert.Null(Active<LyGetSeed>());
    }

    [Fact]
    public void WateringSpendsTheLevelsEnergyForOneStepAndHoldingRepeatsIt()
    {
        Garden();
        Player.Press("LyMain.OnClickEnterPlant");
        Player.Wait(1);
        // Each watering step costs 100 energy: 250 goes to 150 with one step, and holding the
        // button 0.2 s repeats it once, to 50 with two steps.
        DataMgr.Instance.PowerCount = 250;
        Player.Press("LyPlant.OnClickAddCurLevelExe");
        Assert.Equal((150, 1), (DataMgr.Instance.PowerCount, DataMgr.Instance.CurPlantLvExeValue));
        Player.Hold("UpGradePower", 0.2f);
        Assert.Equal((50, 2), (DataMgr.Instance.PowerCount, DataMgr.Instance.CurPlantLvExeValue));
        Player.Press("LyPlant.OnClickAddCurLevelExe");
        Assert.Equal(2, DataMgr.Instance.CurPlantLvExeValue);
        // With under 100 energy the press adds no step; energy keeps growing by itself, so only an
        // upper bound is checked.
        Assert.True(DataMgr.Instance.PowerCount < 100);
    }

    [Fact]
    public void AnUpgradeNeedsDiamondsAndFullStepsAndStopsAtTwenty()
    {
        DataMgr.Instance.DiamondCount = 15;
        DataMgr.Instance.CurPlantLvExeValue = 2;
        Garden();
        Player.Press("LyMain.OnClickEnterPlant");
        Player.Wait(1);
        Player.Press("LyPlant.OnClickUpgradePlantLevel");
        // With two steps the upgrade does nothing and the diamonds stay at 15.
        Assert.Equal((1, 15), (DataMgr.Instance.PlantLevel, DataMgr.Instance.DiamondCount));
        DataMgr.Instance.CurPlantLvExeValue = 3;
        Player.Press("LyPlant.OnClickUpgradePlantLevel");
        // With three steps the upgrade costs 10 diamonds (15 to 5), clears the steps and switches
        // the skin to "3".
        Assert.Equal((2, 5, 0), (DataMgr.Instance.PlantLevel, DataMgr.Instance.DiamondCount, DataMgr.Instance.CurPlantLvExeValue));
        Assert.Equal("3", Plant.SkeletonGraphic.Skin);
        Player.Wait(1.5f);
        Assert.Empty(Player.Errors);
        // After an upgrade the energy cost is shown and the diamond cost is hidden.
        Assert.Equal((true, false), (Plant.UpGradePowerNum.gameObject.activeInHierarchy, Plant.UpGradeDaimondNum.gameObject.activeInHierarchy));

        DataMgr.Instance.PlantLevel = 19;
        DataMgr.Instance.CurPlantLvExeValue = 3;
        DataMgr.Instance.DiamondCount = 50;
        Player.Press("LyPlant.OnClickUpgradePlantLevel");
        // Level 19 upgrades to 20, and with full steps again the reopened screen shows the max
        // image and no diamond button.
        Assert.Equal(20, DataMgr.Instance.PlantLevel);
        DataMgr.Instance.CurPlantLvExeValue = 3;
        Player.Press("LyPlant.OnClickClose");
        Player.Wait(1);
        Player.Press("LyMain.OnClickEnterPlant");
        Player.Wait(1);
        Assert.True(Plant.MaxImgGameObject.activeSelf);
        Assert.False(Plant.UpGradeDaimond.activeSelf);
    }

    [Fact]
    public void EnergyGrowsEverySecondOpenOrClosedAndOfflineEnergyIsCappedAndClaimedOnce()
    {
        Garden();
        DataMgr.Instance.CurPlantLvExeValue = 2;
        Player.Press("LyMain.OnClickEnterPlant");
        Player.Wait(1);
        int power = DataMgr.Instance.PowerCount;
        Player.Wait(2.1f);
        // Energy rises by 6 in 2.1 seconds, 3 per second, both with the screen open and after it
        // is closed.
        Assert.Equal(power + 6, DataMgr.Instance.PowerCount);
        Player.Press("LyPlant.OnClickClose");
        Player.Wait(1);
        power = DataMgr.Instance.PowerCount;
        Player.Wait(2.1f);
        Assert.Equal(power + 6, DataMgr.Instance.PowerCount);

        DataBase.WriteIntConfig("levels", 13);
        DataMgr.Instance.SetStartOffLineTime((Now - 600).ToString());
        Launch();
        LyDPower offline = Active<LyDPower>();
        // 600 seconds offline show as x 10, one per 60 seconds; the video doubles that to 20.
        Assert.Equal("x 10", offline.GetPowerTx._text.text);
        power = DataMgr.Instance.PowerCount;
        Player.Press("LyDPower.OnClickShowVideo");
        Player.Wait(2);
        Assert.Equal(power + 20, DataMgr.Instance.PowerCount);
        Assert.Null(Active<LyDPower>());

        DataMgr.Instance.SetStartOffLineTime((Now - 7200).ToString());
        // 7200 seconds would give 120 at that rate, but GetPowerNum returns 60, the cap.
        Assert.Equal(60, offline.GetPowerNum());
        Player.Press("LyMain.OnClickSetting");
        Player.Press("LySetting.OnClickBack");
        Player.Wait(1);
        // Once claimed, the offline layer does not open again when the menu comes back from
        // settings.
        Assert.Null(Active<LyDPower>());
    }

    [Fact]
    public void PropCreatorsCountDownPayWhenDoneAndTheNextLevelsStartAfterAllAreCollected()
    {
        DataMgr.Instance.PlantLevel = 2;
        DataMgr.Instance.CurShowPropCreatorLv = 1;
        Garden();
        Player.Press("LyMain.OnClickEnterPlant");
        Player.Wait(1.5f);
        CreateProp[] creators = Object.FindObjectsOfType<CreateProp>();
        Assert.Equal(2, creators.Length);
        // Plant level 2 with creator level 1 shows two creators; the coin creator ends about 60
        // seconds ahead, and collecting early pays nothing, leaving 100 coins.
        Assert.InRange(DataMgr.Instance.GetPlantItemEndTime("CoinCreater") - Now, 58, 60);
        creators[0].OnClickGetPlantReward();
        Assert.Equal(100, DataMgr.Instance.CoinCount);

        Launch();
        // The undo creator ends about 120 seconds ahead.
        Assert.InRange(DataMgr.Instance.GetPlantItemEndTime("UndoCreater") - Now, 118, 120);
        DataMgr.Instance.SetPlantItemEndTime("CoinCreater", Now.ToString());
        DataMgr.Instance.SetPlantItemEndTime("UndoCreater", Now.ToString());
        Player.Press("LyMain.OnClickEnterPlant");
        Player.Wait(1.5f);
        // With both end times set to now, a pause and resume leave no countdown showing.
        Player.Pause(true);
        Player.Pause(false);
        Assert.All(Object.FindObjectsOfType<CreateProp>(), c => Assert.False(c.Countdown.gameObject.activeInHierarchy));
        foreach (CreateProp creator in Object.FindObjectsOfType<CreateProp>())
        {
            creator.OnClickGetPlantReward();
        }
        Player.Wait(4);
        // Collecting both pays 10 coins and one undo, moves the creator level to 2 and refills the
        // slots with the coin and shop_01 icons.
        Assert.Equal(110, DataMgr.Instance.CoinCount);
        Assert.Equal(2, DataMgr.Instance.GetPropsTimes("Prop_Backward"));
        Assert.Equal(2, DataMgr.Instance.CurShowPropCreatorLv);
        Assert.Equal(new[] { "texture/coin", "texture/shop_01" }, Object.FindObjectsOfType<CreateProp>().Select(c => c.IconImage.sprite.name).OrderBy(n => n));
        // the reused slots show their new countdowns
        Assert.All(Object.FindObjectsOfType<CreateProp>(), c => Assert.True(c.Countdown.gameObject.activeInHierarchy));
    }
}
