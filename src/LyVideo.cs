/*
 * Coin video popup. After a rewarded video finishes, it shows a notice for GetCoin_video coins,
 * refreshes every coin display and closes. _isWatchVideo blocks repeat clicks while a video or
 * close is in progress. The flag is cleared when the enter animation ends or when a video ends
 * unfinished. On close the game resumes unless the failed layer is open. A manual close then
 * clears that layer's watch flag instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LyVideo : XLayer
{
    public LyMain _lyMain;
    public LyPlant _lyDPlant;
    public LyGame _gameUI;
    public LyLoad _lyLoad;
    public LyFailed _lyFailed;

    public void ShowUI()
    {
        EventEnterLayer();
    }

    public void OnEnable()
    {
        // Every enable points V_NODE at getCoin, the node LyLoad.OnClickVideo matches to
        // v_getCoin.
        V_NODE = "getCoin";
    }

    public void OnClickClose()
    {
        if (_isWatchVideo)
        {
            return;
        }
        _isWatchVideo = true;

        XMonoSingleton<AudioMgr>.Instance.SoundPlay("btn");
        StartCoroutine(WaitAnimEnd(() =>
        {
            EventCloseLayer(null);
        }));

        if (!_lyFailed.gameObject.activeSelf)
        {
            Game.Instance.GameResume();
        }
        else
        {
            _lyFailed._isWatchVideo = false;
        }
    }

    public override void OnAnimEnterFinish()
    {
        base.OnAnimEnterFinish();
        _isWatchVideo = false;
        if (XMonoSingleton<AudioMgr>.Instance._isOpenShake)
        {
            EldaRaSDK.UTVibrate(3);
        }
    }

    public override void OnCloseVideoEvent()
    {
        // Only an unfinished video releases the flag. After a finished one, clicks stay blocked
        // while the layer closes.
        if (!_isVideoFinish)
        {
            _isWatchVideo = false;
        }
    }

    public override void OnVideoFinished()
    {
        base.OnVideoFinished();

        _lyLoad.OnShowNotice(DataMgr.Instance.GetCoin_video);
        _gameUI.UIRefreshCoin();
        _lyMain.UpdateUI();
        _lyDPlant.UpdateCurrency();

        StartCoroutine(WaitAnimEnd(() =>
        {
            EventCloseLayer(null);
        }));

        if (!_lyFailed.gameObject.activeSelf)
        {
            Game.Instance.GameResume();
        }
    }

    public override void OnPressBack()
    {
        OnClickClose();
    }

    private IEnumerator WaitAnimEnd(System.Action nextAct)
    {
        yield return new WaitUntil(AnimFinish);

        nextAct();
    }

    private bool AnimFinish()
    {
        return MyAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1;
    }

    public void OnClickShowVideo()
    {
        if (_isWatchVideo)
        {
            return;
        }
        _isWatchVideo = true;

        //加载弹框
        UIManager.Instance.LyLoad.ShowLoadingUi(this);
        // The callback hides the overlay and dispatches to OnVideoFinished or OnCloseVideoEvent
        // whatever the overlay's current state.
        EldaRaSDK.AdVideoShow(TGCOPSNode.v_getCoin.ToString(), (TGResultAdType success) =>
        {
            UIManager.Instance.LyLoad.HideLoadingUi();
            if (success == TGResultAdType.success)
            {
                OnVideoFinished();
            }
            else
            {
                OnCloseVideoEvent();
            }
        });
    }
}
