/*
 * Pause layer: opening it pauses the game and hides the banner. Resume, home and levels buttons
 * wait for the layer's animation to end, then close it toward the game, LyMain or LyLevels,
 * exiting the game for the last two. Music and shake toggles store a 0/1 setting, update AudioMgr
 * and swap the icon.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System;

public class lyPause : XLayer
{
    public LyMain _lyMain;
    public LyLevels _lyLevels;
    public LyFailed _lyFailed;
    public Image BtnMusicIcon;
    public Image BtnShakeIcon;
    /// <summary>
    /// Button lock shared by resume, home and levels. Only EventEnterLayer resets it, so each
    /// opening allows one of these actions.
    /// </summary>
    bool isOnClick;
    bool _isScreenShot;
    public void Start()
    {
        // A setting that was never stored reads as 1, so music and shake start on.
        BtnMusicIcon.sprite = Resources.Load<Sprite>(DataMgr.Instance.GetMusic("music", 1) == 1 ? "texture/pause_music_on" : "texture/pause_music_off");
        BtnShakeIcon.sprite = Resources.Load<Sprite>(DataMgr.Instance.GetShake("shake", 1) == 1 ? "texture/pause_shock_on" : "texture/pause_shock_off");
    }

    public void OnEnable()
    {
        Game.Instance.GamePause();
        Invoke("RemoveAds",0.1f);
    }

    public override void EventEnterLayer()
    {
        base.EventEnterLayer();
        isOnClick = false;
        _isScreenShot = false;
    }

    public override void OnAnimEnterFinish()
    {
        base.OnAnimEnterFinish();
    }

    // The banner is taken down while the game is paused.
    void RemoveAds()
    {
        EldaRaSDK.AdBanner(false);
    }

    public override void OnAnimCloseFinish()
    {
        base.OnAnimCloseFinish();
        if(_isScreenShot)
        {
            // Bottom buttons are hidden only when the layer closed for a screenshot.
            Game.Instance.GameUI.BottomBtns.SetActive(false);
        }
    }

    public void OnClickResume()
    {
        if (isOnClick) return;
        isOnClick = true;
        XMonoSingleton<AudioMgr>.Instance.SoundPlay("btn");
        // The game resumes only after the layer's animation has finished and the close has begun.
        StartCoroutine(WaitAnimEnd(() =>
        {
            EventCloseLayer();
            Game.Instance.GameResume();
        }));
    }

    public void OnClickHome()
    {
        if (isOnClick) return;
        isOnClick = true;
        XMonoSingleton<AudioMgr>.Instance.SoundPlay("btn");
        StartCoroutine(WaitAnimEnd(ClickHome));
    }

    void ClickHome()
    {
        // A failure layer still showing under the pause is closed before the game exits.
        if (_lyFailed.gameObject.activeSelf)
        {
            _lyFailed.EventCloseLayer();
        }
        Game.Instance.GameExit();
        EventCloseLayer(_lyMain);
    }

    IEnumerator WaitAnimEnd(System.Action nextAct)
    {
        yield return new WaitUntil(() => MyAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0);
        nextAct.Invoke();//动画结束后执行回调
    }

    void ClickLevels()
    {
        if (_lyFailed.gameObject.activeSelf)
        {
            _lyFailed.EventCloseLayer();
        }
        Game.Instance.GameExit();
        // Marks the pause layer as the source, so LyLevels' back button goes through
        // EventCloseLayer(_lyMain) instead of switching layers directly.
        _lyLevels.SetData(WinID.LyPause);
        EventCloseLayer(_lyLevels);
    }
    public void OnClickLevels()
    {
        if (isOnClick) return;
        isOnClick = true;
        XMonoSingleton<AudioMgr>.Instance.SoundPlay("btn");
        StartCoroutine(WaitAnimEnd(ClickLevels));
    }

    public void OnClickMusic()
    {
        XMonoSingleton<AudioMgr>.Instance.SoundPlay("btn");
        // Each press flips the stored value between 1 and 0 and sets AudioMgr.isMute to match.
        if (DataMgr.Instance.GetMusic("music", 1) == 1)
        {
            DataMgr.Instance.SetMusic("music", 0);
            XMonoSingleton<AudioMgr>.Instance.isMute = true;
            BtnMusicIcon.sprite = Resources.Load<Sprite>("texture/pause_music_off");
        }
        else
        {
            DataMgr.Instance.SetMusic("music", 1);
            XMonoSingleton<AudioMgr>.Instance.isMute = false;
            BtnMusicIcon.sprite = Resources.Load<Sprite>("texture/pause_music_on");
        }
    }

    public void OnClickShake()
    {
        XMonoSingleton<AudioMgr>.Instance.SoundPlay("btn");
        if (DataMgr.Instance.GetShake("shake", 1) == 1)
        {
            DataMgr.Instance.SetShake("shake", 0);
            XMonoSingleton<AudioMgr>.Instance._isOpenShake = false;
            BtnShakeIcon.sprite = Resources.Load<Sprite>("texture/pause_shock_off");
        }
        else
        {
            DataMgr.Instance.SetShake("shake", 1);
            XMonoSingleton<AudioMgr>.Instance._isOpenShake = true;
            BtnShakeIcon.sprite = Resources.Load<Sprite>("texture/pause_shock_on");
        }
    }

    public void OnClickShare()
    {
        XMonoSingleton<AudioMgr>.Instance.SoundPlay("btn");
        string text = "千万别错过这款简单又上头的小游戏！ https://store.example/app/game";
        EldaRaSDK.OPShare(null, text, "", "");
    }

    void ScreenShot()
    {
        Game.Instance.GameUI.OnClickScreenShot(ScreenShotType.LyPause);
        // Set before EventCloseLayer so OnAnimCloseFinish sees it when the close animation ends.
        _isScreenShot = true;
        EventCloseLayer();
    }

    public override void OnPressBack()
    {
        // Hardware back acts as resume.
        OnClickResume();
    }
}
