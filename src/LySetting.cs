/*
 * Settings popup over the main menu. It toggles music and vibration, saving each choice through
 * DataMgr and pushing it to AudioMgr, and offers share, rate and mail actions through the SDK.
 * Closing waits for the layer animation to end. It then closes the layer and asks the main menu to
 * recheck its daily and power popups.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LySetting : XLayer
{
    public LyMain _lyMain;
    public Image BtnMusicIcon;
    public Image BtnShakeIcon;
    // Set by the first back press and cleared on the next enter, so the layer closes once.
    bool isClickBack;

    public override void EventEnterLayer()
    {
        base.EventEnterLayer();
        isClickBack = false;
    }

    public override void OnAnimEnterFinish()
    {
        base.OnAnimEnterFinish();
    }

    public void OnClickBack()
    {
        if (isClickBack) return;
        isClickBack = true;
        XMonoSingleton<AudioMgr>.Instance.SoundPlay("btn");
        StartCoroutine(WaitAnimEnd(() =>
        {
            EventCloseLayer();
            _lyMain.InquireAdvNodeAndShowAdv();
        }));
    }
    public override void OnPressBack()
    {
        OnClickBack();
    }
    /// <summary>
    /// Polls each frame until the current state on animator layer 0 reaches normalized time 1, then
    /// runs nextAct.
    /// </summary>
    private IEnumerator WaitAnimEnd(System.Action nextAct)
    {
        yield return new WaitUntil(() =>
        {
            return MyAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1;
        });
        nextAct();
    }

    public void OnClickMusic()
    {
        XMonoSingleton<AudioMgr>.Instance.SoundPlay("btn");
        // Music is stored as 1 for on and 0 for off, defaulting to on. A click flips it, sets
        // AudioMgr.isMute to the opposite and swaps the icon sprite.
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
        // Vibration follows the same 1/0 pattern, defaulting to on, with _isOpenShake matching the
        // stored value.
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
        // Shares fixed promotional text with no image and empty extra fields.
        string text = "千万别错过这款简单又上头的小游戏！ https://apps.apple.com/cn/app/idYOUR_APP_ID";
        EldaRaSDK.OPShare(null, text,"","");
    }

    public void OnClickRateUs()
    {
        XMonoSingleton<AudioMgr>.Instance.SoundPlay("btn");
        EldaRaSDK.OPRate();

    }

    private IEnumerator SendRateSuccess(string node) {
        yield return new WaitForSeconds(3);
    }

    public void OnClickMailUs()
    {
        XMonoSingleton<AudioMgr>.Instance.SoundPlay("btn");
        EldaRaSDK.OPMail("service@m.garsatra.games","","","");
    }

    public void OnClickUser() {
        XMonoSingleton<AudioMgr>.Instance.SoundPlay("btn");
        EldaRaSDK.OPRate();
	}
}
