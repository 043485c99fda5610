/*
 * Runs the bonus box reward layer. Entering pauses the game and shows the base coin reward for the
 * next box level; claiming plays a coin flight, then credits the coins and closes. The plain close
 * path claims the base amount after the layer animation ends, while a finished video doubles it.
 * _isWatchVideo works as a busy flag that blocks a second claim; it is cleared when the enter
 * animation ends or when a video closes unfinished. Closing the layer resumes the game.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class lyDBonusLevelAds : XLayer
{
    public LyGame _lyGame;
    public Text _baseGold; //奖励基础金币数量
    public GameObject CoinObj;
    public Transform CoinImg;
    public Text CoinText;
    public Transform BoxPos;
    public ShowCoinEffect CoinEffect;
    public GameObject StarEffect;
    public GameObject ClaimFullScreen; //x1全屏全屏奖励

    private bool isDoubleCoin = false;
    private int baseCoinNum;

    public override void EventEnterLayer()
    {
        base.EventEnterLayer();
        V_NODE = "box";

        CoinObj.SetActive(false);

        // The full-screen claim shows only when the last unlocked section has an ID of 3 or more.
        ClaimFullScreen.SetActive(DataMgr.Instance.GetSectionsItem(DataMgr.Instance.GetUnlockSectionCount() - 1).ID >= 3);

        CoinText.text = DataMgr.Instance.CoinCount.ToString();
        // The reward is for the level after the last box reward taken, and OnEffectFinished
        // advances that level by one.
        baseCoinNum = DataMgr.Instance.GetCoinNum_Box(DataMgr.Instance.GetGotBoxRewardLevel() + 1);
        _baseGold.text = baseCoinNum.ToString();

        Game.Instance.GamePause();
    }

    public override void OnCloseVideoEvent()
    {
        if (!_isVideoFinish)
        {
            _isWatchVideo = false;
        }
    }

    public void OpenBox()
    {
        XMonoSingleton<AudioMgr>.Instance.SoundPlay("openreward");
    }

    public void OnClickClose()
    {
        if (_isWatchVideo) return;
        _isWatchVideo = true;
        // Waits for the layer's current animation state to finish before claiming.
        StartCoroutine(WaitAnimEnd(CloseAndClaimX1));
    }

    private void CloseAndClaimX1()
    {
        XMonoSingleton<AudioMgr>.Instance.SoundPlay("claim");
        isDoubleCoin = false;
        CoinObj.SetActive(true);

        StarEffect.gameObject.SetActive(false);
        CoinEffect.ShowEffect(BoxPos, Game.Instance.GameUI.CoinPos.position, 0.4f, CoinImgFlashWhite, OnEffectFinished);
    }

    private void CoinImgFlashWhite()
    {
        StartCoroutine(FlashWhiteAnim());
    }

    private IEnumerator FlashWhiteAnim()
    {
        // Enlarges the coin icon by 10%, from 74×81 to 81.4×89.1, for 0.05 seconds each time a
        // coin lands.
        Vector2 FlashSize = new Vector2(81.4f, 89.1f);
        Vector2 origin = new Vector2(74f, 81f);
        CoinImg.GetComponent<RectTransform>().sizeDelta = FlashSize;
        yield return new WaitForSeconds(0.05f);
        CoinImg.GetComponent<RectTransform>().sizeDelta = origin;
    }

    public override void OnAnimEnterFinish()
    {
        _isWatchVideo = false;
        if (XMonoSingleton<AudioMgr>.Instance._isOpenShake)
        {
            EldaRaSDK.UTVibrate(TVibParam.SUCCESS);
        }
    }

    public override void OnVideoFinished()
    {
        base.OnVideoFinished();
        isDoubleCoin = true;

        CoinObj.SetActive(true);
        // Re-reads the base amount so the doubled figure matches what OnEffectFinished will add; a
        // base of 50 shows 100.
        baseCoinNum = DataMgr.Instance.GetCoinNum_Box(DataMgr.Instance.GetGotBoxRewardLevel() + 1);
        _baseGold.text = (baseCoinNum * 2).ToString();
        StarEffect.gameObject.SetActive(false);

        Invoke("ShowCoinEffect", 0.8f);
    }

    private void ShowCoinEffect()
    {
        CoinEffect.ShowEffect(BoxPos, Game.Instance.GameUI.CoinPos.position, 0.4f, CoinImgFlashWhite, OnEffectFinished);
    }

    private void OnEffectFinished()
    {
        // Runs once, after the last coin lands, because it is passed as the all-done callback.
        if (isDoubleCoin)
        {
            DataMgr.Instance.CoinCount += baseCoinNum * 2;
        }
        else
        {
            DataMgr.Instance.CoinCount += baseCoinNum;
        }
        CoinText.text = DataMgr.Instance.CoinCount.ToString();
        _lyGame.UIRefreshCoin();
        DataMgr.Instance.SetGotBoxRewardLevel(DataMgr.Instance.GetGotBoxRewardLevel() + 1);
        StartCoroutine(StartOutLayer());
    }

    private IEnumerator StartOutLayer()
    {
        yield return new WaitForSeconds(0.5f);
        CoinObj.SetActive(false);
        EventCloseLayer();
    }

    public override void OnAnimCloseFinish()
    {
        base.OnAnimCloseFinish();
        Game.Instance.GameResume();
    }

    private IEnumerator WaitAnimEnd(Action nextAct)
    {
        yield return new WaitUntil(() => MyAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1);
        nextAct();
    }
}
