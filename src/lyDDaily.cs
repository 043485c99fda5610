/*
 * Shows the seven-day login reward and pays today's coins. DailyItem marks a day as claimed (check
 * mark and yellow value) or not, and flags today. lyDDaily works out today's slot from the stored
 * daily count and claims it for the base amount or, after a rewarded video, for double. When the
 * coin flight ends it credits the coins, updates three coin labels, advances the daily count and
 * closes. _isWatchVideo blocks a second claim while one is running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DailyItem : MonoBehaviour
{
    public int DayIndex;
    public Text CoinValueText;
    public GameObject GouObj;
    public Transform CoinImgPos;
    public GameObject TodayImg;

    public void SetState()
    {
        GouObj.SetActive(true);
        // Yellow value text marks a claimed day; ReSetState returns it to white.
        CoinValueText.color = new Color(1f, 0.917f, 0f, 1f);
    }

    public void ReSetState()
    {
        GouObj.SetActive(false);
        CoinValueText.color = Color.white;
    }

    public void IsToday(bool isToday)
    {
        TodayImg.SetActive(isToday);
    }
}

public class lyDDaily : XLayer
{
    public LyMain _LyMain;

    public GameObject CoinObj;
    public Transform CoinImg;
    public Text CoinText;
    public DailyItem[] DailyItems;
    public ShowCoinEffect CoinEffect;

    private int TodayIndex;
    private bool isDoubleCoin = false;

    public void ShowUI()
    {
        EventEnterLayer();
    }

    public override void EventEnterLayer()
    {
        base.EventEnterLayer();
        V_NODE = "daily";

        CoinObj.SetActive(false);
        CoinText.text = DataMgr.Instance.CoinCount.ToString();
        // Maps the count onto slots 1 to 7: a count of 3 gives day 3, a count of 7 or 0 gives 7
        // instead of 0, and a count of 8 wraps to day 1.
        TodayIndex = DataMgr.Instance.GetDailyCount() % 7;
        if (TodayIndex == 0)
        {
            TodayIndex = 7;
        }
        for (int i = 1; i <= 7; i++)
        {
            DailyItems[i - 1].CoinValueText.text = "x" + DataMgr.Instance.GetCoin_daily(i);
            DailyItems[i - 1].IsToday(TodayIndex == i);//是否是今天
            // Days before today show as claimed; today and later days show as open.
            if (i < TodayIndex)
            {
                DailyItems[i - 1].SetState();
            }
            else
            {
                DailyItems[i - 1].ReSetState();
            }
        }
    }

    public override void OnAnimEnterFinish()
    {
        _isWatchVideo = false;
        if (XMonoSingleton<AudioMgr>.Instance._isOpenShake)
        {
            EldaRaSDK.UTVibrate(TVibParam.SUCCESS);
        }
    }

    public void OnClaimX1()
    {
        if (_isWatchVideo) return;
        _isWatchVideo = true;
        XMonoSingleton<AudioMgr>.Instance.SoundPlay("claim");
        isDoubleCoin = false;
        CoinObj.SetActive(true);

        // Slots are 1-based, so today's item is at TodayIndex - 1.
        DailyItems[TodayIndex - 1].SetState();
        CoinEffect.ShowEffect(DailyItems[TodayIndex - 1].CoinImgPos, Game.Instance.GameUI.CoinPos.position, 0.4f, CoinImgFlashWhite, CoinEffectFinish);
    }

    public void OnClaimX2()
    {
        if (_isWatchVideo) return;
        _isWatchVideo = true;

        UIManager.Instance.LyLoad.ShowLoadingUi(this);
        // Shows a loading screen while the video is requested. On success the doubled claim runs;
        // on any other result the busy flag is cleared unless the video already finished.
        EldaRaSDK.AdVideoShow(TGCOPSNode.v_daily.ToString(), delegate(TGResultAdType success)
        {
            UIManager.Instance.LyLoad.HideLoadingUi();
            if (success == TGResultAdType.success)//播放成功回掉
            {
                OnVideoFinished();
            }
            else//播放失败回掉
            {
                OnCloseVideoEvent();
            }
        });
    }

    public override void OnCloseVideoEvent()
    {
        if (!_isVideoFinish)
        {
            _isWatchVideo = false;
        }
    }

    public override void OnVideoFinished()
    {
        base.OnVideoFinished();
        isDoubleCoin = true;
        CoinObj.SetActive(true);

        DailyItems[TodayIndex - 1].SetState();
        CoinEffect.ShowEffect(DailyItems[TodayIndex - 1].CoinImgPos, Game.Instance.GameUI.CoinPos.position, 0.4f, CoinImgFlashWhite, CoinEffectFinish);
    }

    private void CoinImgFlashWhite()
    {
        StartCoroutine(FlashWhiteAnim());
    }

    private IEnumerator FlashWhiteAnim()
    {
        Vector2 FlashSize = new Vector2(81.4f, 89.1f);
        Vector2 origin = new Vector2(74f, 81f);
        CoinImg.GetComponent<RectTransform>().sizeDelta = FlashSize;
        yield return new WaitForSeconds(0.05f);
        CoinImg.GetComponent<RectTransform>().sizeDelta = origin;
    }

    private void CoinEffectFinish()
    {
        if (isDoubleCoin)
        {
            // The amount is read again from today's slot, so a day paying 20 coins adds 40 after a
            // video.
            DataMgr.Instance.CoinCount += DataMgr.Instance.GetCoin_daily(TodayIndex) * 2;
        }
        else
        {
            DataMgr.Instance.CoinCount += DataMgr.Instance.GetCoin_daily(TodayIndex);
        }

        CoinText.text = DataMgr.Instance.CoinCount.ToString();
        _LyMain.CoinText.text = DataMgr.Instance.CoinCount.ToString();
        _LyMain._lyGame.tx_coinCount.text = DataMgr.Instance.CoinCount.ToString();
        // Advancing the count moves the next opening to the following slot, and the flag records
        // that today's reward is taken.
        DataMgr.Instance.SetDailyCount(DataMgr.Instance.GetDailyCount() + 1);

        DataMgr.Instance.SetTodayIsGotLoginReward(1);

        DataMgr.Instance.SetFristEnterGame(0);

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
        // Resumes the game only if the game layer is active.
        if (_LyMain._lyGame.gameObject.activeSelf)
        {
            Game.Instance.GameResume();
        }
    }
}
