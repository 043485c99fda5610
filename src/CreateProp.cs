/*
 * A clickable slot that shows one reward type (coin, undo, hint or solve) made by a timed creator,
 * with its amount, a countdown text and a fill bar. SetData reads the icon, amount, storage key
 * and timer length from DataMgr for the current creator level, and stores an end timestamp if none
 * is saved. UpdateCountdown then compares that timestamp with the clock and starts a
 * once-per-second coroutine. Once the timer has run out, a click grants the reward and clears the
 * stored end time. After a delay the slot goes back into LyPlant's shared pool, hides itself and
 * asks LyPlant to check its creators again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CreateProp : MonoBehaviour {

    public Text TotalItemNum;

    public Text Countdown;

    public Image IconImage;

    public Image CountdownBar;

    public GameObject TimeObj;

    private CreateItemType _curCreateItemType;

    private string _dataId;

    private ShowCoinEffect _coinEffect;

    private LyCoins _lyCoins;

    /// <summary>
    /// Pool list shared with LyPlant; RecycleCreator appends this slot to it after a claim.
    /// </summary>
    private List<CreateProp> _createPropPool;

    /// <summary>
    /// Full timer length in seconds for the current type, read in SetData; the fill bar divides the
    /// remaining seconds by it.
    /// </summary>
    private int duration;

    private LyPlant _plantUI;

    /// <summary>
    /// Set by SetData and cleared by ReSetUI; OnEnable only refreshes the countdown while it is
    /// true, so a cleared slot doesn't read a key left over from its last use.
    /// </summary>
    private bool isNewCreate=false;

    /// <summary>
    /// Must run before the slot is used, because it copies the pool, coin effect and LyCoins
    /// references from plantUI that the claim and recycle methods rely on. The button is re-enabled
    /// because a claim disables it.
    /// </summary>
    public void SetData(CreateItemType type,LyPlant plantUI)
    {
        _plantUI = plantUI;
        _curCreateItemType = type;
        _createPropPool = _plantUI.CreatePropPool;
        _coinEffect = _plantUI.CoinEffect;
        duration = 0;
        _lyCoins = plantUI.LyCoins;
        GetComponent<Button>().interactable = true;

        switch (type)
        {
            case CreateItemType.Coin:
                IconImage.sprite = Resources.Load<Sprite>("texture/coin");
                TotalItemNum.text = DataMgr.Instance.GetPlantVarData(DataMgr.Instance.CurShowPropCreatorLv, PlantDataType.Coin).ToString();
                _dataId = "CoinCreater";
                duration = DataMgr.Instance.GetPlantVarData(DataMgr.Instance.CurShowPropCreatorLv, PlantDataType.CoinTime);
                break;
            case CreateItemType.Undo:
                IconImage.sprite = Resources.Load<Sprite>("texture/shop_00");
                TotalItemNum.text = DataMgr.Instance.GetPlantVarData(DataMgr.Instance.CurShowPropCreatorLv, PlantDataType.Undo).ToString();
                _dataId = "UndoCreater";
                duration = DataMgr.Instance.GetPlantVarData(DataMgr.Instance.CurShowPropCreatorLv, PlantDataType.UndoTime);
                break;
            case CreateItemType.Hint:
                IconImage.sprite = Resources.Load<Sprite>("texture/shop_01");
                TotalItemNum.text = DataMgr.Instance.GetPlantVarData(DataMgr.Instance.CurShowPropCreatorLv, PlantDataType.Hint).ToString();
                _dataId = "HintCreater";
                duration = DataMgr.Instance.GetPlantVarData(DataMgr.Instance.CurShowPropCreatorLv, PlantDataType.HintTime);
                break;
            case CreateItemType.Solve:
                IconImage.sprite = Resources.Load<Sprite>("texture/shop_02");
                TotalItemNum.text = DataMgr.Instance.GetPlantVarData(DataMgr.Instance.CurShowPropCreatorLv, PlantDataType.Solve).ToString();
                _dataId = "SolveCreater";
                duration = DataMgr.Instance.GetPlantVarData(DataMgr.Instance.CurShowPropCreatorLv, PlantDataType.SolveTime);
                break;
        }
        // An end time of 0 means no timer is running (a claim writes "0"), so a new one starts at
        // now plus duration; an end time already stored is kept and not restarted.
        if (DataMgr.Instance.GetPlantItemEndTime(_dataId) == 0)
        {
            DataMgr.Instance.SetPlantItemEndTime(_dataId, (Utility.GetTimeStamp() + duration).ToString());
        }
        isNewCreate = true;
        
        UpdateCountdown();
    }

    private void UpdateCountdown()
    {
        // Remaining seconds are the stored end timestamp minus now, e.g. end 1000 and now 940 give
        // 60; the value goes negative once the end has passed.
        int seconds = DataMgr.Instance.GetPlantItemEndTime(_dataId) - (int)Utility.GetTimeStamp();

        Countdown.text = Utility.GetHMSTypeString(seconds);

        if (seconds > 0)
        {
                            // The bar fills as time passes: with duration 300 and 60 seconds left,
                            // fillAmount = 1 - 60/300 = 0.8.
                            CountdownBar.fillAmount = 1 - (float)seconds / duration;
            // A reused slot may have hidden its time row when an earlier countdown finished.
            TimeObj.SetActive(true);
            // Stops any earlier ticking loop, so repeated calls from OnEnable or resume don't run
            // two loops writing the same text.
            StopAllCoroutines();
            StartCoroutine(UpdateTime(seconds, duration));
        }
        else
        {
                            // A finished timer shows a full bar and hides the time row, leaving
                            // the slot ready to claim.
                            CountdownBar.fillAmount =1f;
              TimeObj.SetActive(false);
        }
    }

    void OnEnable()
    {
        if(!isNewCreate)
        {
            return;
        }
        UpdateCountdown();
    }

    /// <summary>
    /// The argument is true when the app pauses; on resume the countdown is recomputed from the
    /// clock, since the coroutine only counts its own one-second waits.
    /// </summary>
    void OnApplicationPause(bool focus) {
     if(focus) {
      Utility.Log("进入后台");
     } else {
      Utility.Log("进入前台  ");
      UpdateCountdown();

     }
    }

    /// <summary>
    /// Counts down a local copy of the seconds, one per one-second wait, without re-reading the
    /// stored end time; it ends when the count reaches 0.
    /// </summary>
    private IEnumerator UpdateTime(int seconds, int duration)
    {
        while (seconds > 0)
        {
            yield return new WaitForSeconds(1);
            Countdown.text = Utility.GetHMSTypeString(--seconds); 
                            CountdownBar.fillAmount = 1 - (float)seconds / duration;

            // When the count reaches 0 the fill is exactly 1 - 0/duration = 1, so the time row is
            // hidden at that moment.
            if (CountdownBar.fillAmount >= 1.0f)
            {                                
                TimeObj.SetActive(false);
            }
        }
    }



    /// <summary>
    /// A claim only happens once the stored end time has passed; before that a click plays the
    /// sound and nothing else. The amount is read again from DataMgr at the current level.
    /// </summary>
    public void OnClickGetPlantReward()
    {
       int getNum=0;
        AudioMgr.Instance.SoundPlay("btn");
        if (DataMgr.Instance.GetPlantItemEndTime(_dataId) - (int)Utility.GetTimeStamp() <= 0) //倒计时结束
        {
            switch (_curCreateItemType)
            {
                case CreateItemType.Coin:
              getNum= DataMgr.Instance.GetPlantVarData(DataMgr.Instance.CurShowPropCreatorLv, PlantDataType.Coin);
                    _lyCoins.ShowNotice(getNum);
                    //动画飞入
                    Invoke("ShowCoinEffect",0.8f);
                    break;
                case CreateItemType.Undo:
                      getNum= DataMgr.Instance.GetPlantVarData(DataMgr.Instance.CurShowPropCreatorLv, PlantDataType.Undo);
                    _lyCoins.ShowGetProps(SpinRewardType.UNDO, getNum);
                    // Other types recycle after a fixed 2 seconds; Invoke looks the method up by
                    // its name string, so renaming RecycleCreator means changing these strings
                    // too.
                    Invoke("RecycleCreator", 2f);

                    break;
                case CreateItemType.Hint:
                          getNum= DataMgr.Instance.GetPlantVarData(DataMgr.Instance.CurShowPropCreatorLv, PlantDataType.Hint);
                    _lyCoins.ShowGetProps(SpinRewardType.HINT, getNum);
                Invoke("RecycleCreator", 2f);
                    break;
                case CreateItemType.Solve:
                          getNum= DataMgr.Instance.GetPlantVarData(DataMgr.Instance.CurShowPropCreatorLv, PlantDataType.Solve);
                    _lyCoins.ShowGetProps(SpinRewardType.SOLVE, getNum);
                    Invoke("RecycleCreator", 2f);
                    break;
            }
           // Writing "0" makes the next SetData start a fresh timer, and disabling the button
           // stops a second claim during the delay before recycling.
           DataMgr.Instance.SetPlantItemEndTime(_dataId, "0");//物品结束时间改为0
           GetComponent<Button>().interactable = false;
        }
    }

    /// <summary>
    /// Puts this slot back into the pool and re-enables its button for reuse, then sets the claimed
    /// flag for its type to 1. It hides the slot before asking LyPlant to check its creators again.
    /// </summary>
    private void RecycleCreator()
    {     
        _createPropPool.Add(this);
        GetComponent<Button>().interactable = true;
        switch (_curCreateItemType)
        {
            case CreateItemType.Coin:
                DataMgr.Instance.CurCreartorIsGot_Coin = 1;
                break;
            case CreateItemType.Undo:
                DataMgr.Instance.CurCreartorIsGot_Undo = 1;
                break;
            case CreateItemType.Hint:
                DataMgr.Instance.CurCreartorIsGot_Hint = 1;
                break;
            case CreateItemType.Solve:
                DataMgr.Instance.CurCreartorIsGot_Solve= 1;
                break;

        }
        gameObject.SetActive(false);
        _plantUI.DetectUpdateCreator();
    }

    /// <summary>
    /// Clears the visuals and isNewCreate, so OnEnable won't refresh the countdown until SetData
    /// gives the slot a type again.
    /// </summary>
    public void ReSetUI()
    {
        isNewCreate = false;
        IconImage.sprite = null;
        TotalItemNum.text = "";
        Countdown.text = "";
        CountdownBar.fillAmount = 0;

    }

    /// <summary>
    /// Finish callback of the coin effect: recycles the slot, then has LyPlant refresh the currency
    /// display.
    /// </summary>
    private void CoinEffectFinish()
    {
        RecycleCreator();
        _plantUI.UpdateCurrency();
    }

    private void ShowCoinEffect()
    {
        // CoinEffectFinish is passed as the last argument, so recycling for coins waits on the
        // effect rather than a fixed delay.
        _coinEffect.ShowEffect(_lyCoins.Icon.transform, _plantUI.CoinIconPos.position, 0.4f, null, CoinEffectFinish);
    }
}
