/*
 * Main menu layer showing the current chapter, its level progress bar, the coin count and the
 * plant-system button, and opening the other layers from its buttons. OnEnable rereads DataMgr
 * each time the menu appears. It unlocks the plant system when its condition is first met, fills
 * the chapter texts, swaps the landscape and rebuilds the progress bar with its surprise tips. It
 * then offers the daily sign-in or power panel. SetData must be called before the menu is enabled
 * for lastWin to affect the rebuild.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LyMain : XLayer
{
    public TxShadow _lvText;
    public LyGame _lyGame;
    public LyLevels _lyLevels;
    public lyClearance _lyClearance;
    public LySetting _lySetting;
    public LyPlant LyPlant;
    public lyDDaily _lyDailyui;
    public LyDPower LyDPower;
    public LyVideo Lyvideo;
    public Text CoinText;
    public Transform ProgressContent;
    public Image ProgressBG;
    public GameObject[] Progresses;
    public SurpriseLvTip SurpriseLevelPrefab;
    public Transform SurpriseLvParent;
    public Scrollbar Scrollbar;
    public ScrollRect ScrollRect;
    public Transform CurLevelTip;
    public Transform LandscapeParent;
    public TxShadow EpisodeText;
    public TxShadow LevelRangeText;
    public TxShadow PassText;
    public Animator BtnStartAnim;
    public RuntimeAnimatorController BtnStartAC1;
    public RuntimeAnimatorController BtnStartAC2;
    public GameObject BtnFlashLight;
    public Material Gray;
    public Button MyPlantButton;
    public GameObject LockPlantImg;
    public GameObject UpdateImg;
    public GameObject FlashLigth;
    public TxShadow UnloadPlantLv;
    public InputField LevelTextField;

    /// <summary>
    /// Layer that opened this menu. LyLevels keeps the progress bar's current scroll position
    /// instead of jumping to its end, and InitLevelProgress resets the value to NoWin after one
    /// use.
    /// </summary>
    private WinID lastWin = WinID.NoWin;
    /// <summary>
    /// Guards the start and levels buttons against double presses. It is cleared on enable and on
    /// entering the layer.
    /// </summary>
    private bool isOnClick = false;
    /// <summary>
    /// Set by EventEnterLayer and cleared on disable. While set, the levels button waits for the
    /// layer animation to finish before switching.
    /// </summary>
    private bool isPlayAnim = false;
    private int _jumpLevelForDebug;
    /// <summary>
    /// Target scrollbar value from 0 to 1 for the current chapter, chosen per block of four levels
    /// in InitLevelProgress.
    /// </summary>
    private float rollValue;
    /// <summary>
    /// Hidden SurpriseLvTip objects ready for reuse. ShowSurpriseLvTip takes from it, and
    /// RecyleSurpriseLvTip refills it on every progress rebuild.
    /// </summary>
    private List<SurpriseLvTip> _surpriseLvTipList;
    /// <summary>
    /// Keeps the upgrade badge's bounce tween from being started more than once.
    /// </summary>
    private bool isStartJumpAnim = false;
    private Vector2 progressSizeDelta;
    private Vector2 progressBGSizeDelta;
    private Vector2 progressAnPos;
    private Vector3 curLevelTipLocPos;
    private Vector3 _surpriseLvTipLocPos;
    private Animator myPlantBtnAnim;

    void Awake()
    {
        _surpriseLvTipList = new List<SurpriseLvTip>();
        UIManager.Instance.IsFristEnterApp_MainUI = true;
        UIManager.Instance.IsFristEnterApp_GameUI = true;
        // Starts on the second controller. Enter and close switch to the first to fire the in and
        // out triggers, and OnAnimEnterFinish switches back.
        BtnStartAnim.runtimeAnimatorController = BtnStartAC2;
        curLevelTipLocPos = new Vector3(0, 1, 0);
        _surpriseLvTipLocPos = new Vector3(0, 100, 0);
        myPlantBtnAnim = MyPlantButton.GetComponent<Animator>();

    }

    private void OnEnable()
    {
        //如果是测试版本 激活输入框并赋初值
        if (UIManager.Instance.IsTest)
        {
            LevelTextField.text = (DataMgr.Instance.GetUnLockLevelsIndex() + 1).ToString();
            // Each enable in a test build also adds 10000 coins.
            DataMgr.Instance.CoinCount += 10000;
        }

        // The plant system unlocks once diamonds reach UnLockDiamond_Plant or the unlocked level
        // index reaches 13. On the first unlock only, 65 diamonds are taken and the total is
        // clamped at zero. The stored flag prevents charging again.
        if (DataMgr.Instance.DiamondCount >= DataMgr.Instance.UnLockDiamond_Plant || DataMgr.Instance.GetUnLockLevelsIndex() >= 13)
        {
            if (DataMgr.Instance.IsUnlockPlantSys == 0)
            {
                DataMgr.Instance.IsUnlockPlantSys = 1;
                DataMgr.Instance.DiamondCount -= 65;
                if (DataMgr.Instance.DiamondCount < 0) DataMgr.Instance.DiamondCount = 0;
            }
        }

        //植物系统解锁状态 -> 解锁灰度恢复
        if (DataMgr.Instance.IsUnlockPlantSys == 1)
        {
            MyPlantButton.image.material = null;
            MyPlantButton.interactable = true;
            LockPlantImg.SetActive(false);
            FlashLigth.SetActive(true);
            ShowUpgradePlantImg();
        }
        else
        {
            // While locked, the button is greyed with the Gray material and disabled, and the
            // label names the START level of section item 2.
            MyPlantButton.image.material = Gray;
            MyPlantButton.interactable = false;
            LockPlantImg.SetActive(true);

            FlashLigth.SetActive(false);
            UnloadPlantLv.text = "Reach Level " + DataMgr.Instance.GetSectionsItem(2).START;
        }


        // Shown level numbers are one more than the unlocked level index, e.g. index 4 shows level
        // 5.
        _lvText.text = "关卡 " + (DataMgr.Instance.GetUnLockLevelsIndex() + 1);
        CoinText.text = DataMgr.Instance.CoinCount.ToString();

        // The chapter shown is the last unlocked section, e.g. with three unlocked sections, item
        // 2 is read.
        SectionsItem item = DataMgr.Instance.GetSectionsItem(DataMgr.Instance.GetUnlockSectionCount() - 1);
        EpisodeText.text = item.NAME;
        LevelRangeText.text = "关卡 " + item.START + "~" + item.END;
        PassText.text = item.Description;

        ShowLandscapeImg(item.ID);
        InitLevelProgress(item);
        BtnFlashLight.SetActive(true);
        isOnClick = false;

        UIManager.Instance.UnloadOffLinePower();

        InquireAdvNodeAndShowAdv();
    }

    /// <summary>
    /// Activates only the child named as the clone of landscape key and hides the rest. If none
    /// matches, it instantiates LandscapePrefabs[key - 1]. So keys start at 1, and each prefab must
    /// be named LandscapeImg (key) for the clone's name to match on later calls.
    /// </summary>
    private void ShowLandscapeImg(int key)
    {
        bool hasLandscapeInParent = false;

        for (int i = 0; i < LandscapeParent.childCount; i++)
        {
            if (LandscapeParent.GetChild(i).name.CompareTo("LandscapeImg (" + key + ")(Clone)") == 0)
            {
                LandscapeParent.GetChild(i).gameObject.SetActive(true);
                hasLandscapeInParent = true;
            }
            else
            {
                LandscapeParent.GetChild(i).gameObject.SetActive(false);
            }
        }
        if (!hasLandscapeInParent)
        {
            Object.Instantiate(UIManager.Instance.LandscapePrefabs[key - 1], LandscapeParent);
        }
    }

    //当前记录的植物升级次数与解锁达成所需金币比对
    public void ShowUpgradePlantImg()
    {
        // requireCoin holds the diamond cost. The badge shows only when diamonds and the current
        // plant experience both meet the current level's needs and PlantLevel is below 20.
        int requireCoin = DataMgr.Instance.GetPlantVarData(DataMgr.Instance.PlantLevel, PlantDataType.diamond);
        int requireStep = DataMgr.Instance.GetPlantVarData(DataMgr.Instance.PlantLevel, PlantDataType.steps);
        UpdateImg.SetActive(DataMgr.Instance.DiamondCount >= requireCoin &&
            DataMgr.Instance.CurPlantLvExeValue >= requireStep && DataMgr.Instance.PlantLevel < 20);
        // The bounce starts the first time the badge is visible and is never restarted. Hiding the
        // badge later leaves the tween running.
        if (!isStartJumpAnim && UpdateImg.activeSelf)
        {
            isStartJumpAnim = true;
            UpdateImg.transform.DOLocalMoveY(107.3f, 0.5f).SetLoops(-1, LoopType.Yoyo);
        }
    }

    public void InquireAdvNodeAndShowAdv()
    {
        //每日签到
        Show_lyDailyui();

        Show_GetPowerUI();
    }
    private void Show_lyDailyui()
    {
        //当日是否拿过签到奖励 并且要经过关卡过场动画
        if (DataMgr.Instance.GetTodayIsGotLoginReward() == 0 && DataMgr.Instance.GetFristEnterGame() == 1)
        {
            _lyDailyui.ShowUI();
        }
    }
    private void Show_GetPowerUI()
    {
        //弹出每日签到时，提示不能弹体力面板
        if (_lyDailyui.gameObject.activeSelf)
        {
            return;
        }

        // The power panel opens at most once after this menu's Awake. It also needs three or more
        // unlocked sections and at least 10 power.
        int unlockSecCount = DataMgr.Instance.GetUnlockSectionCount();
        int nowpowerNum = LyDPower.GetPowerNum();
        if (UIManager.Instance.IsFristEnterApp_MainUI && unlockSecCount >= 3 && nowpowerNum >= 10)
        {
            LyDPower.ShowUI();
            UIManager.Instance.IsFristEnterApp_MainUI = false;
        }
    }

    private void OnDisable()
    {
        isPlayAnim = false;
    }

    public void UpdateUI()
    {
        CoinText.text = DataMgr.Instance.CoinCount.ToString();
    }

    public void SetData(WinID id)
    {
        lastWin = id;
    }

    /// <summary>
    /// 这里要判断关卡阶段 初始化进度条
    /// </summary>
    private void InitLevelProgress(SectionsItem sectionItem)
    {
        //当前关卡
        int nowLv = DataMgr.Instance.GetUnLockLevelsIndex() + 1 - sectionItem.START + 1;
        //当前章节总共关卡数
        int nowTotalLvCount = sectionItem.END - sectionItem.START + 1;

        // nowLv is 1-based within the chapter: with START 9 and unlocked index 10, nowLv is 10 + 1
        // - 9 + 1 = 3. Only chapter sizes 4, 8, 12 and 20 pick a background. Each block of four
        // levels maps to an evenly spaced scroll stop, e.g. level 10 of 20 gives 0.5. For any
        // other size, the sprite and rollValue keep their previous values.
        if (nowTotalLvCount == 4)
        {
            ProgressBG.sprite = Resources.Load<Sprite>("texture/new-main_green_4_bg");
            rollValue = 1;
        }
        else if (nowTotalLvCount == 8)
        {
            ProgressBG.sprite = Resources.Load<Sprite>("texture/new-main_green_8_bg");
            if (nowLv <= 4)
            {
                rollValue = 0;
            }
            else
            {
                rollValue = 1;
            }
        }
        else if (nowTotalLvCount == 12)
        {
            ProgressBG.sprite = Resources.Load<Sprite>("texture/new-main_green_12_bg");
            if (nowLv <= 4)
            {
                rollValue = 0;
            }
            else if (nowLv <= 8 && nowLv >= 5)
            {
                rollValue = 0.5f;
            }
            else
            {
                rollValue = 1;
            }
        }
        else if (nowTotalLvCount == 20)
        {
            ProgressBG.sprite = Resources.Load<Sprite>("texture/new-main_green_20_bg");
            if (nowLv <= 4)
            {
                rollValue = 0;
            }
            else if (nowLv <= 8 && nowLv >= 5)
            {
                rollValue = 0.25f;
            }
            else if (nowLv <= 12 && nowLv >= 9)
            {
                rollValue = 0.5f;
            }
            else if (nowLv <= 16 && nowLv >= 13)
            {
                rollValue = 0.75f;
            }
            else
            {
                rollValue = 1;
            }
        }

        // Content width becomes the background's native width plus 130. Unless the menu came from
        // LyLevels, the content is shifted left by that width minus 400. E.g. a 1000-wide
        // background gives x = -730.
        ProgressBG.SetNativeSize();
        ProgressContent.GetComponent<RectTransform>().sizeDelta = new Vector2(ProgressBG.GetComponent<RectTransform>().sizeDelta.x + 130
            , ProgressContent.GetComponent<RectTransform>().sizeDelta.y);

        if (lastWin != WinID.LyLevels)
        {
            ProgressContent.GetComponent<RectTransform>().anchoredPosition = new Vector2
                 (-(ProgressBG.GetComponent<RectTransform>().sizeDelta.x + 130 - 400), ProgressContent.GetComponent<RectTransform>().anchoredPosition.y);
        }

        lastWin = WinID.NoWin;
        // All shown tips go back to the pool before the loop below places them again.
        RecyleSurpriseLvTip();
        // Nodes up to the current level are active, and only the current node shows its second
        // child. The CurLevelTip marker is reparented onto that node. Progresses must hold at
        // least as many nodes as the chapter has levels.
        for (int i = 0; i < Progresses.Length; i++)
        {
            Progresses[i].SetActive(i <= (nowLv - 1));
            Progresses[i].transform.GetChild(1).gameObject.SetActive(i == (nowLv - 1));
            if (i == (nowLv - 1))
            {
                CurLevelTip.transform.SetParent(Progresses[i].transform);
                CurLevelTip.transform.localPosition = curLevelTipLocPos;
            }
        }

        //start--end
        for (int i = 0; i < ((sectionItem.END - sectionItem.START) + 1); i++)
        {
            // The chapter's last node gets a crown. Any other node gets a bonus tip, or else a
            // spin tip, when DataMgr marks that level.
            if (i == sectionItem.END - sectionItem.START)
            {
                ShowSurpriseLvTip(Progresses[i], "crown");
                continue;
            }
            else if (DataMgr.Instance.GetIsBonusLevel(sectionItem.START + i))
            {
                ShowSurpriseLvTip(Progresses[i], "bonus");
                continue;
            }
            else if (DataMgr.Instance.GetIsSpinLevel(sectionItem.START + i) != "")
            {
                ShowSurpriseLvTip(Progresses[i], "spin");
                continue;
            }
        }

        // Invoke finds the method by its name string, so MoveScrollbarValue must keep that name.
        // The 0.7 second delay lets the layout settle first.
        Invoke("MoveScrollbarValue", 0.7f); 

    }

    private void MoveScrollbarValue()
    {
        // The bar only scrolls back to the left. If Scrollbar.value is already at or below
        // rollValue, nothing moves. Dragging is turned off for the 2.5 second tween, and
        // ScrollbarSliderFinish turns it back on.
        if ((Scrollbar.value > rollValue))
        {
            ScrollRect.horizontal = false;
            DOTween.To(() => {
                return Scrollbar.value;
            }, (x) => Scrollbar.value = x, rollValue, 2.5f)
                .OnComplete(ScrollbarSliderFinish);
        }
    }

    private void ScrollbarSliderFinish()
    {
        ScrollRect.horizontal = true;
    }

    private void RecyleSurpriseLvTip()
    {
        // GetComponentsInChildren skips inactive objects, so tips already pooled and hidden are
        // not added again.
        SurpriseLvTip[] surList = SurpriseLvParent.GetComponentsInChildren<SurpriseLvTip>();
        for (int i = 0; i < surList.Length; i++)
        {
            surList[i].gameObject.SetActive(false);
            _surpriseLvTipList.Add(surList[i]);
        }
    }

    private void ShowSurpriseLvTip(GameObject progresses, string iconName)
    {
        // A pooled tip is parented to the node only to take the position 100 above it. It is then
        // moved under SurpriseLvParent, keeping that world position. A new instance keeps the
        // prefab's own offset from the node instead.
        if (_surpriseLvTipList.Count != 0)
        {
            _surpriseLvTipList[0].gameObject.SetActive(true);
            _surpriseLvTipList[0].SetSurLvTipStatus(iconName);
            _surpriseLvTipList[0].transform.SetParent(progresses.transform);
            _surpriseLvTipList[0].transform.localPosition = _surpriseLvTipLocPos;
            _surpriseLvTipList[0].transform.SetParent(SurpriseLvParent);
            _surpriseLvTipList.RemoveAt(0);
            return;
        }
        SurpriseLvTip surLvTip = Instantiate(SurpriseLevelPrefab, progresses.transform);
        surLvTip.SetSurLvTipStatus(iconName);
        surLvTip.transform.SetParent(SurpriseLvParent);
    }

    public override void EventEnterLayer()
    {
        base.EventEnterLayer();
        BtnStartAnim.runtimeAnimatorController = BtnStartAC1;
        BtnStartAnim.SetTrigger("in");
        myPlantBtnAnim.SetTrigger("in");
        // Waits until layer 0 of the layer animator reports a non-negative normalized time, then
        // snaps the layer to local zero.
        StartCoroutine(ResetPos());
        isOnClick = false;
        isPlayAnim = true;
    }

    private IEnumerator ResetPos()
    {
        yield return new WaitUntil(() =>
        {
            return MyAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0;
        });
        transform.localPosition = Vector3.zero;
    }

    public override void EventCloseLayer(XLayer layer = null)
    {
        base.EventCloseLayer(layer);
        BtnStartAnim.runtimeAnimatorController = BtnStartAC1;
        BtnStartAnim.SetTrigger("out");
        myPlantBtnAnim.SetTrigger("out");
    }

    public override void OnAnimEnterFinish()
    {
        base.OnAnimEnterFinish();
        BtnStartAnim.runtimeAnimatorController = BtnStartAC2;
    }

    public void OnClickStart()
    {
        if (isOnClick) return;
        isOnClick = true;
        XMonoSingleton<AudioMgr>.Instance.SoundPlay("btn");

        int nextChallenge = 0;
        // A test build reads the level field, where 0 means the next unlocked level. Non-numeric
        // text makes int.Parse throw.
        if (UIManager.Instance.IsTest)
        {
            _jumpLevelForDebug = int.Parse(LevelTextField.text.ToString());
            nextChallenge = _jumpLevelForDebug == 0 ? DataMgr.Instance.GetUnLockLevelsIndex() + 1 : _jumpLevelForDebug;

        }
        else
        {
            //解锁最大的关卡+1
            nextChallenge = DataMgr.Instance.GetUnLockLevelsIndex() + 1;
        }

        // Past the last level, the clearance layer opens instead and the button is re-armed.
        if (DataMgr.Instance.GetIsLastLevel(nextChallenge))
        {
            _lyClearance.EventEnterLayer();
            isOnClick = false;
            return;
        }

        // Otherwise the level is set and the menu closes toward the game layer. isOnClick stays
        // set until the menu is entered again.
        DataMgr.Instance.ReSetCurrentLevel(nextChallenge);
        BtnFlashLight.SetActive(false);
        EventCloseLayer(_lyGame);
    }

    public void OnClickLevels()
    {
        if (isOnClick)
        {
            return;
        }

        isOnClick = true;
        XMonoSingleton<AudioMgr>.Instance.SoundPlay("btn");
        StartCoroutine(WaitAnimEnd());
    }

    public void OnClickSetting()
    {
        XMonoSingleton<AudioMgr>.Instance.SoundPlay("btn");
        _lySetting.EventEnterLayer();
    }

    public void OnClickEnterShop(int type = 0)
    {
        XMonoSingleton<AudioMgr>.Instance.SoundPlay("btn");
        Lyvideo.EventEnterLayer();
    }

    public void OnClickEnterPlant()
    {
        XMonoSingleton<AudioMgr>.Instance.SoundPlay("btn");

        // Without a planted seed, the seed layer is entered before the plant layer.
        if (DataMgr.Instance.IsPlantedSeed == 0)
        {
            LyPlant.LyGetSeed.EventEnterLayer();
        }
        LyPlant.EventEnterLayer();
    }

    private IEnumerator WaitAnimEnd()
    {
        // While isPlayAnim is set, the switch waits until the layer animation's normalized time
        // reaches 1. LyLevels is told it came from the menu.
        if (isPlayAnim)
        {
            yield return new WaitUntil(IsMyAnimFinish);
        }

        _lyLevels.SetData(WinID.LyMain);
        _lyLevels.EventEnterLayer();
        gameObject.SetActive(false);
    }

    private bool IsMyAnimFinish()
    {
        return MyAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1;
    }

    public override void OnPressBack()
    {
        // Back is ignored while the daily, power, plant or settings layer is open. Otherwise it
        // hands off to AdExitShow.
        if (_lyDailyui.gameObject.activeSelf || LyDPower.gameObject.activeSelf ||
             LyPlant.gameObject.activeSelf || _lySetting.gameObject.activeSelf)
            return;
        EldaRaSDK.AdExitShow();
    }
}
