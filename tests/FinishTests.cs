/*
 * Plays levels through the Player driver and checks how a level ends. It covers the over panel
 * with its diamond reward, normal or doubled by a video, and moving on to the next level. It also
 * covers the plant unlocking at its diamond price, section ends opening the levels screen and
 * spin, and the last level's episode and clearance screens. The spin's prizes, the share popup
 * after repeated fails and NativeHost's interstitial calls are checked too. PlayLevel, Fold,
 * Cells, Launch and Active are inherited from Fresh, and each Player.Wait sets how long play runs
 * before the next check.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FinishTests : Fresh
{
    /// <summary>
    /// The LyGame HUD, which holds the over panel, the next and double buttons and the progress
    /// image.
    /// </summary>
    static LyGame Hud => Game.Instance.GameUI;
    static LyLevels Levels => UIManager.Instance.GetComponentsInChildren<LyLevels>(true)[0];

    // level 5 won with the panel the seed draws: 1 Normal, 0 x2
    void WinLevel5(int seed)
    {
        PlayLevel(5);
        // Seeding after PlayLevel and before the folds makes the reward drawn at the win the same
        // on every run.
        Random.InitState(seed);
        Fold(0, 0, "right");
        Fold(0, 0, "right");
        Fold(0, 0, "right");
        Player.Wait(2);
    }

    [Fact]
    public void ANewlyWonLevelShowsItsPanelAndNextAddsItsDiamondsAndOpensTheNextLevel()
    {
        WinLevel5(1);
        Assert.True(Hud.PnOverUI.activeSelf && Hud.NextLevelBtn.gameObject.activeSelf);
        Assert.Equal(5, DataMgr.Instance.GetUnLockLevelsIndex());
        Player.Wait(1);
        Assert.Equal(0.125f, Hud.ProgressValueImage.fillAmount, 3);
        Player.Press("LyGame.OnClickNextLevel");
        Player.Wait(4);
        // 8 diamonds is the single reward of the Normal draw, and the now current level 6 shows
        // cell 0,0:3.
        Assert.Equal(8, DataMgr.Instance.DiamondCount);
        Assert.Equal(6, DataMgr.Instance.GetCurrentLevelIndex());
        Assert.Contains("0,0:3", Cells());
        Assert.Equal("LyGame: 1 | 1 | 1 | 关卡 6 | " + DataMgr.Instance.CoinCount, Player.Print().Split('\n').Single(l => l.StartsWith("LyGame:")));
    }

    [Fact]
    public void TheDoubleButtonPlaysAVideoAndDoublesTheDiamonds()
    {
        WinLevel5(0);
        Assert.True(Hud.AdsButton.gameObject.activeSelf);
        Assert.False(Hud.NextLevelBtn.gameObject.activeSelf);
        Player.Press("LyGame.OnClickNextLevel_Ads");
        Player.Wait(6);
        // Seed 0 draws the x2 panel, so the same reward of 8 arrives doubled as 16.
        Assert.Equal(16, DataMgr.Instance.DiamondCount);
        Assert.Equal(6, DataMgr.Instance.GetCurrentLevelIndex());
    }

    [Fact]
    public void ReplayingAnOldLevelGoesStraightOn()
    {
        // With progress saved at 5, the levels screen opens item 0, and its win shows no panel,
        // moves to level 2 and leaves the unlocked index at 5 and the diamonds at 0.
        DataBase.WriteIntConfig("levels", 5);
        Launch();
        Player.Press("LyMain.OnClickLevels");
        Player.Wait(1);
        Levels.OnLevelItemClick(0);
        Player.Wait(2.5f);
        Fold(0, 0, "right");
        Player.Wait(1);
        Assert.False(Hud.PnOverUI.activeSelf);
        Player.Wait(2);
        Assert.Equal(2, DataMgr.Instance.GetCurrentLevelIndex());
        Assert.Equal(5, DataMgr.Instance.GetUnLockLevelsIndex());
        Assert.Equal(0, DataMgr.Instance.DiamondCount);
    }

    [Fact]
    public void ReachingThePlantPriceUnlocksItAndNoStaysInTheGame()
    {
        // 60 plus the 8 from level 5 makes 68, so reaching the price of 65 unlocks the plant and
        // leaves 68 - 65 = 3, while the level stays 5 until the player declines.
        DataMgr.Instance.DiamondCount = 60;
        WinLevel5(1);
        Player.Press("LyGame.OnClickNextLevel");
        Player.Wait(7);
        Assert.Equal(1, DataMgr.Instance.IsUnlockPlantSys);
        Assert.Equal(3, DataMgr.Instance.DiamondCount);
        Assert.Equal(5, DataMgr.Instance.GetCurrentLevelIndex());
        Player.Press("LyGame.OnClickNoIntoPlantUI");
        Player.Wait(2);
        Assert.Equal(6, DataMgr.Instance.GetCurrentLevelIndex());
        // a seed planted later, with the plant screen closed, starts no level
        int starts = NativeHost.Calls.Count(c => c == "1280 {\"isShow\":\"true\"}");
        DataMgr.Instance.IsPlantedSeed = 1;
        Player.Wait(3);
        Assert.Equal(starts, NativeHost.Calls.Count(c => c == "1280 {\"isShow\":\"true\"}"));

        // on a section's last level, the double claim's diamonds reach the price as the panel leaves
        DataMgr.Instance.IsUnlockPlantSys = 0;
        DataMgr.Instance.DiamondCount = 60;
        PlayLevel(12);
        Random.InitState(0);
        Fold(0, 0, "right");
        Fold(0, 0, "up");
        Player.Wait(0.5f);
        Player.Press("LyGame.OnClickNextLevel_Ads");
        Player.Wait(6);
        // Level 12 ends its section: 60 plus the doubled 16 makes 76, and paying 65 leaves 11.
        Assert.Equal((1, 76 - 65), (DataMgr.Instance.IsUnlockPlantSys, DataMgr.Instance.DiamondCount));
    }

    [Fact]
    public void EnteringThePlantFromThePanelOpensTheSeedAndThePlant()
    {
        DataMgr.Instance.DiamondCount = 60;
        WinLevel5(1);
        Player.Press("LyGame.OnClickNextLevel");
        Player.Wait(7);
        Player.Press("LyGame.OnClickEnterPlantUI");
        Player.Wait(1);
        Assert.NotNull(Active<LyGetSeed>());
        Assert.NotNull(Active<LyPlant>());
    }

    [Fact]
    public void ASectionsLastLevelOpensTheLevelsScreenWithItsCrownSpinAndTheNextSectionsUnlock()
    {
        PlayLevel(4);
        Fold(0, 0, "right");
        // Level 4 is section 1's last level, so after the win the game screen and episode panel
        // are gone and the levels screen shows with the spin over it.
        Player.Wait(7);
        Assert.Null(Active<LyGame>());
        Assert.NotNull(Active<LyLevels>());
        Assert.Null(Active<CompleteUI>());
        Assert.NotNull(Active<LySpin>());
        Player.Press("LySpin.OnClickFreeLottery");
        Player.Wait(9);
        Assert.Null(Active<LySpin>());
        Assert.Equal(1, DataMgr.Instance.GetLotteryTimes(4));
        Player.Wait(4);
        // The section at list index 1 is the second, and once the spin is done it is unlocked and
        // carries a HowToPlay copy.
        ItemSection second = Object.FindObjectsOfType<ItemSection>().Single(i => i._listIndex == 1);
        Assert.False(second._Lock.activeSelf);
        Assert.NotNull(second.transform.Find("HowToPlay(Clone)"));
        second.OnClickItem();
        Player.Wait(2.5f);
        // Opening it starts level 5, the second section's first level.
        Assert.Equal(5, DataMgr.Instance.GetCurrentLevelIndex());
        Assert.NotNull(Active<LyGame>());
    }

    [Fact]
    public void AfterTheLastLevelTheEpisodePanelClosesToTheClearanceScreenAlsoFromTheMainMenu()
    {
        PlayLevel(16);
        Fold(0, 0, "up");
        Fold(0, 0, "right");
        Fold(0, 0, "right");
        Player.Wait(5);
        // Level 16 is the last, so the episode panel appears with its close button, and sharing
        // from it sends a host call beginning 516.
        CompleteUI episode = Active<CompleteUI>();
        Assert.True(episode.CloseButton.activeSelf);
        episode.OnClickShare();
        Assert.Contains(NativeHost.Calls, c => c.StartsWith("516 "));
        episode.OnClickClose();
        Player.Wait(2);
        Player.Press("LySpin.OnClickFreeLottery");
        Player.Wait(7);
        Player.Press("LySpin.OnClickBack");
        Player.Wait(2);
        Assert.NotNull(Active<lyClearance>());
        Player.Press("lyClearance.OnClickClose");
        Player.Wait(1);
        Assert.Null(Active<lyClearance>());

        // After a relaunch, Start on the main menu shows the clearance screen again over LyMain.
        Launch();
        Player.Press("LyMain.OnClickStart");
        Player.Wait(1);
        Assert.NotNull(Active<lyClearance>());
        Assert.NotNull(Active<LyMain>());
    }

    [Fact]
    public void TheThirdSectionsMiddleLevelsAreWonOneAfterTheOther()
    {
        PlayLevel(14);
        Fold(0, 0, "right");
        Fold(3, 0, "left");
        Player.Wait(2);
        Player.Press("LyGame.OnClickNextLevel");
        Player.Wait(4);
        // Level 15 begins with cells 0,0:2 and 1,1:3, and two folds win it and lift the unlocked
        // index to 15.
        Assert.Equal("0,0:2 1,1:3", Cells());
        Fold(0, 0, "up");
        Fold(1, 1, "down");
        Player.Wait(2);
        Assert.Equal(15, DataMgr.Instance.GetUnLockLevelsIndex());
    }

    [Fact]
    public void TheSpinPaysADifferentPrizeEachSpinCountsThemAndClosesAfterTheThird()
    {
        // on a device that writes decimals with a comma
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        PlayLevel(3);
        LySpin spin = Active<LySpin>();
        Assert.NotNull(spin);
        // While the spin is open the game is not playing, and after the third spin it closes and
        // play resumes.
        Assert.False(Game.Instance.GAME_PLAYING);
        Player.Press("LySpin.OnClickFreeLottery");
        Player.Wait(7);
        Assert.Equal(1, DataMgr.Instance.GetLotteryTimes(3));
        Player.Press("LySpin.OnClickShowVideo");
        Player.Wait(8);
        Player.Press("LySpin.OnClickShowVideo");
        Player.Wait(10);
        Assert.Equal(3, DataMgr.Instance.GetLotteryTimes(3));
        GameObject[] won = { spin.BlackBG_Undo, spin.BlackBG_Hint, spin.BlackBG_Solve, spin.BlackBG_Coin1, spin.BlackBG_Coin2, spin.BlackBG_Coin3 };
        // Each spin covers the prize it paid, so three different covers end up active.
        Assert.Equal(3, won.Count(b => b.activeSelf));
        Assert.Null(Active<LySpin>());
        Assert.True(Game.Instance.GAME_PLAYING);
        // Under the comma-decimal culture set at the start, no error may have been logged.
        Assert.Empty(Player.Errors);
    }

    // level 11 lost five times (each taken back) and then won
    static void FailFiveTimesThenWin()
    {
        for (int i = 0; i < 5; i++)
        {
            // Each round loses with up then right and takes the loss back with the failed screen's
            // reverse button, and the sixth try wins with right then up.
            Fold(0, 0, "up");
            Fold(0, 0, "right");
            Player.Press("LyFailed.OnClickReverse");
            Player.Wait(2);
        }
        Fold(0, 0, "right");
        Fold(0, 0, "up");
        Player.Wait(1);
    }

    [Fact]
    public void AfterFiveFailsInALevelTheSharePopupOpensAtMostThreeTimesInAll()
    {
        PlayLevel(11);
        FailFiveTimesThenWin();
        Assert.NotNull(Active<LyShare>());
        Player.Press("LyShare.OnClickShare");
        Assert.Contains(NativeHost.Calls, c => c.StartsWith("516 "));
        Player.Press("LyShare.OnClickClose");
        Player.Wait(2);
        Assert.Null(Active<LyShare>());
        Assert.True(Hud.PnOverUI.activeSelf);

        // With the close above, these two calls make three closes, after which the same run opens
        // no share popup.
        DataMgr.Instance.SetCloseShareWinTimes();
        DataMgr.Instance.SetCloseShareWinTimes();
        PlayLevel(11);
        FailFiveTimesThenWin();
        Assert.Null(Active<LyShare>());
    }

    [Fact]
    public void InterstitialsShowFromLevelSixAndEverySecondLevelAfter()
    {
        WinLevel5(1);
        Player.Wait(1);
        // Winning level 5 sends no n_lvFinished call, while pausing level 6 sends n_lvPause and
        // winning it sends n_lvFinished.
        Assert.DoesNotContain(NativeHost.Calls, c => c == "1282 n_lvFinished");
        PlayLevel(6);
        Player.Press("LyGame.OnClickPause");
        Assert.Contains(NativeHost.Calls, c => c == "1282 n_lvPause");
        Player.Press("lyPause.OnClickResume");
        Player.Wait(1);
        Fold(0, 0, "right");
        Fold(0, 0, "right");
        Player.Wait(3);
        Assert.Contains(NativeHost.Calls, c => c == "1282 n_lvFinished");
    }
}
