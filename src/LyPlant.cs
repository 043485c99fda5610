/*
 * Runs the plant screen, reading and writing all persistent state through DataMgr.Instance.
 * Entering the layer refreshes the currency, experience and upgrade-button UI and sets the plant's
 * Spine skin, or plays a one-time seed-planting sequence first. Spending energy adds one
 * experience point. Once experience reaches the level's step count, a diamond button raises the
 * plant level, capped at 20. The upgrade refreshes the skin, plays a level-band effect and
 * respawns prop creators. Prop creators are picked per shown level from plant data and got-flags.
 * When every creator of a level is collected, the shown level moves up toward the plant level.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;
using Spine.Unity;
using System;

/// <summary>
/// 植物界面
/// </summary>
public class LyPlant: XLayer {
    /// <summary>
    /// While this object is active, the seed-planting coroutine keeps waiting and the back key does
    /// nothing.
    /// </summary>
    public LyGetSeed LyGetSeed;
    /// <summary>
    /// 领取金币的按钮
    /// </summary>
    public LyCoins LyCoins;
    /// <summary>
    /// 主界面
    /// </summary>
    public LyMain LyMain;
    /// <summary>
    /// 收集能量的
    /// </summary>
    public LyDPower LyDPower;
    public Transform CoinIconPos;
    /// <summary>
    /// 升级的能量或者钻石显示图标
    /// </summary>
    public Transform UpgradeImg;
    /// <summary>
    /// 钻石数量
    /// </summary>
    public Text DiamondNum;
    /// <summary>
    /// 能量数量
    /// </summary>
    public Text PowerNum;
    public Text CoinNum;
    /// <summary>
    /// 植物几阶
    /// </summary>
    public Text PlantLevel;
    /// <summary>
    /// 升级中的当前阶级经验值
    /// </summary>
    public Text CurLvExeNum;
    /// <summary>
    /// 用能量换经验的显示经验值(Shadow)
    /// </summary>
    public TxShadow UpGradePowerNum;
    /// <summary>
    /// Shows the diamond cost of the next level as "x N".
    /// </summary>
    public TxShadow UpGradeDaimondNum;
    /// <summary>
    /// 用能量换经验的按钮对象
    /// </summary>
    public GameObject UpGradePower;
    /// <summary>
    /// 高级时用钻石升级的按钮对象
    /// </summary>
    public GameObject UpGradeDaimond;
    /// <summary>
    /// 高级时显示 多少钻石升级的 seed obj
    /// </summary>
    public GameObject DaimondUpgradeObj;
    /// <summary>
    /// 初期时显示 
    /// </summary>
    public GameObject FreeUpgradeObj;
    /// <summary>
    /// Filled to experience divided by the level's step count, so 3 of 10 steps gives 0.3.
    /// </summary>
    public Image CurPowerBar;
    /// <summary>
    /// Hidden during the first seed animation and refreshed after every energy spend or shape
    /// update.
    /// </summary>
    public CreatePower PowerCrearter;
    /// <summary>
    /// 灰色的材质
    /// </summary>
    public Material Gray;
    /// <summary>
    /// 种子动画
    /// </summary>
    public GameObject SeedPrefab;
    /// <summary>
    /// 种子动画的父节点
    /// </summary>
    public Transform SeedParent;
    /***  植物相关 **/
    public SkeletonGraphic SkeletonGraphic;
    /// <summary>
    /// Indexed by GetEffectLv, so it needs one entry per five-level band, four entries to cover
    /// levels 1 to 20.
    /// </summary>
    public EnergyEffect[] EnergyEffects;
    public Transform EEParent;
    public CreateProp PropPrefab;
    /// <summary>
    /// CreatePropCreator reuses entries from the front and instantiates PropPrefab under
    /// PropCreatorParent when this is empty.
    /// </summary>
    [HideInInspector]
    public List<CreateProp> CreatePropPool;
    /// <summary> 存储当前应该创建的类型 </summary>
    [HideInInspector]
    public List<CreateItemType> CreateItemTypes;
    /// <summary>
    /// Any active child here blocks UpdatePropCreator from spawning new creators.
    /// </summary>
    public Transform PropCreatorParent;
    public ShowCoinEffect CoinEffect;       // 用于金币增加的特效显示
    /// <summary>
    /// Parent of the level-up effects, which are looked up again by their clone names, and of the
    /// pooled experience effects.
    /// </summary>
    public Transform UpgradeEffectParent;
    /// <summary>
    /// Three band effects picked by PlayUpgradeEffect with index 0, 1 or 2.
    /// </summary>
    public AutoRemove[] UpgradeEffects;
    /// <summary> 种子动画对象 </summary>
    [HideInInspector]
    public Transform SeedAnim;
    /// <summary>
    /// 用于连击增加能量检测动画，只有下面一个碰撞检测才会用到
    /// </summary>
    [HideInInspector]
    public int ComboTimes;
    public AutoRemove AddExpEffectPrefab;
    /// <summary>
    /// Handed to each EnergyEffect on play; its head is reused only when its Index matches the
    /// current effect band.
    /// </summary>
    private List<EnergyEffect> _energyEffectsPool;
    /// <summary>
    /// Grows only when every existing effect is still active; inactive ones are replayed.
    /// </summary>
    private List<AutoRemove> _addExpEffects;
    /// <summary>
    /// Shown only at level 20 with full experience, in place of both upgrade buttons.
    /// </summary>
    public GameObject MaxImgGameObject;
    /// <summary>
    /// 左右边的按钮父节点
    /// </summary>
    public Transform BtnsGuildParent;
    public GameObject HowToPlayPrefab;
    public Transform PlantTran;
    /// <summary>
    /// Set once so the endless yoyo tween on UpgradeImg is started a single time; nothing here
    /// clears it.
    /// </summary>
    private bool isStartJumpAnim;

    /// <summary> 浇水能量的引导对象 </summary>
    private GameObject _howToPlay;

    /// <summary>
    /// The lists are built here so they exist before any enter or upgrade callback uses them.
    /// </summary>
    void Awake() {
        _energyEffectsPool = new List<EnergyEffect>();
        _addExpEffects = new List<AutoRemove>();
        CreateItemTypes = new List<CreateItemType>();
        CreatePropPool = new List<CreateProp>();
    }
    /// <summary> 进入界面时初始化数据 </summary>
    public override void EventEnterLayer() {
        // UpdateUI runs before UpdatePlantShape, so the power button is first set from
        // IsPlantedSeed before the seed sequence can change that flag.
        base.EventEnterLayer();
        UpdateUI();
        UpdatePlantShape();
    }

    /// <summary> 动画关闭完成的回调 </summary>
    public override void OnAnimCloseFinish() {
        base.OnAnimCloseFinish();
        // Removes the watering hint so it doesn't linger after the layer closes.
        if(_howToPlay != null)
        {
            UnityEngine.Object.Destroy(_howToPlay);
            _howToPlay = null;
        }
        // 当前界面收回时，询问是否需要展示通知
        if(LyMain.gameObject.activeSelf)
        LyMain.InquireAdvNodeAndShowAdv();
        LyMain._lyGame.ShowUpgradePlantTip();
    }
    /// <summary>
    /// 动画打开完成的回调
    /// </summary>
    public override void OnAnimEnterFinish()
    {
        base.OnAnimEnterFinish();
        UpdatePropCreator();     // 打开界面时候生成道具
        InquireAdvNodeAndShowAdv();
    }
    /// <summary>
    /// 检测首次进入主界面的标记
    /// </summary>
    void InquireAdvNodeAndShowAdv()
    {
        // The first-entry flag is only cleared once at least 3 sections are unlocked and at least
        // 10 power is held. This method is also called by name through Invoke in
        // CreateUpgradeEffect, so renaming it breaks that call.
        if (UIManager.Instance.IsFristEnterApp_MainUI)
        {
            if (DataMgr.Instance.GetUnlockSectionCount() >= 3
                && LyDPower.GetPowerNum() >= 10)
            {
                UIManager.Instance.IsFristEnterApp_MainUI = false;
            }
        }
    }
    /// <summary>
    /// 更新镰刀的生成
    /// </summary>
    public void UpdatePropCreator() {
		// 若存在则不刷新，让销毁了才刷新(保证都被收掉才刷新镰刀)
		for (int i = 0; i < PropCreatorParent.childCount; i++) {
			// Returns while any creator is still showing, so a new batch appears only after the
			// current one is collected.
			if (PropCreatorParent.GetChild(i).gameObject.activeSelf) {
				return;
			}
		}
		// Rebuilds CreateItemTypes in the fixed order Coin, Undo, Hint, Solve, which decides which
		// slot each type gets below.
		AddCreateItemTypes();               // 先把服务器里存储的数据重新赋值
		// One creator may land anywhere in ±78.11 by ±273.57. Two are split into the lower and
		// upper halves at ±136.785. Three use fixed spots.
		if (CreateItemTypes.Count == 1) {
			// 创建一个
			CreatePropCreator(CreateItemTypes[0], new Vector3(UnityEngine.Random.Range(-78.11f,78.11f), UnityEngine.Random.Range(-273.57f, 273.57f), 0));
		} else if (CreateItemTypes.Count == 2) {
			// 两个
			CreatePropCreator(CreateItemTypes[0], new Vector3(UnityEngine.Random.Range(-78.11f, 78.11f), UnityEngine.Random.Range(-273.57f, -136.785f), 0));
			CreatePropCreator(CreateItemTypes[1], new Vector3(UnityEngine.Random.Range(-78.11f, 78.11f), UnityEngine.Random.Range(136.785f, 273.57f), 0));
		} else if(CreateItemTypes.Count == 3) {
			// 三个
			CreatePropCreator(CreateItemTypes[0], new Vector3(58.4f, 265.5f, 0));
			CreatePropCreator(CreateItemTypes[1], new Vector3(-54.0f, -9f, 0));
			CreatePropCreator(CreateItemTypes[2], new Vector3(58.4f, -265.5f, 0));
		}
		else if (CreateItemTypes.Count == 0) {
			// 检测并创建购买的收集的道具
			DetectUpdateCreator();
		}
    }
    /// <summary> 生成道具类型 </summary>
    void AddCreateItemTypes() {
		// A stored 0 is treated as unset and replaced by the current plant level.
		if (DataMgr.Instance.CurShowPropCreatorLv == 0)
		{
			DataMgr.Instance.CurShowPropCreatorLv = DataMgr.Instance.PlantLevel; // 若读取该未赋值则赋值，保证是当前最大的植物阶级
		}
		CreateItemTypes.Clear();
		// 当前可以生成镰刀，且还没有
		if (DataMgr.Instance.GetPlantVarData(DataMgr.Instance.CurShowPropCreatorLv, PlantDataType.Coin) != 0 && DataMgr.Instance.CurCreartorIsGot_Coin == 0) {
			CreateItemTypes.Add(CreateItemType.Coin);
		}
		if (DataMgr.Instance.GetPlantVarData(DataMgr.Instance.CurShowPropCreatorLv, PlantDataType.Undo) != 0 && DataMgr.Instance.CurCreartorIsGot_Undo == 0) {
			CreateItemTypes.Add(CreateItemType.Undo);
		}
		if (DataMgr.Instance.GetPlantVarData(DataMgr.Instance.CurShowPropCreatorLv, PlantDataType.Hint) != 0 && DataMgr.Instance.CurCreartorIsGot_Hint == 0)
		{
			CreateItemTypes.Add(CreateItemType.Hint);
		}
		if (DataMgr.Instance.GetPlantVarData(DataMgr.Instance.CurShowPropCreatorLv, PlantDataType.Solve) != 0 && DataMgr.Instance.CurCreartorIsGot_Solve == 0)
		{
			CreateItemTypes.Add(CreateItemType.Solve);
		}
	}

    /// <summary>
    /// Counts the listed types whose got-flag is 1. From UpdatePropCreator it runs only with an
    /// empty list, so the count is 0 and the level advance below depends only on the level check.
    /// </summary>
    public void DetectUpdateCreator() {
		int creatorcount = CreateItemTypes.Count;
		
		for (int i = 0; i < CreateItemTypes.Count; i++)
		{
			switch (CreateItemTypes[i])
			{
			case CreateItemType.Coin: if (DataMgr.Instance.CurCreartorIsGot_Coin == 1) creatorcount--; break;
			case CreateItemType.Undo: if (DataMgr.Instance.CurCreartorIsGot_Undo == 1) creatorcount--; break;
			case CreateItemType.Hint: if (DataMgr.Instance.CurCreartorIsGot_Hint == 1) creatorcount--; break;
			case CreateItemType.Solve: if (DataMgr.Instance.CurCreartorIsGot_Solve == 1) creatorcount--; break;
			}
		}
		// 当前应存储个数小于0， 并且当前显示的等级小于最大等级(升级能量经验时升级出的镰刀已经在UpdataUI了)
		if (creatorcount <= 0 && DataMgr.Instance.CurShowPropCreatorLv < DataMgr.Instance.PlantLevel) {
			   // Advances the shown level by one and clears every got-flag, then UpdatePropCreator
			   // rebuilds the list. Levels without props recurse again until one has props or the
			   // plant level is reached. For example, shown 3 and plant 6 with only level 6 having
			   // a coin spawns a coin at level 6.
			   DataMgr.Instance.CurShowPropCreatorLv++;
			   DataMgr.Instance.CurCreartorIsGot_Coin = 0;
			   DataMgr.Instance.CurCreartorIsGot_Undo = 0;
			   DataMgr.Instance.CurCreartorIsGot_Hint = 0;
			   DataMgr.Instance.CurCreartorIsGot_Solve = 0;
			   UpdatePropCreator();               // 然后再刷新
		}
    }
    /// <summary>
    /// 初始化创建道具
    /// </summary>
    void CreatePropCreator(CreateItemType type, Vector3 pos) {
        CreateProp cp = null;
        if (CreatePropPool.Count == 0) {
             // The new instance is created directly under PropCreatorParent, so its active state
             // also counts in UpdatePropCreator's check.
             cp = GameObject.Instantiate<CreateProp>(PropPrefab,PropCreatorParent);
        } else {
             cp = CreatePropPool[0];
            CreatePropPool.RemoveAt(0);
        }
        cp.gameObject.SetActive(true);
        // Reset runs before SetData so a reused pooled creator doesn't keep the previous type's
        // visuals.
        cp.ReSetUI();                    // 成为对象池对象重置ui
        cp.SetData(type, this);
        // Each creator starts at x 350 with a height that rises with level, for example level 5
        // gives y -50. It then grows from zero scale while moving to its slot over 0.5 s.
        cp.transform.localPosition = new Vector3(350f, -100 + DataMgr.Instance.PlantLevel * 10, 0);
        cp.transform.localScale = Vector3.zero;
        cp.transform.DOScale(Vector3.one, 0.5f);
        cp.transform.DOLocalMove(pos, 0.5f);
    }
    /// <summary>
    /// 设置植物外观
    /// </summary>
    void UpdatePlantShape()
    {
        /*
		 * 是否需要播种子动画
		 * 设置机器生成
		 * 不要播种子动画
		 *   设置植物形象（根据等级）
         */
        // 判断是否需要播种子动画
        if (DataMgr.Instance.IsPlantedSeed == 0)
        {
            // The flag is saved before the coroutine starts, so re-entering the layer never
            // replays the seed sequence.
            DataMgr.Instance.IsPlantedSeed = 1;
            PowerCrearter.gameObject.SetActive(false);
            // 若有埋种子的动画，需要等种子返回时才与植物播种，这个时候需要对植物进行隐藏
			StartCoroutine(PlayPlantSeedAnim());
        }
        else
        {
            PowerCrearter.UpdateUI();
            // 设置植物形态类型
            if (DataMgr.Instance.PlantLevel < 20)
            {
                // The skin name is level + 1, so level 3 uses skin "4". At level 20 the skin is
                // left as already set.
                SkeletonGraphic.initialSkinName = (DataMgr.Instance.PlantLevel + 1).ToString();
                SkeletonGraphic.Initialize(true);
            }
            StartCoroutine(PlayFlowerSwing());
        }
    }
    /// <summary>
    /// 植物一些动画
    /// </summary>
    /// <returns></returns>
    IEnumerator PlayFlowerSwing() {
        // Levels above 6 use FlowerJump1 and lower ones FlowerJump1_5. Both wait 0.4 s before
        // looping FlowerIdle.
        if (DataMgr.Instance.PlantLevel > 6)
        {
            SkeletonGraphic.AnimationState.SetAnimation(0, "FlowerJump1", false);
            yield return new WaitForSeconds(0.4f);  // 动画时间
        }
        else
        {
            SkeletonGraphic.AnimationState.SetAnimation(0, "FlowerJump1_5", false);
            yield return new WaitForSeconds(0.4f);  // 动画时间
        }
        SkeletonGraphic.AnimationState.SetAnimation(0, "FlowerIdle", true);
    }
    /// <summary>
    /// 种种子动画
    /// </summary>
    /// <returns></returns>
    IEnumerator PlayPlantSeedAnim() {
        // 需要等待其检测我是否放置了宝箱，若放置了，放置宝箱回来还会调用该函数
        yield return new WaitUntil(() =>
        {
            // Waits until UIManager allows planting and the LyGetSeed layer is closed.
            if (!UIManager.Instance.IsCanPlantSeed)
                return false;
            // 当前不能植种
            if (LyGetSeed.gameObject.activeSelf)
                return false;
            // 当前存在宝箱
            return true;
        } );
		// Waits 0.5 s, moves and shrinks the seed into the soil over 0.5 s, then destroys it once
		// that tween has had time to finish.
		yield return new WaitForSeconds(0.5f);
		SeedAnim.DOLocalMove(new Vector3(0, -225f, 0f), 0.5f);
		SeedAnim.DOScale(new Vector3(0.4f, 0.4f, 1f), 0.5f);
		yield return new WaitForSeconds(0.5f);
		Destroy(SeedAnim.gameObject);
        // The plant image is made white and grown from zero. Only when the tween completes are the
        // hint, skin and swing started, and the image is made clear so the Spine plant shows
        // instead.
        PlantTran.localScale = Vector3.zero;
        PlantTran.GetComponent<Image>().color = Color.white;
		PlantTran.DOScale(new Vector3(0.95f, 0.95f, 1f), 0.5f).OnComplete(delegate () {
            StartCoroutine(HowToPlay(90, -340, "click", 3f));
            PowerCrearter.UpdateUI();
			SkeletonGraphic.initialSkinName = (DataMgr.Instance.PlantLevel + 1).ToString();
			SkeletonGraphic.Initialize(true);
            PlantTran.GetComponent<Image>().color = Color.clear;
			StartCoroutine(PlayFlowerSwing());
		});
        // Runs right after the growth tween starts, without waiting for it to complete.
        UpGradePower.SetActive(true);
    }
    /// <summary> 教程 用于浇水能量的引导 </summary>
    IEnumerator HowToPlay(int x, int y, string animName, float delay) {
        // Nothing happens if a hint already exists; otherwise it is created after the delay at the
        // given position and 0.8 scale.
        if(_howToPlay == null)
        {
            yield return Utility.GetDelayTimes(delay);
            _howToPlay = GameObject.Instantiate(HowToPlayPrefab, BtnsGuildParent);
            _howToPlay.GetComponent<Animator>().SetTrigger(animName);
            _howToPlay.GetComponent<RectTransform>().localScale = Vector3.one * 0.8f;
            _howToPlay.GetComponent<RectTransform>().localPosition = new Vector3(x, y);
        }
    }
    /// <summary>
    /// 播放浇水时的效果
    /// </summary>
    void PlayEnergyEffects() {
        // Picks the effect for the current band. An empty pool instantiates one, and a matching
        // head is reused. A head from another band is dropped, and the method retries until it
        // finds a match or the pool is empty.
        if (_energyEffectsPool.Count == 0)
        {
            GameObject.Instantiate(EnergyEffects[GetEffectLv()], EEParent).SetDataAndPlay( _energyEffectsPool);
        }
        else if(_energyEffectsPool[0].Index == GetEffectLv())
        {
            EnergyEffect effect = _energyEffectsPool[0];
            _energyEffectsPool.RemoveAt(0);
            effect.SetDataAndPlay( _energyEffectsPool);
        }
        else
        {
            _energyEffectsPool.RemoveAt(0);
            PlayEnergyEffects();
        }
    }
    /// <summary>
    /// 更新钻石界面
    /// </summary>
    public void UpdateCurrency() {
        // Also pushes the new totals to LyMain and the game layer so every screen shows the same
        // numbers.
        DiamondNum.text = DataMgr.Instance.DiamondCount.ToString();
        CoinNum.text = DataMgr.Instance.CoinCount.ToString();
        LyMain.UpdateUI();
        LyMain._lyGame.UIRefreshCoin();
    }
    /// <summary>
    /// 更新主界面-当前植物界面的总开UI
    /// </summary>
    void UpdateUI() {
        DiamondNum.text = DataMgr.Instance.DiamondCount.ToString();
        PowerNum.text = DataMgr.Instance.PowerCount.ToString();
        CoinNum.text = DataMgr.Instance.CoinCount.ToString();
        PlantLevel.text = DataMgr.Instance.PlantLevel.ToString();
        CurLvExeNum.text = DataMgr.Instance.CurPlantLvExeValue + " / " + DataMgr.Instance.GetPlantVarData(DataMgr.Instance.PlantLevel, PlantDataType.steps);
        CurPowerBar.fillAmount = DataMgr.Instance.CurPlantLvExeValue * 1.0f / DataMgr.Instance.GetPlantVarData(DataMgr.Instance.PlantLevel, PlantDataType.steps);
        // Full experience swaps the energy button for the diamond upgrade, or for the max image at
        // level 20.
        if (DataMgr.Instance.CurPlantLvExeValue >= DataMgr.Instance.GetPlantVarData(DataMgr.Instance.PlantLevel, PlantDataType.steps))
        { //(后期达到最大等级关闭用钻石升级的按钮)
            if (DataMgr.Instance.PlantLevel >= 20)
            {
                MaxImgGameObject.SetActive(true);
                UpgradeImg.gameObject.SetActive(false);
                UpGradeDaimond.SetActive(false);
                UpGradePower.SetActive(false);
            }
            else
            {
                MaxImgGameObject.SetActive(false);
                UpGradeDaimond.SetActive(true);
                // Level 1 shows the free-upgrade object, and every other level shows the
                // diamond-cost object.
                DaimondUpgradeObj.SetActive(DataMgr.Instance.PlantLevel != 1);
                FreeUpgradeObj.SetActive(DataMgr.Instance.PlantLevel == 1);
                UpGradePower.SetActive(false);
                UpdateBtnUI(UpGradeDaimond.GetComponent<Button>(), PlantDataType.diamond);
                int num = DataMgr.Instance.GetPlantVarData(DataMgr.Instance.PlantLevel, PlantDataType.diamond);
                UpGradeDaimondNum.text = "x " + num;
                // The arrow icon shows only when enough diamonds are held.
                UpgradeImg.gameObject.SetActive(DataMgr.Instance.DiamondCount >= num);
                if (UpgradeImg.gameObject.activeSelf)
                {
                    if(isStartJumpAnim == false)
                    {
                        isStartJumpAnim = true;
                        UpgradeImg.transform.DOLocalMoveY(135, 0.5f).SetLoops(-1, LoopType.Yoyo);
                    }
                }
            }
        }
        else
        {
            MaxImgGameObject.SetActive(false);
            UpGradeDaimond.SetActive(false);
            // The energy button stays hidden until the seed has been planted.
            UpGradePower.SetActive(DataMgr.Instance.IsPlantedSeed == 1);
            UpdateBtnUI(UpGradePower.GetComponent<Button>(), PlantDataType.energy);
            UpGradePowerNum.text = "x " + DataMgr.Instance.GetPlantVarData(DataMgr.Instance.PlantLevel, PlantDataType.energy);
        }
    }
    /// <summary>
    /// 更新  升级植物的按钮显示
    /// </summary>
    /// <param name="btn"></param>
    void UpdateBtnUI(Button btn, PlantDataType type) {
        if (type == PlantDataType.energy)
        {
            // A null material restores the default look; Gray marks the button as unaffordable.
            btn.image.material = (DataMgr.Instance.PowerCount >= DataMgr.Instance.GetPlantVarData(DataMgr.Instance.PlantLevel, PlantDataType.energy)) ? null : Gray;
        }
        else if (type == PlantDataType.diamond)
        {
            btn.image.material = (DataMgr.Instance.DiamondCount >= DataMgr.Instance.GetPlantVarData(DataMgr.Instance.PlantLevel, PlantDataType.diamond)) ? null : Gray;
        }
    }
    /// <summary>
    /// 更新能量的数量
    /// </summary>
    /// <param name="num"></param>
    public void UpdatePowerCount(int num = 0) {
        // The default 0 just refreshes the text and button and still plays the energy effect.
        DataMgr.Instance.PowerCount += num;
        PowerNum.text = DataMgr.Instance.PowerCount.ToString();
        UpdateBtnUI(UpGradePower.GetComponent<Button>(), PlantDataType.energy);
        // 视觉效果
        PlayEnergyEffects();
    }
    /// <summary>
    /// 关闭界面
    /// </summary>
    public void OnClickClose() {
        XMonoSingleton<AudioMgr>.Instance.SoundPlay("btn");
        StartCoroutine(WaitAnimEnd());
    }
    /// @ 添加返回键监听
    public override void OnPressBack()
    {
        // 若宝箱存在则不处理
        if (!LyGetSeed.gameObject.activeSelf)
        {
            // Closing goes through the same path as the close button.
            OnClickClose();
        }
    }
    /// <summary>
    /// Closing waits for the layer's current animator state to play through once before
    /// EventCloseLayer runs.
    /// </summary>
    IEnumerator WaitAnimEnd() {
        yield return new WaitUntil(AnimFinish);
        EventCloseLayer();
    }
    bool AnimFinish() {
        return MyAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f;
    }
    /// <summary>
    /// 用能量给当前部分的经验值升级
    /// </summary>
    public void OnClickAddCurLevelExe() {
        // Spends one level's energy cost for exactly one experience point, only when it can be
        // afforded.
        if (DataMgr.Instance.PowerCount >= DataMgr.Instance.GetPlantVarData(DataMgr.Instance.PlantLevel, PlantDataType.energy))
        {
#region 音效

            // 连击等级以下
            if (ComboTimes == 0)
            {
                // The sound plays only at combo 0, and its path ends in p0; higher combos vibrate
                // instead when shake is enabled.
                XMonoSingleton<AudioMgr>.Instance.SoundPlay("AddPlantExp/p" + ComboTimes);
            }
            else
            {
                if (XMonoSingleton<AudioMgr>.Instance._isOpenShake)
                {
                    EldaRaSDK.UTVibrate(3);
                }
            }
#endregion

            // The cost is read from the current level before spending, then experience goes up by
            // one.
            DataMgr.Instance.PowerCount -= DataMgr.Instance.GetPlantVarData(DataMgr.Instance.PlantLevel, PlantDataType.energy);
            DataMgr.Instance.CurPlantLvExeValue += 1;
            // 添加经验值的视觉效果
            CreateAddExeEffect();
            // 更新能量的显示值，同时也会产生能量光特效
            PowerCrearter.UpdateUI();
            // 更新总体的UI
            UpdateUI();
            LyMain.ShowUpgradePlantImg();
            // The first successful watering removes the tutorial hint.
            if(_howToPlay != null)
            {
                UnityEngine.Object.Destroy(_howToPlay); _howToPlay = null;
            }
        }
    }
    /// <summary>
    /// 升级植物等级
    /// </summary>
    public void OnClickUpgradePlantLevel() {
        XMonoSingleton<AudioMgr>.Instance.SoundPlay("btn");
        // The cost is read before the level changes, so the old level's price is charged.
        int num = DataMgr.Instance.GetPlantVarData(DataMgr.Instance.PlantLevel, PlantDataType.diamond);
        if (DataMgr.Instance.DiamondCount >= num)
        {
            if(DataMgr.Instance.CurPlantLvExeValue >= DataMgr.Instance.GetPlantVarData(DataMgr.Instance.PlantLevel, PlantDataType.steps))
            {
                DataMgr.Instance.DiamondCount -= num;
                // Experience is reset and the level raised, then clamped so it never passes 20.
                DataMgr.Instance.CurPlantLvExeValue = 0;
                DataMgr.Instance.PlantLevel += 1;
                if (DataMgr.Instance.PlantLevel > 20)
                {
                    DataMgr.Instance.PlantLevel = 20;
                }
                XMonoSingleton<AudioMgr>.Instance.SoundPlay("plantLevelup");
                // UI and skin update first, then prop creators for the new level, then the band
                // effect and the LyMain and game tips.
                UpdateUI();
                UpdatePlantShape();
                UpdatePropCreator();
                PlayUpgradeEffect();
                // 更新植物上边的按钮显示
                LyMain.ShowUpgradePlantImg();
                LyMain._lyGame.ShowUpgradePlantTip();
            }
        }
        else {
            // With too few diamonds, only BuyType is set; no currency or level changes.
            UIManager.Instance.BuyType = BuyType.Daimond;
        }
        // The combo count resets whether or not the upgrade happened.
        ComboTimes = 0;
    }
    /// <summary>
    /// 播放升级植物特效
    /// </summary>
    void PlayUpgradeEffect() {
        // Levels 2 to 7 use effect 0, 8 to 11 use effect 1 and 12 to 20 use effect 2. Level 1
        // plays nothing.
        if(DataMgr.Instance.PlantLevel > 1 && DataMgr.Instance.PlantLevel <= 7)
        {
            CreateUpgradeEffect(0);
        }
        else if(DataMgr.Instance.PlantLevel >= 8 && DataMgr.Instance.PlantLevel <= 11)
        {
            CreateUpgradeEffect(1);
        }
        else if(DataMgr.Instance.PlantLevel > 11 && DataMgr.Instance.PlantLevel <= 20)
        {
            CreateUpgradeEffect(2);
        }
    }
    /// <summary>
    /// 创建升级的特效
    /// </summary>
    void CreateUpgradeEffect(int level) {
        // Unity names instances with "(Clone)", so an earlier instance is found and replayed
        // instead of stacking a new one; this needs prefab names e_plant_upgrade1 to 3.
        Transform effectT = UpgradeEffectParent.Find("e_plant_upgrade" + (level+1) + "(Clone)");
        if(effectT != null)
        {
            effectT.GetComponent<AutoRemove>().PlayEffect(3.6f);
        }
        else
        {
            GameObject.Instantiate(UpgradeEffects[level], UpgradeEffectParent).PlayEffect(3.6f);
        }
        // Rechecks the first-entry flag 1 s after the effect starts.
        Invoke("InquireAdvNodeAndShowAdv", 1f);
    }
    /// <summary>
    /// 创建添加经验值的特效
    /// </summary>
    void CreateAddExeEffect() {
        AutoRemove effect = null;
        int index = -1;
        // Takes the first inactive effect, or instantiates and keeps a new one when all are busy.
        for (int i = 0; i < _addExpEffects.Count; i++)
        {
            if(_addExpEffects[i].gameObject.activeSelf == false)
            {    // 说明找到了一个空闲的，就用这个
                index = i;
                break;
            }
        }
        if(index == -1)
        {
            effect = GameObject.Instantiate(AddExpEffectPrefab, UpgradeEffectParent);
            _addExpEffects.Add(effect);
        }
        else
        {
            effect = _addExpEffects[index];
        }
        effect.PlayEffect(1f);
    }

    /// <summary>
    /// Maps levels 1–5 to 0, 6–10 to 1, 11–15 to 2 and 16–20 to 3. For example, level 10 gives 10/5
    /// = 2, and since 10 % 5 == 0 it becomes 1.
    /// </summary>
    int GetEffectLv()
    {
        int level = DataMgr.Instance.PlantLevel / 5;
        if (DataMgr.Instance.PlantLevel % 5 == 0)
            level -= 1;
        return level;
    }
}
