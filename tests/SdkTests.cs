/*
 * Drives the SDK end to end inside a simulated player. Each test calls Launch, works the SDK
 * through EldaRaSDK and its singletons, and moves simulated time on with Player.Wait or
 * Player.Step. It then checks return values, callbacks or the strings recorded in
 * NativeHost.Calls. NativeHost also holds the host's state, so tests put owned products and config
 * entries there before the SDK reads them. Several tests save and launch again to show that
 * TGDUserData carries over, and two first set a culture whose decimal separator is a comma.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SdkTests : Fresh
{
    /// <summary>
    /// Matches by prefix, so a call's code alone, or its code plus the start of its payload, is
    /// enough; it passes if any recorded call matches, however often it was sent.
    /// </summary>
    static bool Sent(string call) => NativeHost.Calls.Any(c => c.StartsWith(call));

    [Fact]
    public void ARewardedVideoPaysOnEachVideoNodeAndFailsWithoutAnItem()
    {
        Launch();
        // Each listed node must pay: after one simulated second the callback reports success and
        // the video counter has gone up by exactly one, so the seven nodes add seven in all.
        foreach (string node in new[] { "v_claimBox", "v_claimDiamond", "v_daily", "v_getCoin", "v_spin", "v_skipLevel", "v_power" })
        {
            int videos = TGDUserData.GetInstance().USER_I_TIMES_VIDEO;
            // Starts at noAds so that the success assert proves the callback really ran.
            TGResultAdType result = TGResultAdType.noAds;
            EldaRaSDK.AdVideoShow(node, r => result = r);
            Player.Wait(1);
            Assert.Equal(TGResultAdType.success, result);
            Assert.Equal(videos + 1, TGDUserData.GetInstance().USER_I_TIMES_VIDEO);
        }
        // A node not in the list has no answer after three seconds, so the value is still noAds,
        // and by five seconds it has been told fail.
        TGResultAdType none = TGResultAdType.noAds;
        EldaRaSDK.AdVideoShow("v_unlisted", r => none = r);
        Player.Wait(3);
        Assert.Equal(TGResultAdType.noAds, none);
        Player.Wait(2);
        Assert.Equal(TGResultAdType.fail, none);
    }

    [Fact]
    public void AnInterstitialShowsOnItsNodeUnderTheStrategysConditionsAndLimits()
    {
        Launch();
        // AdNgsShow returns true at once for a known interstitial node, but the host call naming
        // the node is only checked after a simulated second.
        Assert.True(EldaRaSDK.AdNgsShow("n_lvFinished"));
        Player.Wait(1);
        Assert.True(Sent("1282 n_lvFinished"));
        // A video node and an unknown node are both refused as interstitials.
        Assert.False(EldaRaSDK.AdNgsShow("v_getCoin"));
        Assert.False(EldaRaSDK.AdNgsShow("n_unknown"));

        TGOPersona persona = TGOPersona.Instance;
        // Conditions are brace-wrapped terms joined by commas, and all must hold: playTimes>=2 is
        // false before any plays are counted, and after two GamePlaytimes calls it holds together
        // with removeAdsStatus=0.
        Assert.False(persona.AnalyzingCondition("{playTimes>=2}"));
        EldaRaSDK.GamePlaytimes();
        EldaRaSDK.GamePlaytimes();
        Assert.True(persona.AnalyzingCondition("{playTimes>=2},{removeAdsStatus=0}"));
        // maxTimes=1 allows one hit per node, true before SetHitByNode and false after;
        // cdSeconds=60 also refuses straight after the hit, because sixty seconds have not passed.
        Assert.True(persona.AnalyzingCalculation("n_test", "{maxTimes=1}"));
        persona.SetHitByNode("n_test");
        Assert.False(persona.AnalyzingCalculation("n_test", "{maxTimes=1}"));
        Assert.False(persona.AnalyzingCalculation("n_test", "{cdSeconds=60}"));
        // the count holds on the next launch that day, and a launch on a later day starts a new count
        TGDUserData.GetInstance().Save();
        Launch();
        Assert.Equal(0, TGDUserData.GetInstance().m_Int_DayGapOpen);
        Assert.False(TGOPersona.Instance.AnalyzingCalculation("n_test", "{maxTimes=1}"));
        // Moving the last-open day back by one and saving makes the next launch count a day gap of
        // 1, and that gives the node one more hit under maxTimes=1.
        TGDUserData.GetInstance().USER_I_DAY_LASTOPEN = int.Parse(System.DateTime.Now.AddDays(-1).ToString("yyyyMMdd"));
        TGDUserData.GetInstance().Save();
        Launch();
        // Read again after Launch so the checks use this launch's persona.
        persona = TGOPersona.Instance;
        Assert.Equal(1, TGDUserData.GetInstance().m_Int_DayGapOpen);
        Assert.True(persona.AnalyzingCalculation("n_test", "{maxTimes=1}"));
        persona.SetHitByNode("n_test");
        Assert.False(persona.AnalyzingCalculation("n_test", "{maxTimes=1}"));

        // an item kept for the splash shows as the splash, though another placement took the item since
        int splashes = NativeHost.Calls.Count(c => c == "1285 nd_splash");
        TGOPSItem splash = EldaRaSDK.OPSGetItem("nd_splash");
        // Taking the n_lvPause item between getting the splash item and showing it must not change
        // what is shown: the host still gets one more call naming nd_splash.
        EldaRaSDK.OPSGetItem("n_lvPause");
        EldaRaSDK.OPSActionShow(splash);
        Assert.Equal(splashes + 1, NativeHost.Calls.Count(c => c == "1285 nd_splash"));

        // The banner and exit ad calls are both checked by prefix in a single assertion.
        EldaRaSDK.AdBanner(true);
        EldaRaSDK.AdExitShow();
        Assert.True(Sent("1280 {\"isShow\":\"true\"}") && Sent("1286"));
    }

    [Fact]
    public void AnUnpaidPurchaseAndAnEmptyRestoreLeaveAdsOn()
    {
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        Launch();
        bool? bought = null, restored = null;
        // NativeHost.owned does not hold remove_ads yet, so the buy reports false, while the
        // restore reports true with nothing to restore; neither turns on remove-ads or the
        // subscription, so the banner call is still the host's last call.
        EldaRaSDK.IapBuy("", "1.99", "removeAds", ok => bought = ok, true);
        EldaRaSDK.IapRestore(ok => restored = ok);
        Player.Step(2);
        Assert.False(bought);
        Assert.True(restored);
        Assert.False(EldaRaSDK.UserHasRemoveAds() || EldaRaSDK.UserStatusSub());
        EldaRaSDK.AdBanner(true);
        Assert.Equal("1280 {\"isShow\":\"true\"}", NativeHost.Calls.Last());

        // Once the product is owned, the same buy succeeds, records 1.99 as the purchase amount
        // under the comma-decimal culture, and stops the interstitial from showing.
        NativeHost.owned.Add("remove_ads");
        EldaRaSDK.IapBuy("", "1.99", "removeAds", ok => bought = ok, true);
        Player.Step(2);
        Assert.True(bought);
        Assert.Equal(1.99f, TGDUserData.GetInstance().USER_F_AMOUNT_IAP);
        Assert.True(EldaRaSDK.UserHasRemoveAds());
        Assert.False(EldaRaSDK.AdNgsShow("n_lvPause"));
    }

    [Fact]
    public void RemoteConfigAnswersTheServersValueOrItsDefault()
    {
        Launch();
        // With no server value, the int getter returns the given default of 6 and the string
        // getter returns an empty string; setting NativeHost.config to "4" afterwards changes both
        // answers, so the value is not kept from the first read.
        Assert.Equal(6, EldaRaSDK.YBGetIntConfig("lvFinished_start", 6));
        Assert.Equal("", EldaRaSDK.YBGetStringConfig("lvFinished_start"));
        NativeHost.config["lvFinished_start"] = "4";
        Assert.Equal(4, EldaRaSDK.YBGetIntConfig("lvFinished_start", 6));
        Assert.Equal("4", EldaRaSDK.YBGetStringConfig("lvFinished_start"));
        // A key with no entry also gives an empty string from UTGetOnlineConfig.
        Assert.Equal("", EldaRaSDK.UTGetOnlineConfig("_Config_TGO_NEW"));
    }

    [Fact]
    public void AnalyticsEventsReachTheHostAndAOnceOnlyTokenIsSentOnce()
    {
        Launch();
        TGDEvent.Instance.lvStart(3);
        // Each event goes to the host as a 1024 call whose JSON payload holds event_id and the
        // parameters, with numbers sent as strings such as "3".
        Assert.Contains(NativeHost.Calls, c => c.StartsWith("1024 ") && c.Contains("\"event_id\":\"lvStart\"") && c.Contains("\"lv\":\"3\""));
        // Completing a level and starting the next must send first_win exactly once; Assert.Single
        // fails on zero sends or on a repeat.
        TGDEvent.Instance.lvComplete(3);
        TGDEvent.Instance.lvStart(4);
        Assert.Single(NativeHost.Calls, c => c == "1026 first_win");

        // resGet stores the new total, 130 after gaining 30, as the last count for coin, and
        // resReport sends that total as lvplant after one frame step.
        TGDEvent.Instance.resGet(TGCResGetFrom.video, TGCResType.coin, 30, 130);
        Assert.Equal(130, TGDEvent.Instance.GetResLastCount("coin"));
        TGDEvent.Instance.resReport("coin");
        Player.Step();
        Assert.Contains(NativeHost.Calls, c => c.Contains("\"event_id\":\"resReport\"") && c.Contains("\"lvplant\":\"130\""));
    }

    [Fact]
    public void PushCloudShareRateMailFollowUrlAndVibrateReachTheHost()
    {
        Launch();
        string status = null;
        bool? shared = null, followed = null;
        // Notice, share and follow all answer through callbacks within two steps: notice status
        // "1", with share and follow both successful.
        TGOPush.Instance.CheckNotice(s => status = s);
        EldaRaSDK.OPShare(ok => shared = ok, "text");
        EldaRaSDK.OPFbFollow(ok => followed = ok);
        Player.Step(2);
        Assert.Equal("1", status);
        Assert.True(shared == true && followed == true);

        // Cloud data set under a key reads back as the same string at once.
        EldaRaSDK.ACCSetData("save", "{\"lv\":3}");
        Assert.Equal("{\"lv\":3}", EldaRaSDK.ACCGetData("save"));
        // OPRate returns true; the mail, URL and vibrate calls are checked by prefix, and the
        // vibrate call carries 3 although 7 was passed.
        Assert.True(EldaRaSDK.OPRate());
        EldaRaSDK.OPMail("a@b.c");
        EldaRaSDK.OPOpenUrl("https://example.org");
        EldaRaSDK.UTVibrate(7);
        Assert.True(Sent("519 ") && Sent("520 https://example.org") && Sent("784 3"));
    }

    /// <summary>
    /// Records only what the callbacks pass in; each field stays at -1 until its callback runs.
    /// </summary>
    class TimeListener : TGUITime
    {
        public long utc = -1;
        public int offline = -1;
        public void NetworkTime(long utcTime, long localTime, int offlineTime) { utc = utcTime; }
        public void OfflineTime(int offlineTime) { offline = offlineTime; }
    }

    [Fact]
    public void TimeComesFromTheHostOnResume()
    {
        Launch();
        TimeListener time = new TimeListener();
        TGUTime.Instance.SetListener(time);
        // Pausing and then resuming makes the time class hear from the host, with a positive UTC
        // time and zero offline seconds.
        Player.Pause(true);
        Player.Pause(false);
        Assert.True(time.utc > 0);
        Assert.Equal(0, time.offline);

        // the simulated clock counts seconds, not calls
        TGUTime t = TGUTime.Instance;
        // Two reads with no time between them agree, and 3.5 simulated seconds add 3, so the clock
        // counts whole seconds.
        long simulated = t.GetSimulationTime();
        Assert.Equal(simulated, t.GetSimulationTime());
        Player.Wait(3.5f);
        Assert.Equal(simulated + 3, t.GetSimulationTime());
        // days count from the start date's midnight, and a week runs Monday 1 to Sunday 7
        Assert.Equal(0, t.GetDistanceDay(20261213, t.DateTimeToTimestamp(new System.DateTime(2026, 12, 13, 10, 0, 0))));
        Assert.Equal(1, t.GetDistanceDay(20261213, t.DateTimeToTimestamp(new System.DateTime(2026, 12, 14, 13, 0, 0))));
        long sunday = t.DateTimeToTimestamp(new System.DateTime(2026, 12, 13, 15, 0, 0));
        // Day 7 at hour 10 of the week holding the 15:00 timestamp is 10:00 on that same day,
        // because that day is the week's Sunday.
        Assert.Equal(t.DateTimeToTimestamp(new System.DateTime(2026, 12, 13, 10, 0, 0)), t.GetTimeStampByWeekAndHour(sunday, 7, 10));
    }

    // the saved user data comes back whole: a relaunch pauses, plays two videos of one node and saves
    [Fact]
    public void ARelaunchKeepsTheUserDataThroughAPauseTwoVideosAndTheNextLaunch()
    {
        DataBase.WriteIntConfig("levels", 1);
        Launch();
        Player.Pause(true);
        Launch();
        Player.Pause(true);
        Player.Pause(false);
        // Each round opens the shop and plays one video; coins start at 100 and gain 30 per video,
        // so the rounds give 130 and then 160.
        for (int i = 1; i <= 2; i++)
        {
            Player.Press("LyMain.OnClickEnterShop");
            Player.Wait(1);
            Player.Press("LyVideo.OnClickShowVideo");
            Player.Wait(4);
            Assert.Equal(100 + 30 * i, DataMgr.Instance.CoinCount);
        }
        Assert.Empty(Player.Errors);
        Player.Pause(true);
        Launch();
        // Three launches give an open count of 3, and the two videos give a video count of 2, so
        // both lasted through the pauses and relaunches.
        Assert.Equal(3, TGDUserData.GetInstance().m_Int_OpenTimes);
        Assert.Equal(2, TGDUserData.GetInstance().USER_I_TIMES_VIDEO);
    }

    /// <summary>
    /// Keeps the last share result and the last friend list passed to A_TaskComplete_Instance.
    /// </summary>
    class LinkListener : IDeepLink
    {
        public bool? shared;
        public List<string> installed;
        public void Share(bool isSuccess) { shared = isSuccess; }
        public void A_TaskComplete_Instance(List<string> cpt_users) { installed = cpt_users; }
        public void A_TaskComplete_Level(List<string> cpt_users) { }
    }

    [Fact]
    public void ADeepLinkShareAndItsTaskAnswerKeepTheFriendList()
    {
        Launch();
        LinkListener link = new LinkListener();
        TGDeepLink.Instance.setListener(link);
        TGDeepLink.Instance.TASK_INSTALL = "install";
        TGDeepLink.Instance.Share("come and play");
        Player.Step(2);
        Assert.True(link.shared);

        // Two 5635 answers for the same install task merge their cpt_users without duplicates, in
        // the order first seen: ann and bo from the first answer, then cy from the second.
        EldaRaSDK.GetInstance().PlatformCallBack("5635,{\"code\":\"200\",\"task_id\":\"install\",\"config\":{\"cpt_users\":[\"ann\",\"bo\"]}}");
        EldaRaSDK.GetInstance().PlatformCallBack("5635,{\"code\":\"200\",\"task_id\":\"install\",\"config\":{\"cpt_users\":[\"bo\",\"cy\"]}}");
        Assert.Equal(new[] { "ann", "bo", "cy" }, link.installed);
        // After A_UpdateCompleteUser with ann, the list stored under Storage_users still has bo
        // but no longer ann.
        TGDeepLink.Instance.A_UpdateCompleteUser("install", new List<string> { "ann" });
        string stored = PlayerPrefs.GetString("Storage_users", "");
        Assert.Contains("\"bo\"", stored);
        Assert.DoesNotContain("\"ann\"", stored);
    }

    [Fact]
    public void TheABLevelChoiceFollowsItsStartLevelUntilReset()
    {
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        Launch();
        TGDTesting ab = TGDTesting.Instance;
        // Before SetTest the choice is LOCAL; after it, level 5 gets group B and level 7 gets B at
        // index 2, so the index counts from the start level, and after the reset later levels get
        // LOCAL again.
        Assert.Equal("LOCAL", ab.getABTestLevel(3).ID);
        ab.SetTest(true);
        Assert.Equal("B", ab.getABTestLevel(5).ID);
        ABlevelObject later = ab.getABTestLevel(7);
        Assert.Equal(("B", 2), (later.ID, later.INDEX));
        ab.resetABTestLevel();
        Assert.Equal("LOCAL", ab.getABTestLevel(8).ID);
    }

    [Fact]
    public void TheSignInDialogChecksTheIdRegistersAnAdultAndNeverReturns()
    {
        Launch();
        TGAntiaddictionUI dialog = Active<TGAntiaddictionUI>();
        Assert.NotNull(dialog);
        // A 10-character ID is refused on the device: the prompt shows and no 8705 call reaches
        // the host.
        dialog.m_InputFieldName.text = "Zhang San";
        dialog.m_InputFieldIDCard.text = "1101011990";
        dialog.OnClickCertification();
        Assert.True(dialog.m_Item_Prompt.gameObject.activeSelf);
        Assert.False(Sent("8705"));

        // An 18-character ID ending in X is accepted; four seconds later the dialog is closed, and
        // the next launch does not open it again.
        dialog.m_InputFieldIDCard.text = "11010119900307123X";
        dialog.OnClickCertification();
        Player.Wait(4);
        Assert.False(dialog.gameObject.activeSelf);
        Launch();
        Assert.Null(Active<TGAntiaddictionUI>());
    }

    [Fact]
    public void TheAgeNoticeAndPrivacyDialogsOpenCloseAndRememberAcceptance()
    {
        // Starts the build scene directly after Forget rather than through Launch; the age icon is
        // showing at three seconds and hidden by five.
        Forget();
        Player.Start(Scenes.Build, dataFolder);
        Player.Wait(3);
        EldaRaSDK sdk = EldaRaSDK.GetInstance();
        Assert.True(sdk.m_TGAgeIcon.gameObject.activeSelf);
        Player.Wait(2);
        Assert.False(sdk.m_TGAgeIcon.gameObject.activeSelf);

        TGAgeAppropriate notice = sdk.m_TGAgeAppropriate.GetComponent<TGAgeAppropriate>();
        notice.OnClickAge();
        notice.OnClickOk();
        Assert.False(notice.gameObject.activeSelf);

        // Accepting the privacy policy runs the close callback, hides the dialog and stores 1
        // under PrivacyPolicy.
        bool closed = false;
        sdk.SetPrivacyPolicy(true, () => closed = true);
        sdk.m_TGPrivacyPolicy.GetComponent<TGPrivacyPolicy>().OnClick_Ok();
        Assert.True(closed);
        Assert.False(sdk.m_TGPrivacyPolicy.gameObject.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("PrivacyPolicy", 0));
    }
}
