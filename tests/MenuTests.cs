/*
 * Drives the main menu, level browser, settings, pause, shop, daily reward, notices and test panel
 * through Player presses on named handlers, and checks what the layers show, what DataMgr saves
 * and what is sent to NativeHost. Layer finds a UIManager child layer even while it is inactive,
 * for direct calls on layers not yet open, while Active only finds active objects and so tells
 * whether a layer is showing. NativeHost calls are matched by their leading code. Most tests write
 * a "levels" value and then Launch.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Fresh
{
    static T Layer<T>() where T : Component => UIManager.Instance.GetComponentsInChildren<T>(true)[0];

    [Fact]
    public void TheMainMenuShowsTheNewestSectionAndItsProgressWithTheLockedPlant()
    {
        // With five levels won, the menu offers level 6 and the section for levels 5 to 12, with
        // two of its eight progress marks lit and 100 coins.
        DataBase.WriteIntConfig("levels", 5);
        Launch();
        LyMain main = Active<LyMain>();
        Assert.Equal("关卡 6", main._lvText._text.text);
        Assert.Equal("100", main.CoinText.text);
        Assert.Equal(("Silver", "关卡 5~12", "Section 2"), (main.EpisodeText._text.text, main.LevelRangeText._text.text, main.PassText._text.text));
        Assert.True(main.LandscapeParent.Find("LandscapeImg (2)(Clone)").gameObject.activeSelf);
        Assert.Equal(new[] { true, true, false, false, false, false, false, false }, main.Progresses.Select(p => p.activeSelf));
        Assert.Single(main.SurpriseLvParent.GetComponentsInChildren<SurpriseLvTip>());
        // The plant starts locked: its button is not interactable, grey, and asks for level 13.
        Assert.False(main.MyPlantButton.interactable);
        Assert.Same(main.Gray, main.MyPlantButton.image.material);
        Assert.Equal("Reach Level 13", main.UnloadPlantLv._text.text);

        DataMgr.Instance.IsUnlockPlantSys = 1;
        DataMgr.Instance.DiamondCount = 20;
        DataMgr.Instance.CurPlantLvExeValue = 3;
        // Deactivating and reactivating the menu makes it read the plant values set above, so the
        // button opens and the update marker shows.
        main.gameObject.SetActive(false);
        main.gameObject.SetActive(true);
        Assert.True(main.MyPlantButton.interactable && main.UpdateImg.activeSelf);
        Assert.False(main.LockPlantImg.activeSelf);
        Assert.False(main.UnloadPlantLv.gameObject.activeInHierarchy);
    }

    [Fact]
    public void TheMainMenusButtonsOpenSettingsShopLevelsAndTheNextLevel()
    {
        DataBase.WriteIntConfig("levels", 5);
        Launch();
        Player.Press("LyMain.OnClickSetting");
        Assert.NotNull(Active<LySetting>());
        Player.Press("LySetting.OnClickBack");
        // Each back or close press is followed by a wait so the closing layer is gone before the
        // next press.
        Player.Wait(1);
        Player.Press("LyMain.OnClickEnterShop");
        Assert.NotNull(Active<LyVideo>());
        Player.Wait(1);
        Player.Press("LyVideo.OnClickClose");
        Player.Wait(1);
        Player.Press("LyMain.OnClickLevels");
        Player.Wait(1);
        Assert.NotNull(Active<LyLevels>());
        // The level browser replaces the main menu instead of opening over it.
        Assert.Null(Active<LyMain>());
        Player.Press("LyLevels.OnClickBack");
        Player.Wait(1);
        Player.Press("LyMain.OnClickStart");
        Player.Wait(2.5f);
        // Start opens level 6, the one after the five won.
        Assert.Equal(6, DataMgr.Instance.GetCurrentLevelIndex());
        Assert.NotNull(Active<LyGame>());
    }

    [Fact]
    public void TheLevelsBrowserShowsSectionStatesOpensLevelsStartsOneAndGoesBack()
    {
        DataBase.WriteIntConfig("levels", 5);
        Launch();
        Player.Press("LyMain.OnClickLevels");
        Player.Wait(1);
        ItemSection[] sections = Object.FindObjectsOfType<ItemSection>().OrderBy(s => s._listIndex).ToArray();
        // Three sections are built; only the first shows its status image and only the third is
        // locked.
        Assert.Equal(new[] { 0, 1, 2 }, sections.Select(s => s._listIndex));
        Assert.Equal(new[] { true, false, false }, sections.Select(s => s._imgStatus.gameObject.activeSelf));
        Assert.Equal(new[] { false, false, true }, sections.Select(s => s._Lock.activeSelf));

        sections[1].OnClickItem();
        Player.Wait(0.5f);
        ItemLevel[] levels = Object.FindObjectsOfType<ItemLevel>().OrderBy(l => l._listIndex).ToArray();
        // Section 1 lists levels 5 to 12: level 5 finished, 6 unlocked and 7 locked.
        Assert.Equal(new[] { "5", "6", "7", "8", "9", "10", "11", "12" }, levels.Select(l => l._levels._text.text));
        Assert.Same(levels[0].sp_finished, levels[0]._imgStatus.sprite);
        Assert.Same(levels[1].sp_unlcok, levels[1]._imgStatus.sprite);
        Assert.Same(levels[2].sp_locked, levels[2]._imgStatus.sprite);
        // Levels 5 and 6 share a row, and level 8 sits lower.
        Assert.Equal(levels[1].transform.localPosition.y, levels[0].transform.localPosition.y);
        Assert.True(levels[3].transform.localPosition.y < levels[0].transform.localPosition.y);

        Player.Press("LyLevels.OnClickBack");
        Player.Wait(0.5f);
        // Back from the level list switches the same layer to its section list instead of closing
        // it.
        Assert.True(Layer<LyLevels>().scr_sections.gameObject.activeSelf);
        Assert.False(Layer<LyLevels>().scr_levels.gameObject.activeSelf);
        sections[0].OnClickItem();
        Player.Wait(0.5f);
        // The item at index 2 of section 0 starts level 3.
        Object.FindObjectsOfType<ItemLevel>().Single(l => l._listIndex == 2).OnClickItem();
        Player.Wait(2.5f);
        Assert.Equal(3, DataMgr.Instance.GetCurrentLevelIndex());
        Assert.NotNull(Active<LyGame>());
    }

    [Fact]
    public void ScrollingTheSectionsAddsTheNextRow()
    {
        DataBase.WriteIntConfig("levels", 1);
        Launch();
        Player.Press("LyMain.OnClickLevels");
        Player.Wait(1);
        // With one level won only two sections are built; moving the content up by 900 and calling
        // OnChangeValue builds a third.
        Assert.Equal(2, Object.FindObjectsOfType<ItemSection>().Length);
        ScrollView sections = Layer<LyLevels>().scr_sections;
        sections.trans_content.anchoredPosition -= new Vector2(0, 900);
        sections.OnChangeValue(Vector2.zero);
        Assert.Equal(3, Object.FindObjectsOfType<ItemSection>().Length);
    }

    [Fact]
    public void SettingsToggleMusicAndVibrationSavedAndAppliedAndReachTheHost()
    {
        DataBase.WriteIntConfig("levels", 1);
        Launch();
        Player.Press("LyMain.OnClickSetting");
        LySetting setting = Active<LySetting>();
        Player.Press("LySetting.OnClickMusic");
        Player.Press("LySetting.OnClickShake");
        // One press each turns music and vibration off, and the music icon and the saved music
        // value follow.
        Assert.True(AudioMgr.Instance.isMute);
        Assert.False(AudioMgr.Instance._isOpenShake);
        Assert.Equal("texture/pause_music_off", setting.BtnMusicIcon.sprite.name);
        Assert.Equal(0, DataMgr.Instance.GetMusic("music", 1));
        Player.Press("LySetting.OnClickMusic");
        Assert.False(AudioMgr.Instance.isMute);
        Assert.Equal("texture/pause_music_on", setting.BtnMusicIcon.sprite.name);
        Player.Press("LySetting.OnClickShare");
        Player.Press("LySetting.OnClickRateUs");
        Player.Press("LySetting.OnClickMailUs");
        Player.Press("LySetting.OnClickUser");
        // Share, rate, mail and user presses together must send calls starting with each of the
        // three codes.
        Assert.True(new[] { "516 ", "517", "519 " }.All(code => NativeHost.Calls.Any(c => c.StartsWith(code))));
        Player.Press("LySetting.OnClickBack");
        Player.Wait(1);
        Assert.Null(Active<LySetting>());

        Launch();
        // The vibration setting survives a relaunch.
        Assert.False(AudioMgr.Instance._isOpenShake);
    }

    [Fact]
    public void PauseTakesTheBannerDownAndResumesGoesHomeOrToTheLevels()
    {
        PlayLevel(2);
        Player.Press("LyGame.OnClickPause");
        Player.Wait(0.2f);
        Assert.NotNull(Active<lyPause>());
        Assert.False(Game.Instance.GAME_PLAYING);
        // Pausing sends a 1280 call with isShow false as the last call with that code.
        Assert.Equal("1280 {\"isShow\":\"false\"}", NativeHost.Calls.Last(c => c.StartsWith("1280")));
        Player.Press("lyPause.OnClickShake");
        Assert.False(AudioMgr.Instance._isOpenShake);
        Player.Press("lyPause.OnClickShare");
        Assert.Contains(NativeHost.Calls, c => c.StartsWith("516 "));
        Player.Key(KeyCode.Escape);
        Player.Wait(1);
        // Escape closes the pause layer and the game plays again.
        Assert.Null(Active<lyPause>());
        Assert.True(Game.Instance.GAME_PLAYING);

        Player.Press("LyGame.OnClickPause");
        Player.Wait(0.5f);
        Player.Press("lyPause.OnClickHome");
        Player.Wait(1.5f);
        Assert.NotNull(Active<LyMain>());
        // Home returns to the main menu and removes the game layer.
        Assert.Null(Active<LyGame>());

        Player.Press("LyMain.OnClickStart");
        Player.Wait(2.5f);
        Player.Press("LyGame.OnClickPause");
        Player.Wait(0.5f);
        Player.Press("lyPause.OnClickLevels");
        Player.Wait(1.5f);
        Assert.NotNull(Active<LyLevels>());
    }

    [Fact]
    public void AScreenshotFromThePauseScreenIsSharedAndThenTheBoardAndThePauseScreenComeBack()
    {
        PlayLevel(2);
        int blocks = Object.FindObjectsOfType<Block>().Length;
        Player.Press("LyGame.OnClickPause");
        Player.Wait(0.5f);
        // The screenshot runs with the pause layer named; after eight seconds the share has been
        // sent with its text, the pause layer and every block are back, and the screenshot text is
        // hidden.
        Player.Press("LyGame.OnClickScreenShot", "LyPause");
        Player.Press("lyPause.OnClickResume");
        Player.Wait(8);
        Assert.Contains(NativeHost.Calls, c => c.StartsWith("516 ") && c.Contains("快瞧！我发现了一个有趣的拼图!"));
        Assert.NotNull(Active<lyPause>());
        Assert.Equal(blocks, Object.FindObjectsOfType<Block>().Length);
        Assert.False(Game.Instance.GameUI.ScreenShotText.gameObject.activeInHierarchy);

        // a second screenshot ends once, on the share's answer: a resumed game stays resumed
        Player.Press("LyGame.OnClickScreenShot", "LyPause");
        Player.Press("lyPause.OnClickResume");
        Player.Wait(3);
        // After three seconds the pause layer is back even though resume was pressed; only the
        // next resume closes it.
        Assert.NotNull(Active<lyPause>());
        Player.Press("lyPause.OnClickResume");
        Player.Wait(5);
        Assert.Null(Active<lyPause>());
        // No OnShareDone handler is left on the callback once the screenshot ends.
        Assert.DoesNotContain(EldaRaSDK.CallBack.GetInvocationList(), d => d.Method.Name == "OnShareDone");
    }

    [Fact]
    public void FreeCoinsByVideoPayWithANoticeAndClosingTheOverlayCancels()
    {
        DataBase.WriteIntConfig("levels", 1);
        Launch();
        Player.Press("LyMain.OnClickEnterShop");
        Player.Wait(1);
        LyVideo video = Active<LyVideo>();
        // The load overlay's video is started directly; DisableSelf closes it before it pays, so
        // coins stay at 100 and the shop stays open.
        UIManager.Instance.LyLoad.OnClickVideo(video);
        Assert.True(UIManager.Instance.LyLoad.gameObject.activeSelf);
        UIManager.Instance.LyLoad.DisableSelf();
        Player.Wait(1);
        Assert.Equal(100, DataMgr.Instance.CoinCount);
        Assert.NotNull(Active<LyVideo>());

        UIManager.Instance.LyLoad.OnClickVideo(video);
        Player.Wait(1);
        // Left to finish, the video pays 30 coins with a "+ 30" notice; 2.5 seconds later the
        // notice and the shop are both closed.
        Assert.Equal(130, DataMgr.Instance.CoinCount);
        Assert.Equal("+ 30", Active<LyCoins>()._txCoins.text);
        Player.Wait(2.5f);
        Assert.Null(Active<LyCoins>());
        Assert.Null(Active<LyVideo>());
    }

    [Fact]
    public void TheDailyRewardShowsOnceADayAfterALevelAndPaysThatDaysCoins()
    {
        PlayLevel(2);
        // After a level has been played, the next launch offers the daily reward; claiming once
        // pays 10, from 100 to 110, and a same-day relaunch offers nothing.
        Launch();
        Assert.NotNull(Active<lyDDaily>());
        Player.Press("lyDDaily.OnClaimX1");
        Player.Wait(3);
        Assert.Equal(110, DataMgr.Instance.CoinCount);
        Assert.Null(Active<lyDDaily>());
        Launch();
        Assert.Null(Active<lyDDaily>());

        // Moving loginDays back 86400 seconds, one day, makes the next launch a second day: day
        // one ticked, day two marked today, and the double claim adds 40, from 110 to 150.
        DataBase.WriteConfig("loginDays", (Utility.GetTimeToday() - 86400).ToString());
        PlayLevel(2);
        Launch();
        lyDDaily daily = Active<lyDDaily>();
        Assert.True(daily.DailyItems[0].GouObj.activeSelf && daily.DailyItems[1].TodayImg.activeSelf);
        Player.Press("lyDDaily.OnClaimX2");
        Player.Wait(4);
        Assert.Equal(150, DataMgr.Instance.CoinCount);
    }

    [Fact]
    public void CoinAndPropNoticesAddTheirAmountsAndCloseAfterTwoSeconds()
    {
        DataBase.WriteIntConfig("levels", 1);
        Launch();
        LyCoins coins = Layer<LyCoins>();
        coins.ShowNotice(25);
        // ShowNotice adds its amount, 100 + 25 = 125, with the coin icon.
        Assert.Equal(125, DataMgr.Instance.CoinCount);
        Assert.Equal("texture/coin", coins.Icon.sprite.name);
        coins.ShowGetProps(SpinRewardType.HINT, 2);
        // Two hint props are added to the one the player starts with, giving 3.
        Assert.Equal(3, DataMgr.Instance.GetPropsTimes("Prop_Hint"));
        Assert.Equal(("+ 2", "texture/shop_01"), (coins._txCoins.text, coins.Icon.sprite.name));
        coins.ShowNotice(-1);
        // A negative amount shows the failed status; the notice closes itself within 2.5 seconds.
        Assert.Equal("Purcharse Failed", coins._txStatus.text);
        Player.Wait(2.5f);
        Assert.Null(Active<LyCoins>());
    }

    [Fact]
    public void TheBackKeyShowsTheExitAdOnTheMainMenuClosesLayersAndPausesTheGame()
    {
        DataBase.WriteIntConfig("levels", 1);
        Launch();
        Player.Key(KeyCode.Escape);
        // Escape on the main menu sends exactly one 1286 call.
        Assert.Single(NativeHost.Calls, c => c == "1286");
        Player.Press("LyMain.OnClickSetting");
        Player.Key(KeyCode.Escape);
        Player.Wait(1);
        Assert.Null(Active<LySetting>());
        // With settings open, Escape closes settings and sends no further 1286 call.
        Assert.Single(NativeHost.Calls, c => c == "1286");

        Player.Press("LyMain.OnClickStart");
        Player.Wait(2.5f);
        Player.Key(KeyCode.Escape);
        Player.Wait(0.5f);
        // In a level, Escape opens the pause layer.
        Assert.NotNull(Active<lyPause>());
    }

    [Fact]
    public void TestModeShowsItsPanelStartsTheTypedLevelAndClearsData()
    {
        // Launch is not used here: the player is stepped only until a UIManager exists, so IsTest
        // is set before the rest of start-up runs.
        Forget();
        Player.Start(Scenes.Build, dataFolder);
        while (Object.FindObjectOfType<UIManager>() == null)
        {
            Player.Step();
        }
        UIManager.Instance.IsTest = true;
        DataBase.WriteIntConfig("levels", 1);
        Player.Wait(3);
        Assert.True(UIManager.Instance.TestMode.activeSelf);
        Assert.Contains("FPS", Player.Print());
        LyMain main = Active<LyMain>();
        Assert.Equal("2", main.LevelTextField.text);
        // Test mode fills the level field with 2 and sets coins to 10100.
        Assert.Equal(10100, DataMgr.Instance.CoinCount);
        Toggle on = new GameObject("toggle").AddComponent<Toggle>();
        on.isOn = true;
        // One Toggle with isOn true feeds all three test switches.
        UIManager.Instance.OnIsOpenTestSkip(on);
        UIManager.Instance.OnIsCloseFailedUI(on);
        UIManager.Instance.OnIsClosePropBtns(on);
        Assert.True(UIManager.Instance.IsOpenTestSkip && UIManager.Instance.IsCloseFailedUI && UIManager.Instance.IsClosePropBtns);
        main.LevelTextField.text = "4";
        Player.Press("LyMain.OnClickStart");
        Player.Wait(2.5f);
        Assert.Equal(4, DataMgr.Instance.GetCurrentLevelIndex());
        UIManager.Instance.OnClickClearData();
        // Clearing data resets the unlock index to 0.
        Assert.Equal(0, DataMgr.Instance.GetUnLockLevelsIndex());

        UIManager.Instance.IsTest = false;
        UIManager.Instance.OnIsOpenTestSkip(on);
        // With IsTest off the switch stays off even though the toggle is on.
        Assert.False(UIManager.Instance.IsOpenTestSkip);
    }

    [Fact]
    public void TheBonusBoxPaysItsCoinsAndMovesToTheNextBox()
    {
        PlayLevel(2);
        lyDBonusLevelAds box = Layer<lyDBonusLevelAds>();
        // The bonus box layer is entered directly; it pauses the game and offers 10 coins.
        box.EventEnterLayer();
        Player.Wait(0.5f);
        Assert.Equal("10", box._baseGold.text);
        Assert.False(Game.Instance.GAME_PLAYING);
        Player.Press("lyDBonusLevelAds.OnClickClose");
        Player.Wait(3);
        // Closing it pays the 10 coins, from 100 to 110, records box level 1, closes the layer and
        // resumes the game.
        Assert.Equal(110, DataMgr.Instance.CoinCount);
        Assert.Equal(1, DataMgr.Instance.GetGotBoxRewardLevel());
        Assert.Null(Active<lyDBonusLevelAds>());
        Assert.True(Game.Instance.GAME_PLAYING);
    }
}
