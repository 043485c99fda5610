/*
 * Failure pop-up shown when a level is lost: it offers undo, reverse, share and an ad-rewarded
 * skip, and hands each choice to the game layer. A shared _isWatchVideo flag blocks repeated taps
 * until the enter animation ends or a video is closed unfinished. On close it waits for the
 * current animation, then resumes the game unless the close was for a screenshot.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class LyFailed : XLayer
{
    public LyGame LyGame;
    public Text tx_pBackward;
    public GameObject BackTimesRedPoint;
    public Transform TipParent;
    public GameObject SkipButton;

    public GameObject _obj_howToPlay;
    protected GameObject _howToPlay;

    bool _isScreenShot;

    public void ShowUI()
    {
        EventEnterLayer();
    }
    public override void EventEnterLayer()
    {
        base.EventEnterLayer();

        V_NODE = TGCOPSNode.v_skipLevel.ToString();
        // With free undos stored, the badge shows their count and the coin price is hidden; with
        // none, the price from the data manager shows instead.
        int backTimes = DataMgr.Instance.GetPropsTimes("Prop_Backward");
        if (backTimes > 0)
        {
            BackTimesRedPoint.SetActive(true);
            BackTimesRedPoint.transform.GetChild(0).GetComponent<Text>().text = backTimes.ToString();
            tx_pBackward.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            BackTimesRedPoint.SetActive(false);
            tx_pBackward.transform.parent.gameObject.SetActive(true);
            tx_pBackward.text = DataMgr.Instance.UseCoin_p_backward + "";
        }

        _isScreenShot = false;

        SkipButton.SetActive(true);
    }

    public override void OnVideoFinished()
    {
        base.OnVideoFinished();

       LyGame.OnClickSkip();
    }

    public override void OnCloseVideoEvent()
    {
        if (!_isVideoFinish)
        {
            _isWatchVideo = false;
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

        // The how-to-play hint is created only on the first failure; the flag is saved at once so
        // later failures skip it.
        if (DataMgr.Instance.GetIsFristFail() == 0)
        {
            _howToPlay = Instantiate(_obj_howToPlay, TipParent);
            _howToPlay.GetComponent<RectTransform>().localScale = Vector3.one * 0.6f;
            _howToPlay.GetComponent<RectTransform>().localPosition = new Vector3(-60, -245, 0);
            _howToPlay.GetComponent<Animator>().SetTrigger("click");

            DataMgr.Instance.SetIsFristFail();
        }
    }

    public override void OnAnimCloseFinish()
    {
        base.OnAnimCloseFinish();
        if (!_isScreenShot)
        {
            // Bottom buttons come back unless the last unlocked section has ID 1 or the prop
            // buttons are set closed.
            if(DataMgr.Instance.GetSectionsItem(DataMgr.Instance.GetUnlockSectionCount()-1).ID!=1&& !UIManager.Instance.IsClosePropBtns)
            {
                LyGame.BottomBtns.SetActive(true);
            }
            Game.Instance.GameResume();
        }
        if (_howToPlay != null)
        {
            GameObject.Destroy(_howToPlay);
            _howToPlay = null;
        }
    }

    IEnumerator WaitAnimEnd(Action nextAct)
    {
        // Waits until layer 0's current state has played through once (normalized time 1) before
        // the base close runs.
        yield return new WaitUntil(() => MyAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1);
        nextAct();

    }

    public override void EventCloseLayer(XLayer layer = null)
    {
        StartCoroutine(WaitAnimEnd(() => { base.EventCloseLayer(layer); }));
    }

    public void OnClickBackward()
    {
        if (_isWatchVideo)
        {
            return;
        }

        // Set before the call so a second tap is ignored while the action is in progress.
        _isWatchVideo = true;

        LyGame.OnClickBackward();
    }

    public void OnClickShare()
    {
        XMonoSingleton<AudioMgr>.Instance.SoundPlay("btn");
        string content = "千万别错过这款简单又上头的小游戏！ https://apps.apple.com/cn/app/id0000000000";

        EldaRaSDK.OPShare(null, content, "", "");
    }

    private void ScreenShot()
    {
        LyGame.OnClickScreenShot(ScreenShotType.LyFailed);
        // Marked before closing so OnAnimCloseFinish neither resumes the game nor restores the
        // buttons.
        _isScreenShot = true;
        this.EventCloseLayer();
    }

    public void OnClickReverse()
    {
        if (_isWatchVideo)
        {
            return;
        }

        _isWatchVideo = true;

        LyGame.OnClickReverse();
    }

    public void OnClickSkipAndShowVideo()
    {
        if (_isWatchVideo)
        {
            return;
        }

        _isWatchVideo = true;
        UIManager.Instance.LyLoad.ShowLoadingUi(this);
        // The loading overlay is hidden in the callback whatever the result; success runs the
        // skip, anything else clears the tap guard only if the video did not finish.
        EldaRaSDK.AdVideoShow(TGCOPSNode.v_skipLevel.ToString(), (success) =>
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
