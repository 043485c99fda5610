/*
 * Share prompt that pauses the game on entry and resumes it only once its close animation
 * finishes. Entering also calls DataMgr.SetCloseShareWinTimes and puts the current level index in
 * the title. The share text uses the same index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LyShare : XLayer
{
    public TxShadow TitleTxShadow;
    private bool isClickCloseBtn;

    public override void EventEnterLayer()
    {
        base.EventEnterLayer();
        isClickCloseBtn = false;
        Game.Instance.GamePause();
        DataMgr.Instance.SetCloseShareWinTimes();
        TitleTxShadow.text = "Amazing! I am one of the few people who pass level " + DataMgr.Instance.GetCurrentLevelIndex() + "!";
    }

    public override void OnAnimCloseFinish()
    {
        base.OnAnimCloseFinish();
        Game.Instance.GameResume();
    }

    public void OnClickClose()
    {
        // Close and back share one guard, reset on every enter, so closing runs once. The close
        // waits for the layer animation to reach normalized time 1 first.
        if (isClickCloseBtn)
        {
            return;
        }
        isClickCloseBtn = true;
        XMonoSingleton<AudioMgr>.Instance.SoundPlay("btn");
        StartCoroutine(WaitAnimEnd());
    }
    public override void OnPressBack()
    {
        OnClickClose();
    }


    private IEnumerator WaitAnimEnd()
    {
        yield return new WaitUntil(AnimFinish);

        EventCloseLayer();
    }

    private bool AnimFinish()
    {
        return MyAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1;
    }

    public void OnClickShare()
    {
        XMonoSingleton<AudioMgr>.Instance.SoundPlay("btn");
        // The current level index is inserted into fixed share text.
        string text = "快来挑战！只有1%玩家能通过！而我就是其中之一 " + DataMgr.Instance.GetCurrentLevelIndex() + "! https://apps.apple.com/cn/app/idYOUR_APP_ID ";
        EldaRaSDK.OPShare(null, text, "", "");

    }
}
