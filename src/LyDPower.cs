/*
 * A layer that grants energy earned while offline: on entering it works out the amount from the
 * time since the stored offline start and shows it. Closing grants that amount, and a successfully
 * watched video grants double. Both paths go through GetPowerAndClose, which resets the offline
 * start to now and closes the layer once the current animation has played through. _isWatchVideo
 * stops a second claim until the enter animation finishes or a video doesn't succeed.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class LyDPower : XLayer
{

    public LyCoins LyCoins;

    public TxShadow GetPowerTx;



    private int powerNum;

    public void ShowUI()
    {
        EventEnterLayer();
    }


    public override void EventEnterLayer()
    {
        base.EventEnterLayer();
        V_NODE = "energy";
        powerNum=GetPowerNum();
        GetPowerTx.text = "x " + powerNum;
    }
    public void OnClickClose()
    {
        // Blocks a second grant while a close or video is already in progress.
        if (_isWatchVideo)
        {
            return;
        }
        _isWatchVideo = true;

        AudioMgr.Instance.SoundPlay("btn");

        GetPowerAndClose(powerNum);
    }




    public void OnClickShowVideo()
    {
        if (_isWatchVideo)
        {
            return;
        }
        _isWatchVideo = true;
        UIManager.Instance.LyLoad.ShowLoadingUi(this);
        EldaRaSDK.AdVideoShow(TGCOPSNode.v_power.ToString(), (TGResultAdType success) =>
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



    public override void OnAnimEnterFinish()
    {
        base.OnAnimEnterFinish();
        _isWatchVideo = false;
    }


    /// <summary>
    /// 关闭视频
    /// </summary>
    public override void OnCloseVideoEvent()
    {
        // Unlocks only if the video didn't finish; after a finished video the flag stays set, so
        // the layer can't grant twice.
        if (!_isVideoFinish)
            _isWatchVideo = false;
    }

    /// <summary>
    /// 播放完成
    /// </summary>
    public override void OnVideoFinished()
    {
        base.OnVideoFinished();
        GetPowerAndClose(powerNum*2);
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

    private void GetPowerAndClose(int num)
    {
        LyCoins.ShowGetProps(SpinRewardType.Power, num);
        // Resetting the offline start to now makes the next GetPowerNum count only the time after
        // this claim.
        DataMgr.Instance.SetStartOffLineTime(Utility.GetTimeStamp().ToString());
        StartCoroutine(WaitAnimEnd());
    }

    public int GetPowerNum()
    {
        int energyPerMinute = DataMgr.Instance.GetPlantVarData(DataMgr.Instance.CurShowPropCreatorLv, PlantDataType.offlineEnergy);
        int offLineTime=(int)Utility.GetTimeStamp()-DataMgr.Instance.GetStartOffLineTime();
        // Multiplying before dividing keeps partial minutes: 5 energy per minute over 90 seconds
        // gives 5*90/60 = 7. The result is then capped at offlineLimit.
        int temPower = energyPerMinute  * offLineTime/60;
        int maxGetMinute= DataMgr.Instance.GetPlantVarData(DataMgr.Instance.CurShowPropCreatorLv, PlantDataType.offlineLimit);
        if(temPower>maxGetMinute)
        {
            temPower= maxGetMinute;
        }
        return temPower;
    }


}
