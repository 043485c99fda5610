/*
 * Runs the in-game layer of one level: the prop buttons with their free-use counts or coin prices,
 * the beginner guide arrow, the level-complete panel with its diamond or box reward and section
 * progress bar, the plant-system unlock, and screenshot sharing. A level starts in OnShowNewGame
 * and ends in OnGameOver. On success, SuccessStartNext waits for the share layer, then either
 * builds the panel in SetPnOverUI or jumps straight on to the next level. The panel's buttons lead
 * through PlayDiamondEffect, PlayBoxOpenAnim or the plant unlock into OutPnOverUi, which either
 * finishes the section or plays out and starts the next level. The flags isOnClick and
 * _isWatchVideo block repeat taps while a step runs. OnClickScreenShot and OnShareEnd add and
 * remove the share callback as a pair.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class LyGame : XLayer
{
    public AutoRemove PassEffect;
    public DiamondEffect DiamondEffect;
    public GameObject PnOverUI;
    public GameObject UpgradeImg;
    public GameObject AboutDiamond;
    public GameObject OverUIBoxParent;
    public SkeletonGraphic OpenBoxEffect;
    public Transform OverUIBoxPos;
    public Transform NextLevelBtn;
    public TxShadow CurLevelBarText;
    public TxShadow NextLevelBtnText;
    public TxShadow AdsBtnText;
    public Image ProgressValueImage;
    public Text ProgressValue;
    public Text DiamondNumText;
    public Text TitleText;
    public Button AdsButton;
    public GameObject NoAdsButton;
    public GameObject NoIntoPlantUiButton;
    public ShowCoinEffect CoinEffect;
    public GameObject BoxStarEffect;
    public Button PlantButton;
    public GameObject UnlockPlantBar;
    public Image UnlockPlantBarValue;
    public Image PlantLock;
    public AutoRemove UnlockPlantEffect;
    public Text UnlockPlantText;
    public TxShadow tx_currentLevel;
    public Text tx_coinCount;
    public Text tx_pBackward;
    public GameObject BackTimesRedPoint;
    public Text tx_pHint;
    public GameObject HintTimesRedPoint;
    public Text tx_pSlove;
    public GameObject SolveTimesRedPoint;
    public Image im_backward;
    public Image im_hint;
    public Image im_solve;
    public Image im_retry;
    public Material _gray;
    public LyVideo Lyvideo;
    public LyPlant LyPlant;
    public LyGetSeed LyGetSeed;
    public lyClearance _lyClearance;
    public lyPause _lyPause;
    public LyFailed _lyFailed;
    public LyLevels _lyLevels;
    public LySpin _lySpin;
    public LyShare _lyShare;
    public GameObject _obj_howToPlay;

    /// <summary>
    /// The single guide-arrow instance: HowToPlay creates it lazily and reuses it for later steps,
    /// and it is destroyed by UIRefreshButton, a won game and OnGameExit, so any prop-button
    /// refresh clears the current guide.
    /// </summary>
    protected GameObject _howToPlay;
    public GameObject BottomBtns;
    [HideInInspector]
    public bool isBuyProp;
    [HideInInspector]
    public bool Ly_IsUndoAll;
    /// <summary>
    /// Double-tap guard. Pause, next-level and skip-plant set it; a new game, a video closed early,
    /// a resume with pause open, the start of SuccessStartNext and the end of the plant unlock
    /// clear it.
    /// </summary>
    private bool isOnClick;
    public GameObject SuperimposedImg;
    [HideInInspector]
    public bool IsNotBuy = true;
    public Transform CoinPos;
    public GameObject BarLevel;
    public GameObject GameProgress;
    public SurpriseLvTip SurpriseLevelPrefab;
    public GameObject[] ScreenShotHideObjs;
    public GameObject ScreenShotBar;
    public TxShadow ScreenShotText;
    public GameObject ScreenShotAnim;
    public Image ScreenShotImg;
    public GameObject TestSkipBtn;
    private Vector3 originScreenShotBarPos;
    private ScreenShotType screenShotType;
    private SectionsItem sectionItem;
    /// <summary>
    /// Pool of hidden progress-bar markers: RecyleSurpriseLvTip fills it and ShowSurpriseLvTip
    /// takes from its front before instantiating new ones.
    /// </summary>
    private List<SurpriseLvTip> SurpriseLvTipList = new List<SurpriseLvTip>();
    /// <summary>
    /// Becomes true after a failure on level 5 and enables CreateGuideAffterError; OnShowNewGame
    /// resets it.
    /// </summary>
    private bool isCanShowGuild;
    /// <summary>
    /// Failures since the current level started; ShowLyShare needs at least 5 before it offers the
    /// share layer.
    /// </summary>
    private int failTimes;
    /// <summary>
    /// Captured in SuccessStartNext as current index + 1 and applied later by OnNextMinLevel or
    /// OnDirectNextLevel, after the panel has closed.
    /// </summary>
    private int nextLevelIndex;
    /// <summary>
    /// Target fill of the section bar after this level, set in InitLevelProgress and reached by
    /// ProgressGoAhead.
    /// </summary>
    private float curRatio;
    /// <summary>
    /// Makes sure the endless yoyo tween on UpgradeImg is started only once per instance, from
    /// either ShowUpgradePlantTip or the unlock animation.
    /// </summary>
    private bool isStartJumpAnim = false;
    /// <summary>
    /// Reward style of the level-complete panel; GetPnOverUIShowType rolls it and the panel, video
    /// and click handlers branch on it.
    /// </summary>
    private PnOverUiShowType pnOverUiType = PnOverUiShowType.Normal;
    /// <summary>
    /// Diamonds for the finished level, read in SetPnOverUI and multiplied by 2 or 5 in
    /// OnVideoFinished before PlayDiamondEffect credits them.
    /// </summary>
    private int getDiamondNum;
    /// <summary>
    /// Set by SetPlantBtnUI when the unlock starts, so PlayDiamondEffect leaves the panel open and
    /// PlayUnlockPlantBtnAnim closes it instead.
    /// </summary>
    private bool isUnlockPlantLv = false;
    // True from the plant unlock until the panel leaves.
    private bool isUnlockPlantAnim = false;
    /// <summary>
    /// Handle of the running GetCapture, kept so OnShareDone can cancel its wait.
    /// </summary>
    private Coroutine _getCapture;
    /// <summary>
    /// Diamond count currently shown in the plant bar text; DiamondValueTextAdd counts it up toward
    /// DiamondCount.
    /// </summary>
    private int _originNum;
    private Vector2 ProgressValImgSizeDelta;
    private StringBuilder progressValSB = new StringBuilder();
    private StringBuilder diamondValSB = new StringBuilder();
    private Text backTimesRedPointText;
    private Text hintTimesRedPointText;
    private Text solveTimesRedPointText;
    private Animator openBoxEffectAnim;
    private Animator barLevelAnim;
    private WaitWhile lyShareWaitWhile;
    private WaitWhile lyFailedWaitWhile;
    private WaitWhile lyPauseWaitWhile;
    /// <summary>
    /// Rest pose of the box effect that ResetBoxTranData restores before each box display or
    /// reopen.
    /// </summary>
    private Vector3 _openBoxEffectPos = new Vector3(0, 217, 0);
    private WaitUntil _waitDiaEffFinish;
    private Animator _pnOverUiAnim;
    private Image _superimposedImg;
    private WaitForEndOfFrame _waitForEndOfFrame;
    /// <summary>
    /// Used as a scale target, not a position: GetCapture shrinks the screenshot preview to half
    /// size with it.
    /// </summary>
    private Vector3 _screenShotAnimPos = new Vector3(0.5f, 0.5f, 1);
    private Vector3 _plantBtnOriginPos;
    /// <summary>
    /// Clip name to length in seconds for the block-fold animator, filled once in Awake and used to
    /// time every undo.
    /// </summary>
    private Dictionary<string, float> animClipsLength = new Dictionary<string, float>();

    /// <summary>
    /// Caches components and the plant button's rest position; GetAllAnimClipsTime reads
    /// Game.Instance._blockFold's animator, so that must already exist when this layer wakes.
    /// </summary>
    void Awake()
    {
        V_NODE = "over";
        openBoxEffectAnim = OpenBoxEffect.GetComponent<Animator>();
        barLevelAnim = BarLevel.GetComponent<Animator>();
        _pnOverUiAnim = PnOverUI.GetComponent<Animator>();
        _superimposedImg = SuperimposedImg.GetComponent<Image>();
        _plantBtnOriginPos = PlantButton.transform.localPosition;
        GetAllAnimClipsTime();
    }

    void OnEnable()
    {
        // Bottom buttons start hidden on every enable; OnShowNewGame decides afterwards whether
        // the current section shows them.
        BottomBtns.SetActive(false);
        TestSkipBtn.gameObject.SetActive(UIManager.Instance.IsOpenTestSkip);
    }

    void OnDisable()
    {
        // The banner is hidden whenever the layer is disabled and shown again by OnShowNewGame.
        EldaRaSDK.AdBanner(false);
    }

    /// <summary>
    /// Fills the section bar from the level before this one and then tweens it forward one step.
    /// Example: START 11, END 20, current index 14 gives tempNum 4 and range 10, so the bar starts
    /// at 0.3 showing "30%", curRatio becomes 0.4, and ProgressGoAhead runs 0.5 s later.
    /// </summary>
    private void InitLevelProgress()
    {
        float tempNum = DataMgr.Instance.GetCurrentLevelIndex() + 1 - sectionItem.START;
        float tempRange = sectionItem.END - sectionItem.START + 1;
        float temp_ratio = (tempNum - 1) / tempRange;
        ProgressValueImage.fillAmount = temp_ratio;
        ProgressValue.text = (int)(temp_ratio * 100) + "%";
        curRatio = tempNum / tempRange;
        Invoke("ProgressGoAhead", 0.5f);

        SetSurpriseLvTip();
    }

    /// <summary>
    /// Pools all existing markers, then places exactly one crown; the loop acts only on its last
    /// pass, i = END - START, so the crown gets slot i + 1 = range, the right end of the bar.
    /// </summary>
    private void SetSurpriseLvTip()
    {
        RecyleSurpriseLvTip();
        for (int i = 0; i < sectionItem.END - sectionItem.START + 1; i++)
        {
            if (i == (sectionItem.END - sectionItem.START))
                ShowSurpriseLvTip("crown", i + 1);
        }
    }

    /// <summary>
    /// Tweens the fill to curRatio over 0.5 s and starts a text coroutine on each update. A full
    /// bar plays the pass effect, and if this section ends at the unlocked level, the win sound
    /// plays and the panel closes 1 s later through SectionEndAnimFinish.
    /// </summary>
    private void ProgressGoAhead()
    {
        DOTween.To(() => ProgressValueImage.fillAmount, x => ProgressValueImage.fillAmount = x, curRatio, 0.5f)
            .SetEase(Ease.Linear).OnUpdate(() => { StartCoroutine(ProgressValueTextAdd((int)(ProgressValueImage.fillAmount * 100), (int)(curRatio * 100))); })
            .OnComplete(() =>
            {
                if (curRatio >= 1)
                {
                    PassEffect.PlayEffect(1);
                    if (sectionItem.END == DataMgr.Instance.GetUnLockLevelsIndex())
                    {
                        AudioMgr.Instance.SoundPlay("winepisode");
                        Invoke("SectionEndAnimFinish", 1f);
                    }
                }
            });
    }

    /// <summary>
    /// Writes the current fill as a percentage after a short delay spread over the gap. Example: 30
    /// toward 40 waits 0.5 / 10 = 0.05 s. The guard keeps value above curValue, so the divisor is
    /// at least 1; each write also vibrates when shaking is on.
    /// </summary>
    private IEnumerator ProgressValueTextAdd(int curValue, int value)
    {
        if ((int)(ProgressValueImage.fillAmount * 100) < value)
        {
            if (AudioMgr.Instance._isOpenShake)
                EldaRaSDK.UTVibrate(3);
            yield return new WaitForSeconds(0.5f / (value - curValue));
            progressValSB.Length = 0;
            progressValSB.Append((int)(ProgressValueImage.fillAmount * 100));
            progressValSB.Append("%");
            ProgressValue.text = progressValSB.ToString();
        }
    }

    /// <summary>
    /// Places a marker in bar-centred coordinates: x = i / range * width - width / 2 and y fixed at
    /// 113. Example: width 600, range 10, i 10 gives 300, the right edge. A pooled marker is reused
    /// and reparented before a new one is instantiated.
    /// </summary>
    private void ShowSurpriseLvTip(string iconName, int i)
    {
        SurpriseLvTip tip = null;
        ProgressValImgSizeDelta = ProgressValueImage.transform.GetComponent<RectTransform>().sizeDelta;
        float tempWidth = ProgressValImgSizeDelta.x;
        float progressValGoAhead = (((float)i / (sectionItem.END - sectionItem.START + 1)) * tempWidth) - (tempWidth / 2);
        if (SurpriseLvTipList.Count == 0)
        {
            tip = Instantiate(SurpriseLevelPrefab, ProgressValueImage.transform);
            tip.SetSurLvTipStatus(iconName);
        }
        else
        {
            tip = SurpriseLvTipList[0];
            tip.gameObject.SetActive(true);
            tip.SetSurLvTipStatus(iconName);
            tip.transform.SetParent(ProgressValueImage.transform);
            SurpriseLvTipList.RemoveAt(0);
        }
        tip.transform.localPosition = new Vector3(progressValGoAhead, 113, 0);
    }

    private void RecyleSurpriseLvTip()
    {
        // Without includeInactive this finds only visible markers, so markers already pooled and
        // hidden are not added to the list a second time.
        SurpriseLvTip[] tips = ProgressValueImage.transform.GetComponentsInChildren<SurpriseLvTip>();
        for (int i = 0; i < tips.Length; i++)
        {
            tips[i].gameObject.SetActive(false);
            SurpriseLvTipList.Add(tips[i]);
        }
    }

    /// <summary>
    /// For each of the three props, a stock above zero shows the red badge with the count and hides
    /// the coin price; a stock of zero hides the badge and shows the price. The badge text is taken
    /// from the badge's first child.
    /// </summary>
    public void UIRefreshProf()
    {
        int backTimes = DataMgr.Instance.GetPropsTimes("Prop_Backward");
        int hintTimes = DataMgr.Instance.GetPropsTimes("Prop_Hint");
        int solveTimes = DataMgr.Instance.GetPropsTimes("Prop_Solve");
        if (backTimes > 0)
        {
            BackTimesRedPoint.SetActive(true);
            backTimesRedPointText = BackTimesRedPoint.transform.GetChild(0).GetComponent<Text>();
            backTimesRedPointText.text = backTimes.ToString();
            tx_pBackward.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            BackTimesRedPoint.SetActive(false);
            tx_pBackward.transform.parent.gameObject.SetActive(true);
            tx_pBackward.text = DataMgr.Instance.UseCoin_p_backward + "";
        }
        if (hintTimes > 0)
        {
            HintTimesRedPoint.SetActive(true);
            hintTimesRedPointText = HintTimesRedPoint.transform.GetChild(0).GetComponent<Text>();
            hintTimesRedPointText.text = hintTimes.ToString();
            tx_pHint.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            HintTimesRedPoint.SetActive(false);
            tx_pHint.transform.parent.gameObject.SetActive(true);
            tx_pHint.text = DataMgr.Instance.UseCoin_p_hint + "";
        }
        if (solveTimes > 0)
        {
            SolveTimesRedPoint.SetActive(true);
            solveTimesRedPointText = SolveTimesRedPoint.transform.GetChild(0).GetComponent<Text>();
            solveTimesRedPointText.text = solveTimes.ToString();
            tx_pSlove.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            SolveTimesRedPoint.SetActive(false);
            tx_pSlove.transform.parent.gameObject.SetActive(true);
            tx_pSlove.text = DataMgr.Instance.UseCoin_p_solve + "";
        }
    }

    public void UIRefreshCoin()
    {
        tx_coinCount.text = DataMgr.Instance.CoinCount + "";
    }

    public void UIRefreshLevelBar()
    {
        tx_currentLevel.text = "关卡 " + DataMgr.Instance.GetCurrentLevelIndex();
    }

    /// <summary>
    /// raycastTarget lets the four buttons take taps only while Game allows clicks, and the gray
    /// material marks props that cannot be used right now.
    /// </summary>
    public void UIRefreshButton()
    {
        im_backward.raycastTarget = Game.Instance.IsCanClickBtn;
        im_hint.raycastTarget = Game.Instance.IsCanClickBtn;
        im_solve.raycastTarget = Game.Instance.IsCanClickBtn;
        im_retry.raycastTarget = Game.Instance.IsCanClickBtn;

        im_backward.material = Game.Instance.IsCanBackward() ? null : _gray;
        im_hint.material = Game.Instance.IsCanHint() ? null : _gray;
        im_solve.material = Game.Instance.IsCanSolve() ? null : _gray;

        if (_howToPlay != null)
        {
            Destroy(_howToPlay);
            _howToPlay = null;
        }
    }

    /// <summary>
    /// Refreshes props and coins, then starts the level; the first-enter flag is written only while
    /// today's login reward is still unclaimed.
    /// </summary>
    public override void EventEnterLayer()
    {
        base.EventEnterLayer();
        UIRefreshProf();
        UIRefreshCoin();
        OnShowNewGame();
        if (DataMgr.Instance.GetTodayIsGotLoginReward() == 0)
        {
            DataMgr.Instance.SetFristEnterGame(1);
        }
    }

    /// <summary>
    /// Stops the layer animator once the enter animation is done; level 1 then gets its guide arrow
    /// at once.
    /// </summary>
    public override void OnAnimEnterFinish()
    {
        MyAnimator.enabled = false;
        if (DataMgr.Instance.GetCurrentLevelIndex() == 1)
        {
            StartCoroutine(HowToPlay(0, -200, "right"));
        }
    }

    /// <summary>
    /// Runs after a rewarded video: Box replays the opening from its rest pose, while ClaimX2 and
    /// ClaimX5 scale the reward before it is credited. Example: 10 diamonds become 20 or 50; Normal
    /// stays at 10.
    /// </summary>
    public override void OnVideoFinished()
    {
        base.OnVideoFinished();
        if (pnOverUiType == PnOverUiShowType.Box)
        {
            openBoxEffectAnim.enabled = false;
            ResetBoxTranData();
            StartCoroutine(PlayBoxOpenAnim());
        }
        else
        {
            if (pnOverUiType == PnOverUiShowType.ClaimX2)
            {
                getDiamondNum *= 2;
            }
            else if (pnOverUiType == PnOverUiShowType.ClaimX5)
            {
                getDiamondNum *= 5;
            }
            DiamondNumText.text = "x " + getDiamondNum;
            StartCoroutine(PlayDiamondEffect());
        }
    }

    public override void OnCloseVideoEvent()
    {
        // A video closed before it finished clears both guards so the panel's buttons can be
        // pressed again.
        if (!_isVideoFinish)
        {
            _isWatchVideo = false;
            isOnClick = false;
        }
    }

    /// <summary>
    /// The back key does nothing while the spin or failed layer is open; otherwise it acts like the
    /// pause button, with the same guards.
    /// </summary>
    public override void OnPressBack()
    {
        if (_lySpin.gameObject.activeSelf || _lyFailed.gameObject.activeSelf)
            return;
        OnClickPause();
    }

    /// <summary>
    /// Level 6 only: moves the guide arrow to the side and animation that match the arrow type just
    /// reported.
    /// </summary>
    public void CreateGuideDiffColor(ArrowType arrowType)
    {
        if (DataMgr.Instance.GetCurrentLevelIndex() == 6)
        {
            if (arrowType == ArrowType.Right)
            {
                StartCoroutine(HowToPlay(-260, -190, "left"));
            }
            else if (arrowType == ArrowType.Left)
            {
                StartCoroutine(HowToPlay(260, -190, "right"));
            }
        }
    }

    /// <summary>
    /// Level 2 only: moves the guide between its two steps according to the arrow type reported.
    /// </summary>
    public void CreateGuideDiffDre(ArrowType arrowType)
    {
        if (DataMgr.Instance.GetCurrentLevelIndex() == 2)
        {
            if (arrowType == ArrowType.Right)
            {
                StartCoroutine(HowToPlay(250, -50, "down"));
            }
            else if (arrowType == ArrowType.Down)
            {
                StartCoroutine(HowToPlay(0, 50, "right"));
            }
        }
    }

    /// <summary>
    /// After a failure on level 5 the guide shows "up" once and then "down" once; the step is
    /// saved, so after step 2 it never shows again, and a win on level 5 also saves step 2.
    /// </summary>
    public void CreateGuideAffterError()
    {
        if (DataMgr.Instance.GetCurrentLevelIndex() == 5 && isCanShowGuild)
        {
            if (DataMgr.Instance.GetGuideStepLevel7() == 0)
            {
                StartCoroutine(HowToPlay(320, -50, "up"));
                DataMgr.Instance.SetGuideStepLevel7(1);
            }
            else if (DataMgr.Instance.GetGuideStepLevel7() == 1)
            {
                StartCoroutine(HowToPlay(320, -50, "down"));
                DataMgr.Instance.SetGuideStepLevel7(2);
            }
        }
    }

    /// <summary>
    /// Shows the first guide step of levels 2 and 6 one second after the level starts.
    /// </summary>
    private void BeginnerGuide()
    {
        if (DataMgr.Instance.GetCurrentLevelIndex() == 2)
        {
            StartCoroutine(HowToPlay(0, 50, "right", 1));
        }
        else if (DataMgr.Instance.GetCurrentLevelIndex() == 6)
        {
            StartCoroutine(HowToPlay(-260, -190, "left", 1));
        }
    }

    /// <summary>
    /// Waits the delay, creates the arrow only if none exists, then retriggers its animation and
    /// sets scale 0.8 and the given position, so repeated calls move one shared arrow.
    /// </summary>
    private IEnumerator HowToPlay(int x, int y, string animName, float delay = 0f)
    {
        yield return Utility.GetDelayTimes(delay);
        if (_howToPlay == null)
            _howToPlay = Instantiate(_obj_howToPlay, this.transform);
        _howToPlay.GetComponent<Animator>().SetTrigger(animName);
        _howToPlay.GetComponent<RectTransform>().localScale = Vector3.one * 0.8f;
        _howToPlay.GetComponent<RectTransform>().localPosition = new Vector3(x, y, 0);
    }

    /// <summary>
    /// Closes the layer once its animation has played through; on the section's last level with
    /// pause closed it hands over to the levels layer, otherwise to no layer.
    /// </summary>
    IEnumerator WaitAnimEnd()
    {
        yield return new WaitUntil(IsMyAnimFinish);
        if (sectionItem.END == DataMgr.Instance.GetCurrentLevelIndex() && !_lyPause.gameObject.activeSelf)
            EventCloseLayer(_lyLevels);
        else
            EventCloseLayer(null);
    }

    bool IsMyAnimFinish()
    {
        return MyAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1;
    }

    /// <summary>
    /// Random.Range over ints yields 0 to 99: 0–49 stays Normal (50%), 50–70 gives ClaimX5 (21%)
    /// and 71–99 gives ClaimX2 (29%).
    /// </summary>
    void GetPnOverUIShowType()
    {
        pnOverUiType = PnOverUiShowType.Normal;
        int tempValue = Random.Range(0, 100);
        if (tempValue >= 50 && tempValue <= 70)
        {
            pnOverUiType = PnOverUiShowType.ClaimX5;
        }
        else if (tempValue > 70)
        {
            pnOverUiType = PnOverUiShowType.ClaimX2;
        }
    }

    /// <summary>
    /// Starts a level. The spin check is started before sectionItem is set, but its 0.667 s delay
    /// means it reads the new section. The bar uses the "in1" variant on tall screens, and the
    /// first section (ID 1) never shows the bottom buttons.
    /// </summary>
    public void OnShowNewGame()
    {
        Game.Instance.GameStart();
        EldaRaSDK.AdBanner(true);
        StartCoroutine(SpecialLevelEndEvent());
        failTimes = 0;
        isOnClick = false;
        isCanShowGuild = false;
        UIRefreshLevelBar();
        if (IsIphoneX())
        {
            barLevelAnim.SetTrigger("in1");
        }
        else
        {
            barLevelAnim.SetTrigger("in");
        }
        UIRefreshButton();
        BeginnerGuide();

        sectionItem = DataMgr.Instance.GetSectionsItem(DataMgr.Instance.GetUnlockSectionCount() - 1);
        if (sectionItem.ID == 1)
        {
            BottomBtns.SetActive(false);
            return;
        }
        if (!UIManager.Instance.IsClosePropBtns)
        {
            BottomBtns.SetActive(true);
        }
    }

    /// <summary>
    /// The guide arrow is hidden while paused and shown again on resume.
    /// </summary>
    public void OnGamePause()
    {
        if (_howToPlay != null)
            _howToPlay.SetActive(false);
    }

    /// <summary>
    /// Resuming while the pause layer is still active clears the click guard so pause can be opened
    /// again; it also gives the level-5 guide its chance.
    /// </summary>
    public void OnGameResume()
    {
        if (_howToPlay != null)
            _howToPlay.SetActive(true);
        if (_lyPause.gameObject.activeSelf)
        {
            isOnClick = false;
        }
        CreateGuideAffterError();
    }

    /// <summary>
    /// Removes the guide, slides the level bar out and lets WaitAnimEnd close the layer when the
    /// animation is done.
    /// </summary>
    public void OnGameExit()
    {
        if (_howToPlay != null)
        {
            Destroy(_howToPlay);
            _howToPlay = null;
        }
        BarLevelAnimOut();
        StartCoroutine(WaitAnimEnd());
    }

    /// <summary>
    /// Win: IsPassLevel is read before SaveFinishCurrentLevels, so it reflects the state before
    /// this finish is saved. Example: current 8 with unlocked 7 is a first clear and gets the
    /// panel, while replaying level 3 goes straight on. Loss: the failed UI or an immediate resume,
    /// the fail count goes up and the buttons are re-enabled.
    /// </summary>
    public void OnGameOver(bool isSuccess)
    {
        if (isSuccess)
        {
            if (DataMgr.Instance.GetCurrentLevelIndex() == 5)
                DataMgr.Instance.SetGuideStepLevel7(2);
            bool IsPassLevel = (DataMgr.Instance.GetCurrentLevelIndex() - 1 == DataMgr.Instance.GetUnLockLevelsIndex());
            DataMgr.Instance.SaveFinishCurrentLevels();
            UIManager.Instance.UnloadOffLinePower();
            if (_howToPlay != null)
            {
                Destroy(_howToPlay);
                _howToPlay = null;
            }
            AudioMgr.Instance.SoundPlay("finish");
            ShowLyShare();
            StartCoroutine(SuccessStartNext(IsPassLevel));
        }
        else
        {
            if (!UIManager.Instance.IsCloseFailedUI)
            {
                _lyFailed.ShowUI();
            }
            else
            {
                Game.Instance.GameResume();
            }
            failTimes++;
            BottomBtns.SetActive(false);
            Game.Instance.IsCanClickBtn = true;
            UIRefreshButton();
            if (DataMgr.Instance.GetCurrentLevelIndex() == 5)
            {
                isCanShowGuild = true;
            }
        }
    }

    /// <summary>
    /// Waits while the share layer from ShowLyShare is open, then fixes the next index; a first
    /// clear gets the panel after 1.058 s.
    /// </summary>
    IEnumerator SuccessStartNext(bool isPass)
    {
        lyShareWaitWhile = new WaitWhile(IsActiveLyShare);
        yield return lyShareWaitWhile;
        nextLevelIndex = DataMgr.Instance.GetCurrentLevelIndex() + 1;
        isOnClick = false;
        if (isPass)
        {
            GetPnOverUIShowType();
            yield return Utility.GetDelayTimes(1.058f);
            StartCoroutine(SetPnOverUI());
        }
        else
        {
            OnDirectNextLevel();
        }
    }

    /// <summary>
    /// Hides every panel widget, then turns on only what the rolled type needs. The next-level
    /// button's parent is hidden when this level ends the section. With the plant system locked the
    /// bar shows diamonds over the price. Example: 30 / 65 fills 0.46.
    /// </summary>
    IEnumerator SetPnOverUI()
    {
        PnOverUI.SetActive(true);
        _isWatchVideo = false;
        CurLevelBarText.text = "关卡 " + DataMgr.Instance.GetUnLockLevelsIndex();
        TitleText.text = sectionItem.NAME;
        NextLevelBtn.parent.gameObject.SetActive(sectionItem.END != DataMgr.Instance.GetUnLockLevelsIndex());
        AboutDiamond.SetActive(false);
        AdsButton.gameObject.SetActive(false);
        NoAdsButton.SetActive(false);
        NoIntoPlantUiButton.SetActive(false);
        OverUIBoxParent.SetActive(false);
        BoxStarEffect.SetActive(false);
        NextLevelBtn.gameObject.SetActive(false);
        getDiamondNum = DataMgr.Instance.GetCurLevelDiamond(DataMgr.Instance.GetCurrentLevelIndex());
        DiamondNumText.text = "x " + (getDiamondNum);
        bool IsLockPlant = (DataMgr.Instance.IsUnlockPlantSys == 0);
        PlantButton.interactable = !IsLockPlant;
        PlantButton.transform.localPosition = _plantBtnOriginPos;

        UnlockPlantBar.SetActive(IsLockPlant);
        if (IsLockPlant)
        {
            UnlockPlantText.text = DataMgr.Instance.DiamondCount + " / " + DataMgr.Instance.UnLockDiamond_Plant;
            UnlockPlantBarValue.fillAmount = (float)DataMgr.Instance.DiamondCount / DataMgr.Instance.UnLockDiamond_Plant;
        }

        switch (pnOverUiType)
        {
            case PnOverUiShowType.Normal:
                AboutDiamond.SetActive(true);
                if (sectionItem.END != DataMgr.Instance.GetUnLockLevelsIndex())
                {
                    NextLevelBtn.gameObject.SetActive(true);
                    NextLevelBtnText.text = "关卡 " + (DataMgr.Instance.GetUnLockLevelsIndex() + 1);
                }
                else
                {
                    // On a section end the Normal panel has no button to press, so the reward is
                    // credited here; ProgressGoAhead then closes the panel once the bar is full.
                    DataMgr.Instance.DiamondCount += getDiamondNum;
                }
                break;
            case PnOverUiShowType.ClaimX2:
                AdsBtnText.text = "双倍领取";
                AboutDiamond.SetActive(true);
                AdsButton.image.sprite = Resources.Load<Sprite>("texture/btn_claimx2");
                AdsButton.gameObject.SetActive(true);
                NoAdsButton.SetActive(true);
                break;
            case PnOverUiShowType.ClaimX5:
                AdsBtnText.text = "五倍领取";
                AboutDiamond.SetActive(true);
                AdsButton.image.sprite = Resources.Load<Sprite>("texture/btn_claimx5");
                AdsButton.gameObject.SetActive(true);
                NoAdsButton.SetActive(true);
                break;
            case PnOverUiShowType.Box:
                AdsBtnText.text = "打开";
                ResetBoxTranData();
                OverUIBoxParent.SetActive(true);
                AdsButton.image.sprite = Resources.Load<Sprite>("texture/btn_open");
                AdsButton.gameObject.SetActive(true);
                NoAdsButton.SetActive(true);
                OpenBoxEffect.AnimationState.SetAnimation(0, "BoxClosed", false);
                StartCoroutine(ShowBoxJumpAnim());
                break;
        }
        ShowUpgradePlantTip();
        // The progress bar and the interstitial ad request come 0.584 s after the panel appears.
        yield return Utility.GetDelayTimes(0.584f);
        GameProgress.SetActive(true);
        InitLevelProgress();
        GameApp.YB_AdNgsShow(TGCOPSNode.n_lvFinished.ToString(), "lvFinished_start", "lvFinished_interval", DataMgr.Instance.GetCurrentLevelIndex());
    }

    /// <summary>
    /// The box's bounce animator is enabled 1.5 s after the panel shows it.
    /// </summary>
    IEnumerator ShowBoxJumpAnim()
    {
        yield return Utility.GetDelayTimes(1.5f);
        openBoxEffectAnim.enabled = true;
    }

    private void ResetBoxTranData()
    {
        OpenBoxEffect.transform.localPosition = _openBoxEffectPos;
        OpenBoxEffect.transform.localScale = Vector3.one;
        OpenBoxEffect.transform.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// Shows the upgrade marker when diamonds and experience both meet the current plant level's
    /// requirements and the level is below 20, and starts its bounce once.
    /// </summary>
    public void ShowUpgradePlantTip()
    {
        int tempDiamond = DataMgr.Instance.GetPlantVarData(DataMgr.Instance.PlantLevel, PlantDataType.diamond);
        int tempScroe = DataMgr.Instance.GetPlantVarData(DataMgr.Instance.PlantLevel, PlantDataType.steps);
        UpgradeImg.SetActive(DataMgr.Instance.DiamondCount >= tempDiamond
            && (DataMgr.Instance.CurPlantLvExeValue >= tempScroe)
            && (DataMgr.Instance.PlantLevel < 20));
        if (!isStartJumpAnim && UpgradeImg.activeSelf)
        {
            isStartJumpAnim = true;
            UpgradeImg.transform.DOLocalMoveY(105.5f, 0.5f).SetLoops(-1, LoopType.Yoyo);
        }
    }

    /// <summary>
    /// The share layer is offered only after five or more failures on this level and while its
    /// stored close count is under 3.
    /// </summary>
    private void ShowLyShare()
    {
        if (DataMgr.Instance.GetCloseShareWinTimes() < 3 && failTimes >= 5)
        {
            _lyShare.EventEnterLayer();
        }
    }

    /// <summary>
    /// Credits the reward at once, waits for the diamond effect, then tweens the plant bar toward
    /// diamonds / price, clamped to 1. Example: 50 + 20 = 70 of 65 gives 1 and starts the unlock.
    /// Without an unlock the panel closes 0.2 s after the tween; with one, PlayUnlockPlantBtnAnim
    /// closes it. This curRatio is a local, separate from the section-bar field.
    /// </summary>
    IEnumerator PlayDiamondEffect()
    {
        isUnlockPlantLv = false;
        DiamondEffect.ShowDaimondEffect();
        _originNum = DataMgr.Instance.DiamondCount;
        DataMgr.Instance.DiamondCount += getDiamondNum;
        _waitDiaEffFinish = new WaitUntil(IsFinish_DiamondEffect);
        yield return _waitDiaEffFinish;
        float curRatio = (float)DataMgr.Instance.DiamondCount / DataMgr.Instance.UnLockDiamond_Plant;
        if (curRatio > 1)
            curRatio = 1;
        bool isFinish = false;
        DOTween.To(() => UnlockPlantBarValue.fillAmount, x => UnlockPlantBarValue.fillAmount = x, curRatio, 0.5f)
            .SetEase(Ease.Linear).OnUpdate(() => { StartCoroutine(DiamondValueTextAdd()); })
            .OnComplete(() =>
            {
                if (curRatio >= 1)
                {
                    SetPlantBtnUI();
                }
                isFinish = true;
            });
        yield return new WaitUntil(() => { return isFinish; });
        yield return Utility.GetDelayTimes(0.2f);
        if (!isUnlockPlantLv)
        {
            OutPnOverUi();
        }
    }

    /// <summary>
    /// Each call raises the shown count by one, waits 0.5 / count seconds and writes "count /
    /// price". It is started on every tween update, so the text climbs about one step per frame
    /// until it reaches DiamondCount.
    /// </summary>
    IEnumerator DiamondValueTextAdd()
    {
        if (_originNum < DataMgr.Instance.DiamondCount)
        {
            _originNum += 1;
            yield return new WaitForSeconds(0.5f / (_originNum));           
            diamondValSB.Length = 0;
            diamondValSB.Append(_originNum);
            diamondValSB.Append(" / ");
            diamondValSB.Append(DataMgr.Instance.UnLockDiamond_Plant);
            UnlockPlantText.text = diamondValSB.ToString();
        }
    }

    /// <summary>
    /// Runs only while the plant system is locked and diamonds cover the price; it hides the reward
    /// buttons, saves the unlock and starts its animation.
    /// </summary>
    private void SetPlantBtnUI()
    {
        if (DataMgr.Instance.DiamondCount >= DataMgr.Instance.UnLockDiamond_Plant && DataMgr.Instance.IsUnlockPlantSys == 0)
        {
            NextLevelBtn.gameObject.SetActive(false);
            AdsButton.gameObject.SetActive(false);
            NoAdsButton.SetActive(false);
            isUnlockPlantLv = true;
            DataMgr.Instance.IsUnlockPlantSys = 1;
            isUnlockPlantAnim = true;
            StartCoroutine(PlayUnlockPlantBtnAnim());
        }
    }

    /// <summary>
    /// Timeline: lock fades at 0.2 s, effect for 1.1 s, bar hidden, 65 diamonds taken with a floor
    /// of 0, button jump for 1.6 s, then taps are allowed and the skip button appears after 2 s. It
    /// then waits for the plant layer to close with a seed planted, and closes the panel only if
    /// the skip path has not already done so.
    /// </summary>
    IEnumerator PlayUnlockPlantBtnAnim()
    {
        //以下播放解锁种花按钮动画
        yield return Utility.GetDelayTimes(0.2f);
        PlantLock.DOFade(0, 0.1f);
        UnlockPlantEffect.PlayEffect(1.1f);
        yield return Utility.GetDelayTimes(1.1f);
        UnlockPlantBar.SetActive(false);
        DataMgr.Instance.DiamondCount -= 65;
        if (DataMgr.Instance.DiamondCount < 0)
            DataMgr.Instance.DiamondCount = 0;
        PlantButton.GetComponent<Animator>().enabled = true;
        PlantButton.GetComponent<Animator>().SetTrigger("jump");
        yield return Utility.GetDelayTimes(1.6f);
        PlantButton.GetComponent<Animator>().enabled = false;
        UpgradeImg.SetActive(true);
        if (!isStartJumpAnim && UpgradeImg.activeSelf)
        {
            isStartJumpAnim = true;
            UpgradeImg.transform.DOLocalMoveY(105.5f, 0.5f).SetLoops(-1, LoopType.Yoyo);
        }
        isOnClick = false;
        PlantButton.interactable = true;
        Invoke("ShowSkipBtn", 2f);
        yield return new WaitUntil(() => { return (!LyPlant.gameObject.activeSelf) && (DataMgr.Instance.IsPlantedSeed == 1); });
        if (!isUnlockPlantAnim) yield break;
        isOnClick = true;
        OutPnOverUi();
    }

    private void ShowSkipBtn()
    {
        NoIntoPlantUiButton.SetActive(true);
    }

    private bool IsFinish_DiamondEffect()
    {
        return this.DiamondEffect.EffectIsFinish;
    }

    /// <summary>
    /// Plays the open animation; stars appear after 0.4 s, and after another 0.6 s the coin effect
    /// flies from the box to the game UI's coin position and calls OnEffectFinished when done.
    /// </summary>
    IEnumerator PlayBoxOpenAnim()
    {
        AudioMgr.Instance.SoundPlay("openreward");
        OpenBoxEffect.AnimationState.SetAnimation(0, "BoxOpen", false);

        yield return Utility.GetDelayTimes(0.4f);
        BoxStarEffect.SetActive(true);
        yield return Utility.GetDelayTimes(0.6f);
        AudioMgr.Instance.SoundPlay("claim");
        CoinEffect.ShowEffect(OverUIBoxPos, Game.Instance.GameUI.CoinPos.position, 0.4f, null, OnEffectFinished, 10);
    }

    /// <summary>
    /// Credits the box coins, refreshes the counter and closes the panel.
    /// </summary>
    private void OnEffectFinished()
    {
        //这里做金币增加
        DataMgr.Instance.CoinCount += DataMgr.Instance.GetBoxCoin;
        UIRefreshCoin();
        OutPnOverUi();
    }

    bool IsActiveLyShare()
    {
        return _lyShare.gameObject.activeSelf;
    }

    bool IsActiveLyPause()
    {
        return _lyPause.gameObject.activeSelf;
    }

    bool IsActiveLyFailed()
    {
        return _lyFailed.gameObject.activeSelf;
    }

    /// <summary>
    /// Invoked by name from ProgressGoAhead one second after a section's bar fills.
    /// </summary>
    private void SectionEndAnimFinish()
    {
        OutPnOverUi();
    }

    /// <summary>
    /// Plays the panel's out animation. If the section is complete and this level's lottery count
    /// is 0, it unlocks the section and hides the panel; a nonzero count opens the clearance layer.
    /// Otherwise it plays out and moves on to the next level.
    /// </summary>
    private void OutPnOverUi()
    {
        _pnOverUiAnim.SetTrigger("out");
        if (sectionItem.END == DataMgr.Instance.GetUnLockLevelsIndex()) //通关了
        {
            if (DataMgr.Instance.GetLotteryTimes(DataMgr.Instance.GetUnLockLevelsIndex()) == 0)
            {
                UnLockSection();
                StartCoroutine(SectionItemEND());
            }
            else
            {
                _lyClearance.EventEnterLayer();
            }
        }
        else
        {
            StartCoroutine(PnOverUIPlayOutAnim());
        }
        // A running unlock animation still takes its charge, but once the panel has left it no
        // longer closes the panel when a seed is planted.
        isUnlockPlantAnim = false;
    }

    /// <summary>
    /// Hides the progress bar and resets its fill for the next section, then hides the panel 0.2 s
    /// later.
    /// </summary>
    IEnumerator SectionItemEND()
    {
        yield return Utility.GetDelayTimes(0.3f);
        GameProgress.SetActive(false);
        ProgressValueImage.fillAmount = 0;
        yield return Utility.GetDelayTimes(0.2f);
        PnOverUI.SetActive(false);
    }

    /// <summary>
    /// Same timing as SectionItemEND, but advances to the next level before hiding the panel.
    /// </summary>
    IEnumerator PnOverUIPlayOutAnim()
    {
        yield return Utility.GetDelayTimes(0.3f);
        GameProgress.SetActive(false);
        yield return Utility.GetDelayTimes(0.2f);
        OnNextMinLevel();
        PnOverUI.SetActive(false);
    }

    /// <summary>
    /// Switches the saved level to nextLevelIndex, slides the bar out and starts the next level
    /// without delay.
    /// </summary>
    void OnNextMinLevel()
    {
        DataMgr.Instance.ReSetCurrentLevel(nextLevelIndex);
        BarLevelAnimOut();
        OnNextLevel();
    }

    /// <summary>
    /// Same as OnNextMinLevel, but with 0.7 s and 0.8 s delays, for replays that skip the panel.
    /// </summary>
    void OnDirectNextLevel()
    {
        DataMgr.Instance.ReSetCurrentLevel(nextLevelIndex);
        Invoke("BarLevelAnimOut", 0.7f);
        Invoke("OnNextLevel", 0.8f);
    }

    /// <summary>
    /// The pass-animation flag and the levels effect step are set before GameExit runs.
    /// </summary>
    private void UnLockSection()
    {
        UIManager.Instance.ShowPassAnim = true;
        _lyLevels.ShowEffectStep = 1;
        Game.Instance.GameExit();
    }

    void BarLevelAnimOut()
    {
        if (IsIphoneX())
        {
            barLevelAnim.SetTrigger("out1");
        }
        else
        {
            barLevelAnim.SetTrigger("out");
        }
    }

    /// <summary>
    /// A height-to-width ratio above 2.15 counts as a tall screen. Example: 2400 × 1080 gives 2.22,
    /// true; 1920 × 1080 gives 1.78, false.
    /// </summary>
    public static bool IsIphoneX()
    {
        float height = Screen.height;
        float width = Screen.width;
        float ratio = height / width;
        return ratio > 2.15f;
    }

    /// <summary>
    /// Plays the board's out animation, then starts the new level 0.8 s later.
    /// </summary>
    void OnNextLevel()
    {
        Game.Instance.PlayAnimOut();
        Invoke("OnShowNewGame", 0.8f);
    }

    public void OnShowAd()
    {

    }

    /// <summary>
    /// Where clip names repeat, only the first length is kept.
    /// </summary>
    private void GetAllAnimClipsTime()
    {
        foreach (AnimationClip item in Game.Instance._blockFold._animator.runtimeAnimatorController.animationClips)
        {
            if (!animClipsLength.ContainsKey(item.name))
                animClipsLength.Add(item.name, item.length);
        }
    }

    /// <summary>
    /// Maps direction codes 1 to 4 to fold clip names; any other code gives null, and looking up a
    /// null key in animClipsLength throws.
    /// </summary>
    private string GetCurAnimClipName(int index)
    {
        string tempAnimName = null;
        switch (index)
        {
            case 1:
                tempAnimName = "foldUp";
                break;
            case 2:
                tempAnimName = "foldRight";
                break;
            case 3:
                tempAnimName = "foldDown";
                break;
            case 4:
                tempAnimName = "foldLeft";
                break;
            default:
                break;
        }
        return tempAnimName;
    }

    /// <summary>
    /// Shows the white overlay for the given time, which is one fold clip's length, then fades it
    /// out over 0.3 s.
    /// </summary>
    IEnumerator UndoOneTime(float time)
    {
        SuperimposedImg.SetActive(true);
        _superimposedImg.color = Color.white;
        yield return Utility.GetDelayTimes(time);
        _superimposedImg.DOFade(0f, 0.3f);
        yield return Utility.GetDelayTimes(0.3f);
        SuperimposedImg.SetActive(false);
    }

    /// <summary>
    /// Squeezes the whole undo into a set time. Up to 3 steps use 0.533 s, more use 1.5 s, less
    /// 0.05 s per extra step. Example: 5 steps of 0.5 s clips give 1.3 s and speed 2.5 / 1.3 ≈
    /// 1.92, so each wait is 0.5 / 1.92 + 0.05 ≈ 0.31 s. IsUndoAll is cleared before the last
    /// reversal, and the animator speed goes back to 1 at the end.
    /// </summary>
    IEnumerator AllUndo()
    {
        Game.Instance.IsUndoAll = true;
        Game.Instance.IsOpenTouch = false;
        Game.Instance.IsCanClickBtn = false;
        int undoTimes = BlockFold.GetQueueCount();
        float delayTimes = 1.5f;
        if (BlockFold.GetQueueCount() <= 3)
        {
            AudioMgr.Instance.SoundPlay("rewind-single");
            delayTimes = 0.533f;
        }
        else
        {
            AudioMgr.Instance.SoundPlay("rewind-full");
            delayTimes = 1.5f;
        }
        float tempSpeed = delayTimes - 0.05f * (undoTimes - 1);

        float totleTimes = 0f;
        // The clip total is summed over the queue as it stands, before any step is reversed.
        foreach (BlockFoldPath item in BlockFold._pathQueue)
        {
            totleTimes += animClipsLength[GetCurAnimClipName(item.direction)];
        }
        float speed = totleTimes / tempSpeed;

        SuperimposedImg.SetActive(true);
        _superimposedImg.color = Color.white;
        CameraPlay.Glitch(delayTimes);
        while (undoTimes > 0)
        {
            if (undoTimes == 1)
            {
                Game.Instance.IsUndoAll = false;
            }
            Game.Instance.OnReverse(speed);
            // Each wait uses the clip for BlockFold._pathUndo's direction as it stands after the
            // OnReverse call.
            yield return Utility.GetDelayTimes(animClipsLength[GetCurAnimClipName(BlockFold._pathUndo.direction)] / speed + 0.05f);
            undoTimes--;
        }
        _superimposedImg.DOFade(0f, 0.3f);
        yield return Utility.GetDelayTimes(0.3f);
        SuperimposedImg.SetActive(false);
        Game.Instance._blockFold._animator.speed = 1;
    }

    /// <summary>
    /// Waits for the failed or pause layer to close so it is not captured, then for the end of the
    /// frame so ReadPixels sees the finished image. Writes Share.png under the persistent data path
    /// and animates a half-size preview. Sharing starts 0.4 s later.
    /// </summary>
    IEnumerator GetCapture()
    {
        if (screenShotType == ScreenShotType.LyFailed)
        {
            lyFailedWaitWhile = new WaitWhile(IsActiveLyFailed);
            yield return lyFailedWaitWhile;
        }
        else if (screenShotType == ScreenShotType.LyPause)
        {
            lyPauseWaitWhile = new WaitWhile(IsActiveLyPause);
            yield return lyPauseWaitWhile;
        }
        _waitForEndOfFrame = new WaitForEndOfFrame();
        yield return _waitForEndOfFrame;

        int width = Screen.width;
        int height = Screen.height;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();

        // The PNG is encoded before Compress changes the texture's format; the compressed texture
        // then backs the preview sprite.
        byte[] bytes = tex.EncodeToPNG();
        tex.Compress(false);
        string path = Application.persistentDataPath + "/Share.png";
        System.IO.File.WriteAllBytes(path, bytes);
        _waitForEndOfFrame = new WaitForEndOfFrame();
        yield return _waitForEndOfFrame;
        ScreenShotAnim.SetActive(true);
        Sprite sprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), Vector2.zero);
        yield return Utility.GetDelayTimes(0.2f);
        ScreenShotImg.sprite = sprite;
        AudioMgr.Instance.SoundPlay("CameraShot");
        ScreenShotAnim.transform.DOScale(_screenShotAnimPos, 0.3f);
        ScreenShotAnim.transform.DOLocalMoveY(200, 0.3f);
        yield return Utility.GetDelayTimes(0.4f);
        if (screenShotType == ScreenShotType.LyFailed)
        {
            LyFailedShare(path);
        }
        else if (screenShotType == ScreenShotType.LyPause)
        {
            LyPauseShare(path);
        }
        // The share UI is closed 3 s after sharing even if no callback arrives; OnShareDone may
        // also close it early, and then stops this wait.
        yield return new WaitForSeconds(3);
        StartCoroutine(OnShareEnd());
    }

    /// <summary>
    /// Sends the failure share text with the current level number through the SDK share call.
    /// </summary>
    void LyFailedShare(string path)
    {
        string tempText = "我在第" + DataMgr.Instance.GetCurrentLevelIndex() + "关遇到了麻烦!需要帮助! " + "https://app.example/share";
        EldaRaSDK.OPShare(null, tempText, "", "");
    }

    /// <summary>
    /// Sends the pause share text through the SDK share call.
    /// </summary>
    void LyPauseShare(string path)
    {
        string tempText = "快瞧！我发现了一个有趣的拼图! " + "https://app.example/share";
        EldaRaSDK.OPShare(null, tempText, "", "");
    }

    public void OnShareDone(int type, string msg)
    {
        // Only the OP_SHARE callback ends the share early; other types are ignored.
        if (TCode.OP_SHARE == type)
        {
            // Cancelling the capture's 3 s wait keeps OnShareEnd from running a second time for
            // the same share.
            StopCoroutine(_getCapture);
            StartCoroutine(OnShareEnd());
        }
    }

    /// <summary>
    /// Slides the preview and bar away, restores their transforms and shows the hidden objects
    /// again. The bottom buttons follow the same rule as OnShowNewGame and also stay hidden after a
    /// failure screenshot. Finally the layer the screenshot came from is reopened.
    /// </summary>
    IEnumerator OnShareEnd()
    {
        // Each screenshot adds the handler once, and it goes when that share ends.
        EldaRaSDK.CallBack -= OnShareDone;
        Game.Instance.ScreenShotEnd();
        float durationTime = 0.8f;
        ScreenShotAnim.transform.DOLocalMoveY(1920, durationTime);
        ScreenShotBar.transform.DOLocalMoveX(1080, durationTime);
        yield return Utility.GetDelayTimes(durationTime);
        ScreenShotBar.SetActive(false);
        ScreenShotAnim.SetActive(false);
        ScreenShotBar.transform.localPosition = originScreenShotBarPos;
        ScreenShotAnim.transform.localScale = Vector3.one;
        ScreenShotAnim.transform.localPosition = Vector3.one;

        for (int i = 0; i < ScreenShotHideObjs.Length; i++)
        {
            if (ScreenShotHideObjs[i] != BottomBtns)
            {
                ScreenShotHideObjs[i].SetActive(true);
            }
            else if (DataMgr.Instance.GetSectionsItem(DataMgr.Instance.GetUnlockSectionCount() - 1).ID != 1 && screenShotType != ScreenShotType.LyFailed && !UIManager.Instance.IsClosePropBtns)
            {
                ScreenShotHideObjs[i].SetActive(true);
            }
        }
        _waitForEndOfFrame = new WaitForEndOfFrame();
        yield return _waitForEndOfFrame;
        if (screenShotType == ScreenShotType.LyFailed)
        {
            _lyFailed.ShowUI();
        }
        else if (screenShotType == ScreenShotType.LyPause)
        {
            _lyPause.EventEnterLayer();
        }
    }

    /// <summary>
    /// Closes the failed layer, undoes one step and locks touch and buttons, with overlay and
    /// glitch lasting one fold clip.
    /// </summary>
    void RunBackward()
    {
        if (_lyFailed.gameObject.activeSelf)
        {
            _lyFailed.EventCloseLayer();
        }
        Game.Instance.OnBackward();
        Game.Instance.IsOpenTouch = false;
        Game.Instance.IsCanClickBtn = false;
        float tempSpeed = animClipsLength[GetCurAnimClipName(BlockFold._pathUndo.direction)];
        StartCoroutine(UndoOneTime(tempSpeed));
        AudioMgr.Instance.SoundPlay("rewind-single");
        CameraPlay.Glitch(tempSpeed);
    }

    /// <summary>
    /// After 0.667 s it opens the spin layer when the level is marked as a spin level, its lottery
    /// count is 0 and it is not the section's last level.
    /// </summary>
    IEnumerator SpecialLevelEndEvent()
    {
        yield return Utility.GetDelayTimes(0.667f);
        //抽奖
        if (DataMgr.Instance.GetIsSpinLevel(DataMgr.Instance.GetCurrentLevelIndex()) != ""
            && DataMgr.Instance.GetLotteryTimes(DataMgr.Instance.GetCurrentLevelIndex()) == 0
            && sectionItem.END != DataMgr.Instance.GetCurrentLevelIndex()) //通关部分最后一关的 最后一关不播放特殊表现
        {
            _lySpin.EventEnterLayer();
        }
    }

    /// <summary>
    /// Both guards are set together so neither a second tap nor the ad button can run while the
    /// reward plays. Box closes the panel at once; the other types credit the unmultiplied reward.
    /// </summary>
    public void OnClickNextLevel()
    {
        if (isOnClick || _isWatchVideo)
            return;
        isOnClick = true;
        _isWatchVideo = true;
        AudioMgr.Instance.SoundPlay("btn");
        switch (pnOverUiType)
        {
            case PnOverUiShowType.Box:
                openBoxEffectAnim.enabled = false;
                OutPnOverUi();
                break;
            case PnOverUiShowType.Normal:
            case PnOverUiShowType.ClaimX2:
            case PnOverUiShowType.ClaimX5:
                StartCoroutine(PlayDiamondEffect());
                break;
        }
    }

    /// <summary>
    /// Shows loading while the rewarded video plays; a success credits through OnVideoFinished,
    /// anything else goes to OnCloseVideoEvent, which reopens the buttons only if the video did not
    /// finish.
    /// </summary>
    public void OnClickNextLevel_Ads()
    {
        if (_isWatchVideo)
            return;
        _isWatchVideo = true;
        UIManager.Instance.LyLoad.ShowLoadingUi(this);
        EldaRaSDK.AdVideoShow(TGCOPSNode.v_claimDiamond.ToString(), (TGResultAdType success) =>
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

    /// <summary>
    /// With no seed planted yet, the seed layer opens first, followed by the plant layer.
    /// </summary>
    public void OnClickEnterPlantUI()
    {
        if (isOnClick)
            return;
        AudioMgr.Instance.SoundPlay("btn");
        if (DataMgr.Instance.IsPlantedSeed == 0)
        {
            LyGetSeed.EventEnterLayer();
        }
        LyPlant.EventEnterLayer();
    }

    /// <summary>
    /// Closing through OutPnOverUi clears isUnlockPlantAnim, so the unlock coroutine won't close
    /// the panel a second time.
    /// </summary>
    public void OnClickNoIntoPlantUI()
    {
        if (isOnClick)
            return;
        isOnClick = true;
        OutPnOverUi();
    }

    /// <summary>
    /// Hides the listed objects and sets the caption per type, font size 70 for a failure and 55
    /// for a pause. It records the bar's position for OnShareEnd to restore, asks Game for the
    /// screenshot blocks and starts the capture.
    /// </summary>
    public void OnClickScreenShot(ScreenShotType type)
    {
        // The handler is added on every screenshot and removed in OnShareEnd.
        EldaRaSDK.CallBack += OnShareDone;
        screenShotType = type;
        for (int i = 0; i < ScreenShotHideObjs.Length; i++)
        {
            ScreenShotHideObjs[i].SetActive(false);
        }
        if (screenShotType == ScreenShotType.LyFailed)
        {
            ScreenShotText._text.fontSize = 70;
            ScreenShotText._shadowText.fontSize = 70;
            ScreenShotText.text = "我在第" + DataMgr.Instance.GetCurrentLevelIndex() + "关遇到了麻烦!需要帮助!";
        }
        else if (screenShotType == ScreenShotType.LyPause)
        {
            ScreenShotText._text.fontSize = 55;
            ScreenShotText._shadowText.fontSize = 55;
            ScreenShotText.text = "快瞧！我发现了一个有趣的拼图!";
        }
        ScreenShotBar.SetActive(true);
        originScreenShotBarPos = ScreenShotBar.transform.localPosition;
        Game.Instance.CreateScreenShotBlocks();
        _getCapture = StartCoroutine(GetCapture());
    }

    /// <summary>
    /// Ignored after game over, while a tap is pending, or while buttons are locked; opening the
    /// pause layer also requests an interstitial ad.
    /// </summary>
    public void OnClickPause()
    {
        if (Game.Instance.IsGameOver || isOnClick || !Game.Instance.IsCanClickBtn)
            return;
        isOnClick = true;
        AudioMgr.Instance.SoundPlay("btn");
        _lyPause.EventEnterLayer();
        GameApp.YB_AdNgsShow(TGCOPSNode.n_lvPause.ToString(), "lvPause_start", "lvPause_interval", DataMgr.Instance.GetCurrentLevelIndex());
    }

    /// <summary>
    /// A free use is spent first, then coins. Example: 0 free uses, 100 coins and a price of 30
    /// leave 70. With neither, only isBuyProp is set, and the buttons refresh either way.
    /// </summary>
    public void OnClickBackward()
    {
        if (Game.Instance.IsGameOver)
            return;
        if (Game.Instance.IsCanBackward())
        {
            int backTimes = DataMgr.Instance.GetPropsTimes("Prop_Backward");
            if (backTimes > 0)
            {
                DataMgr.Instance.SetPropsTimes("Prop_Backward", backTimes - 1);
                RunBackward();
            }
            else if (DataMgr.Instance.CoinCount >= DataMgr.Instance.UseCoin_p_backward)
            {
                DataMgr.Instance.CoinCount -= DataMgr.Instance.UseCoin_p_backward;
                tx_coinCount.text = DataMgr.Instance.CoinCount + "";
                RunBackward();
            }
            else
            {
                isBuyProp = true;
            }
        }
        UIRefreshButton();
    }

    /// <summary>
    /// No stock or coins are charged. One queued step reverses like RunBackward but leaves
    /// IsCanClickBtn alone; more steps run AllUndo. The ad request runs whether or not anything was
    /// reversed.
    /// </summary>
    public void OnClickReverse()
    {
        if (Game.Instance.IsGameOver)
            return;
        if (Game.Instance.IsCanReverse())
        {
            Ly_IsUndoAll = true;
            if (BlockFold.GetQueueCount() == 1)
            {
                if (_lyFailed.gameObject.activeSelf)
                {
                    _lyFailed.EventCloseLayer();
                }
                Game.Instance.OnBackward();
                Game.Instance.IsOpenTouch = false;
                float tempSpeed = animClipsLength[GetCurAnimClipName(BlockFold._pathUndo.direction)];
                StartCoroutine(UndoOneTime(tempSpeed));
                AudioMgr.Instance.SoundPlay("rewind-single");
                CameraPlay.Glitch(tempSpeed);
            }
            else
            {
                if (_lyFailed.gameObject.activeSelf)
                {
                    _lyFailed.EventCloseLayer();
                }
                StartCoroutine(AllUndo());
            }
        }
        GameApp.YB_AdNgsShow(TGCOPSNode.n_lvResume.ToString(), "lvResume_start", "lvResume_interval", DataMgr.Instance.GetCurrentLevelIndex());
        UIRefreshButton();
    }

    /// <summary>
    /// Same payment order as OnClickBackward; the failed layer closes only after a hint has
    /// actually been used.
    /// </summary>
    public void OnClickHint()
    {
        if (Game.Instance.IsGameOver)
            return;
        if (Game.Instance.IsCanHint())
        {
            int hintTimes = DataMgr.Instance.GetPropsTimes("Prop_Hint");
            if (hintTimes > 0)
            {
                DataMgr.Instance.SetPropsTimes("Prop_Hint", hintTimes - 1);
                Game.Instance.OnHint();
                if (_lyFailed.gameObject.activeSelf)
                {
                    _lyFailed.EventCloseLayer();
                }
            }
            else if (DataMgr.Instance.CoinCount >= DataMgr.Instance.UseCoin_p_hint)
            {
                DataMgr.Instance.CoinCount -= DataMgr.Instance.UseCoin_p_hint;
                tx_coinCount.text = DataMgr.Instance.CoinCount + "";
                Game.Instance.OnHint();
                if (_lyFailed.gameObject.activeSelf)
                {
                    _lyFailed.EventCloseLayer();
                }
            }
            else
            {
                isBuyProp = true;
            }
        }
        UIRefreshButton();
    }

    /// <summary>
    /// Same payment order as OnClickHint, with the solve stock and price.
    /// </summary>
    public void OnClickSolve()
    {
        if (Game.Instance.IsGameOver)
            return;
        if (Game.Instance.IsCanSolve())
        {
            int solveTimes = DataMgr.Instance.GetPropsTimes("Prop_Solve");
            if (solveTimes > 0)
            {
                DataMgr.Instance.SetPropsTimes("Prop_Solve", solveTimes - 1);
                Game.Instance.OnSolve();
                if (_lyFailed.gameObject.activeSelf)
                {
                    _lyFailed.EventCloseLayer();
                }
            }
            else if (DataMgr.Instance.CoinCount >= DataMgr.Instance.UseCoin_p_solve)
            {
                DataMgr.Instance.CoinCount -= DataMgr.Instance.UseCoin_p_solve;
                tx_coinCount.text = DataMgr.Instance.CoinCount + "";
                Game.Instance.OnSolve();
                if (_lyFailed.gameObject.activeSelf)
                {
                    _lyFailed.EventCloseLayer();
                }
            }
            else
            {
                isBuyProp = true;
            }
        }
        UIRefreshButton();
    }

    /// <summary>
    /// The button is shown only when the UI manager's test-skip option is on; it closes the failed
    /// layer and skips the level.
    /// </summary>
    public void OnClickSkip()
    {
        if (_lyFailed.gameObject.activeSelf)
        {
            _lyFailed.EventCloseLayer();
        }
        Game.Instance.OnSkip();
    }

    public void OnClickEnterShop()
    {
        AudioMgr.Instance.SoundPlay("btn");
        Lyvideo.EventEnterLayer();
    }

    public void OnClickShieldSelectBlockType() { }

}
