/*
 * Runs a six-sector prize wheel layer. On entry it pauses the game and loads the current level's
 * spin plan and reward amounts; the player then spins once for free and again through rewarded
 * video ads. Each spin first picks a reward by weighted random draw in GetSelectAngle.
 * PlaySpinAnim then tweens the wheel to stop on that reward's sector, and AnimEnd counts and saves
 * the spin before WaitAllEnd grants and shows the prize. The inherited _isWatchVideo flag acts as
 * a busy lock shared by the click handlers. Rewards won during this visit are kept so that later
 * draws skip them.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LySpin : XLayer
{
    public LyCoins LyCoins;
    public Transform SpinContent;
    public ShowCoinEffect CoinEffect;

    public GameObject FreeBtn;
    public GameObject VideoBtn;
    public GameObject CloseBtn;

    public TxShadow VideoChanceTimes;
    public TxShadow Reward_Undo;
    public TxShadow Reward_Hint;
    public TxShadow Reward_Solve;
    public TxShadow Reward_Coin1;
    public TxShadow Reward_Coin2;
    public TxShadow Reward_Coin3;

    public GameObject BlackBG_Undo;
    public GameObject BlackBG_Hint;
    public GameObject BlackBG_Solve;
    public GameObject BlackBG_Coin1;
    public GameObject BlackBG_Coin2;
    public GameObject BlackBG_Coin3;
    

    private int RewardNum_Undo;
    private int RewardNum_Hint;
    private int RewardNum_Solve;
    private int RewardNum_Coin1;
    private int RewardNum_Coin2;
    private int RewardNum_Diamond;
    /// <summary>
    /// Plan key for the current level; GetSelectAngle also parses it as a number to look up rates.
    /// </summary>
    private string curSpinPlanId; 
    /// <summary>
    /// Spins already used on the current level; read on entry, saved after each spin, and the layer
    /// closes once it exceeds 2.
    /// </summary>
    private int curLotteryTimes;
    private SpinRewardType _selecedType;
    /// <summary>
    /// Reward types won since the layer was entered; a draw landing on one of these is repeated.
    /// </summary>
    private List<SpinRewardType> _isGotRewardTypes;
    /// <summary>
    /// Sum of the offsets GetSelectAngle has returned since entry; the wheel's net z rotation is
    /// its negative, so the next offset can be measured from where the wheel now rests.
    /// </summary>
    private int lastRangeAngle = 0;

    void Start()
    {
        V_NODE = "spin";
        _isGotRewardTypes = new List<SpinRewardType>();

    }

    public override void EventEnterLayer()
    {
        base.EventEnterLayer();
        _isWatchVideo = false;

        Invoke("ShowShowspin", 0.5f);
        // Guarded because the list is only created in Start.
        if (_isGotRewardTypes!=null)
            _isGotRewardTypes.Clear();
        lastRangeAngle = 0;
        Game.Instance.GamePause();
        curSpinPlanId = DataMgr.Instance.GetIsSpinLevel(DataMgr.Instance.GetCurrentLevelIndex());
        curLotteryTimes = DataMgr.Instance.GetLotteryTimes(DataMgr.Instance.GetCurrentLevelIndex());
        RewardNum_Undo = DataMgr.Instance.GetSpinReward_Num(curSpinPlanId, SpinRewardType.UNDO);
        RewardNum_Hint = DataMgr.Instance.GetSpinReward_Num(curSpinPlanId, SpinRewardType.HINT);
        RewardNum_Solve = DataMgr.Instance.GetSpinReward_Num(curSpinPlanId, SpinRewardType.SOLVE);
        RewardNum_Coin1 = DataMgr.Instance.GetSpinReward_Num(curSpinPlanId, SpinRewardType.coins1);
        RewardNum_Coin2 = DataMgr.Instance.GetSpinReward_Num(curSpinPlanId, SpinRewardType.coins2);
        RewardNum_Diamond = DataMgr.Instance.GetSpinReward_Num(curSpinPlanId, SpinRewardType.diamond);

        FreeBtn.SetActive(true);
        CloseBtn.SetActive(false);
        FreeBtn.GetComponent<Button>().interactable = true;
        VideoBtn.SetActive(false);
        // Reset together with lastRangeAngle, because offsets are computed from a wheel that
        // starts at zero rotation.
        SpinContent.localRotation = Quaternion.identity;
        Reward_Coin3.text = "x " + RewardNum_Diamond;
        Reward_Coin2.text = "x " + RewardNum_Coin2;
        Reward_Undo.text = "x " + RewardNum_Undo;
        Reward_Hint.text = "x " + RewardNum_Hint;
        Reward_Solve.text = "x " + RewardNum_Solve;
        Reward_Coin1.text = "x " + RewardNum_Coin1;
        BlackBG_Undo.SetActive(false);
        BlackBG_Hint.SetActive(false);
        BlackBG_Solve.SetActive(false);
        BlackBG_Coin1.SetActive(false);
        BlackBG_Coin2.SetActive(false);
        BlackBG_Coin3.SetActive(false);
    }

    void ShowShowspin() {
        AudioMgr.Instance.SoundPlay("btn");
    }

    public override void OnAnimEnterFinish()
    {
        base.OnAnimEnterFinish();
    }

    public override void OnAnimCloseFinish()
    {
        base.OnAnimCloseFinish();
        // Resumes play only when the levels screen is not showing.
        if (!Game.Instance.GameUI._lyLevels.gameObject.activeSelf)
        {
            Game.Instance.GameResume();
        }
    }

    public override void OnCloseVideoEvent()
    {
        // When the ad did not complete, the video button returns and the lock is released so the
        // player can retry; the close button follows after 1.8 seconds.
        if (!_isVideoFinish)
        {
            _isWatchVideo = false;
            VideoBtn.SetActive(true);
            if (AudioMgr.Instance._isOpenShake)
                EldaRaSDK.UTVibrate(3);
            Invoke("ShowCloseBtn", 1.8f);
        }
    }

    public override void OnWatchVideoBefore()
    {
        VideoBtn.SetActive(false);
        CloseBtn.SetActive(false);
    }
    void ShowCloseBtn() {
        CloseBtn.SetActive(true);
    }




    public void OnClickBack()
    {
        // While a spin, ad or close is in progress, further clicks are ignored.
        if (!_isWatchVideo)
        {
            _isWatchVideo = true;
            AudioMgr.Instance.SoundPlay("btn");
            StartCoroutine(WaitAnimEnd(() =>
            {
                EventCloseLayer(null);
            }));
        }
    }

    IEnumerator WaitAnimEnd(System.Action nextAct) {
        // Waits until the animator's layer 0 has played its current state through once
        // (normalizedTime reaches 1) before closing.
        yield return new WaitUntil(() => this.MyAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f);
        nextAct();
    }

    public void OnClickFreeLottery()
    {
        if (!_isWatchVideo)
        {
            _isWatchVideo = true;
            AudioMgr.Instance.SoundPlay("btn");
            FreeBtn.GetComponent<Button>().interactable = false;
            // The lock stays set until WaitAllEnd releases it after the reward is granted.
            PlaySpinAnim();
            FreeBtn.SetActive(false);
        }
    }

    public void OnClickShowVideo()
    {
        if (!_isWatchVideo)
        {
            _isWatchVideo = true;
            UIManager.Instance.LyLoad.ShowLoadingUi(this);
            EldaRaSDK.AdVideoShow(TGCOPSNode.v_spin.ToString(), (success) =>
            {
                UIManager.Instance.LyLoad.HideLoadingUi();
                // Any result other than success is handled like a closed, unfinished video.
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

    public override void OnVideoFinished()
    {
        base.OnVideoFinished();
        VideoBtn.GetComponent<Button>().interactable = false;
        // Shown before AnimEnd increments the count: with one spin used, 2 - 1 = 1 is displayed
        // for the spin now running.
        VideoChanceTimes.text = "次数 (" + (2-curLotteryTimes) + ")";
        PlaySpinAnim();
    }

    void PlaySpinAnim()
    {
        // The reward is chosen before the tween starts; the animation only travels to it.
        int offsetAngle = GetSelectAngle();
        // Integer Range excludes the upper bound, so the wheel makes 15 to 18 full turns lasting 5
        // to 6 seconds (e.g. 15 / 3 = 5).
        int spinCount = Random.Range(15, 19);
        float time = 1f * spinCount / 3;

        // The rotation is added to the current one, and whole turns do not change where the wheel
        // stops, so its resting angle moves by -offsetAngle.
        SpinContent.DOLocalRotate(new Vector3(0, 0, -360 * spinCount - offsetAngle), time, RotateMode.WorldAxisAdd).SetEase(Ease.InOutCubic).OnComplete(AnimEnd);
    }

    void AnimEnd()
    {
        // Example: the free spin takes the count from 0 to 1 and shows 3 - 1 = 2 remaining; the
        // third spin makes it 3, which exceeds 2 and closes the layer after the reward.
        curLotteryTimes++;
        // Also closes when the unlocked level index equals the END of section 0.
        if (curLotteryTimes > 2 || DataMgr.Instance.GetUnLockLevelsIndex() == DataMgr.Instance.GetSectionsItem(0).END)
        {
            StartCoroutine(WaitAllEnd(true));
        }
        else
        {
            FreeBtn.SetActive(false);
            VideoBtn.SetActive(true);
            if (AudioMgr.Instance._isOpenShake)
                EldaRaSDK.UTVibrate(3);
            VideoChanceTimes.text = "次数 (" + (3 - curLotteryTimes) + ")";
            VideoBtn.GetComponent<Button>().interactable = true;
            StartCoroutine(WaitAllEnd(false));
           
        }
        // Saved in both branches, so reopening on this level continues the count.
        DataMgr.Instance.SetLotteryTimes(DataMgr.Instance.GetCurrentLevelIndex(), curLotteryTimes);
    }

    IEnumerator WaitAllEnd(bool isClose)
    {
        AudioMgr.Instance.SoundPlay("spin_reward");
        // Releases the busy lock so the video or back button can be used.
        _isWatchVideo = false;
        // Recorded before the reward is shown, so the next draw excludes this type.
        _isGotRewardTypes.Add(_selecedType);
        switch (_selecedType)
        {
            case SpinRewardType.UNDO:
                LyCoins.ShowGetProps(_selecedType, RewardNum_Undo);
                BlackBG_Undo.SetActive(true);
                break;
            case SpinRewardType.HINT:
                LyCoins.ShowGetProps(_selecedType, RewardNum_Hint);
                BlackBG_Hint.SetActive(true);
                break;
            case SpinRewardType.SOLVE:
                LyCoins.ShowGetProps(_selecedType, RewardNum_Solve);
                BlackBG_Solve.SetActive(true);
                break;
            case SpinRewardType.coins1:
                
                LyCoins.ShowNotice(RewardNum_Coin1);
                BlackBG_Coin1.SetActive(true);
                // The coin fly effect starts 0.8 seconds after the notice and moves from the coin
                // icon toward the game UI's coin position over 0.4 seconds.
                yield return new WaitForSeconds(0.8f);
                CoinEffect.ShowEffect(LyCoins.Icon.transform, Game.Instance.GameUI.CoinPos.position, 0.4f);

                break;
            case SpinRewardType.coins2:
                
                LyCoins.ShowNotice(RewardNum_Coin2);
                BlackBG_Coin2.SetActive(true);
                yield return new WaitForSeconds(0.8f);
                CoinEffect.ShowEffect(LyCoins.Icon.transform, Game.Instance.GameUI.CoinPos.position, 0.4f);
                break;
            case SpinRewardType.diamond:
                
                LyCoins.ShowGetProps(SpinRewardType.diamond, RewardNum_Diamond);
                BlackBG_Coin3.SetActive(true);

                break;
            default:
                break;
        }
        if (AudioMgr.Instance._isOpenShake)
            EldaRaSDK.UTVibrate(3);
        Game.Instance.GameUI.UIRefreshCoin();

        if (isClose)
        {
            // Leaves 2 seconds to see the reward before the layer closes; the coroutine then still
            // runs the close-button step below.
            yield return new WaitForSeconds(2f);
            EventCloseLayer(null);
        }

        yield return new WaitForSeconds(1.8f);
        if (curLotteryTimes>0)
            CloseBtn.SetActive(true);
    }

    int GetSelectAngle()
    {
        int selecedAngle = 0;
        // The plan id string is parsed with the invariant culture and truncated to int; rates
        // depend on the plan, the type and the spins used so far.
        float rate_unto = DataMgr.Instance.GetSpinReward_Rate((int)float.Parse(curSpinPlanId, System.Globalization.CultureInfo.InvariantCulture), SpinRewardType.UNDO, curLotteryTimes);
        float rate_hint = DataMgr.Instance.GetSpinReward_Rate((int)float.Parse(curSpinPlanId, System.Globalization.CultureInfo.InvariantCulture), SpinRewardType.HINT, curLotteryTimes);
        float rate_solve = DataMgr.Instance.GetSpinReward_Rate((int)float.Parse(curSpinPlanId, System.Globalization.CultureInfo.InvariantCulture), SpinRewardType.SOLVE, curLotteryTimes);
        float rate_coin1 = DataMgr.Instance.GetSpinReward_Rate((int)float.Parse(curSpinPlanId, System.Globalization.CultureInfo.InvariantCulture), SpinRewardType.coins1, curLotteryTimes);
        float rate_coin2 = DataMgr.Instance.GetSpinReward_Rate((int)float.Parse(curSpinPlanId, System.Globalization.CultureInfo.InvariantCulture), SpinRewardType.coins2, curLotteryTimes);
        // Cumulative buckets: with rates 0.2, 0.2, 0.1, 0.2, 0.2, a draw of 0.45 lies in (0.4,
        // 0.5] and picks SOLVE, while diamond gets whatever remains above the sum of the five
        // rates. A draw of exactly 0 matches no branch, which leaves the previous _selecedType and
        // an angle of 0.
        float randomNum = UnityEngine.Random.Range(.0f, 1f);
        // Each type maps to one of six target angles spaced 60 degrees apart.
        if (0 < randomNum && randomNum <= rate_unto)
        {
            _selecedType = SpinRewardType.UNDO;
            selecedAngle = -120;
        }
        else if (rate_unto < randomNum && randomNum <= rate_unto + rate_hint)
        {
            _selecedType = SpinRewardType.HINT;
            selecedAngle = -240;
        }
        else if (rate_unto + rate_hint < randomNum && randomNum <= rate_unto + rate_hint + rate_solve)
        {
            _selecedType = SpinRewardType.SOLVE;
            selecedAngle = 0;
        }
        else if (rate_unto + rate_hint + rate_solve < randomNum && randomNum <= rate_unto + rate_hint + rate_solve + rate_coin1)
        {
            _selecedType = SpinRewardType.coins1;
            selecedAngle = -300;
        }
        else if (rate_unto + rate_hint + rate_solve + rate_coin1 < randomNum && randomNum <= rate_unto + rate_hint + rate_solve + rate_coin1 + rate_coin2)
        {
            _selecedType = SpinRewardType.coins2;
            selecedAngle = -60;
        }
        else if (rate_unto +rate_hint+rate_solve +rate_coin1+rate_coin2< randomNum && randomNum <= 1)
        {
            _selecedType = SpinRewardType.diamond;
            selecedAngle = -180;
        }

        if (_isGotRewardTypes.Contains(_selecedType))
        {
            // A repeat redraws with a fresh random number; lastRangeAngle only changes for the
            // accepted draw.
            selecedAngle = GetSelectAngle();
        }
        else
        {
            // Turns the target angle into an offset from the current resting angle and adds up to
            // ±29 degrees of jitter, under half the 60-degree spacing. Example: HINT first gives
            // -240 - 0 + 5 = -235; UNDO next gives -120 - (-235) - 10 = 105, and lastRangeAngle
            // becomes -130.
            selecedAngle = selecedAngle - lastRangeAngle+Random.Range(-29,30);
            lastRangeAngle += selecedAngle;
        }

               
        return selecedAngle;

    }
}
