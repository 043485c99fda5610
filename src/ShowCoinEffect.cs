/*
 * Flies a burst of coins from a source transform to a target point, reusing hidden coin objects
 * kept in a pool. ShowEffect works out the start point once, then for each coin takes one from the
 * pool or instantiates a new child and passes it to SetCoinState, which builds its tweens. Each
 * coin spins, hops to a random nearby point, waits, then flies to the target. On completion
 * PlayOutGoldAnimLater hides the coin, returns it to the pool and fires the callbacks. The
 * isChangePos field, set by ShowEffect, selects the wider scatter and the shrink during flight.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using DG.Tweening;

public class ShowCoinEffect : MonoBehaviour
{
    public GameObject CoinObj;
    private List<GameObject> _coinObjects = new List<GameObject>();
    private bool isChangePos = false;

    public void ShowEffect(Transform creatPos, Vector3 targetPos, float size, Action oneFinishCallBack = null, Action allFinishCallBack = null, int showNum = 10)
    {
        Vector3 createPos;

        #region---两种初始化位置---

        // A source on layer 10 is used as it is; any other source is mapped through the UI camera
        // to screen space and back, then its x and y are scaled by PosProportion.
        if (creatPos.gameObject.layer == 10)
        {
            createPos = creatPos.position;
            isChangePos = false;
        }
        else
        {
            isChangePos = true;
            Vector3 pos = XMonoSingleton<GameFrameAdaptation>.Instance._uiCamera.WorldToScreenPoint(creatPos.position);
            createPos = XMonoSingleton<GameFrameAdaptation>.Instance._uiCamera.ScreenToWorldPoint(pos);
            for (int p = 0; p < 2; p++)
            {
                createPos[p] = createPos[p] * XMonoSingleton<GameFrameAdaptation>.Instance.PosProportion();
            }
        }
        #endregion

        //show coin
        for (int k = 0; k < showNum; k++)
        {
            if (_coinObjects.Count == 0)
            {
                GameObject coinObj = Instantiate(CoinObj);
                coinObj.transform.SetParent(transform);
                SetCoinState(coinObj.transform, createPos, targetPos, size, oneFinishCallBack, allFinishCallBack);
            }
            else
            {
                _coinObjects[0].SetActive(true);
                SetCoinState(_coinObjects[0].transform, createPos, targetPos, size, oneFinishCallBack, allFinishCallBack);
                // The reused coin leaves the pool here and rejoins it only when its flight ends.
                _coinObjects.Remove(_coinObjects[0]);
            }
        }
    }

    private void SetCoinState(Transform obj, Vector3 createPos, Vector3 targetPos, float size, Action oneFinishCallBack = null, Action allFinishCallBack = null)
    {
        obj.localPosition = Vector3.zero;
        obj.localRotation = Quaternion.identity;
        obj.localScale = new Vector3(size, size, size) * XMonoSingleton<GameFrameAdaptation>.Instance.ScaleProportion();
        // Keeps the coin's own depth, so only x and y come from the start point.
        createPos.z = obj.position.z;
        obj.position = createPos;
        // Scatter is ±1.5 for converted sources and ±0.75 for layer-10 sources.
        float RandomX = isChangePos ? UnityEngine.Random.Range(-1.5f, 1.5f) : UnityEngine.Random.Range(-0.75f, 0.75f);
        float RandomY = isChangePos ? UnityEngine.Random.Range(-1.5f, 1.5f) : UnityEngine.Random.Range(-0.75f, 0.75f);
        float showDelayTime = UnityEngine.Random.Range(0.2f, 0.5f);
        // Spins forever; the spin is killed when the coin lands.
        Tween goldRotate = obj.DOLocalRotate(new Vector3(0, 360.0f, 0f), 0.5f, RotateMode.WorldAxisAdd).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear);//旋转

        Sequence jumpSequence = DOTween.Sequence();//跳动效果
        jumpSequence.Append(obj.DOLocalMove(new Vector3(obj.localPosition.x + RandomX, obj.localPosition.y + RandomY, obj.position.z), 0.2f));
        jumpSequence.AppendInterval(showDelayTime);

        //飞行到位置
        Vector3 pos = XMonoSingleton<GameFrameAdaptation>.Instance._uiCamera.WorldToScreenPoint(targetPos);
        Vector3 targetWorldPos = XMonoSingleton<GameFrameAdaptation>.Instance._uiCamera.ScreenToWorldPoint(pos);
        for (int p = 0; p < 2; p++)
        {
            targetWorldPos[p] = targetWorldPos[p] * XMonoSingleton<GameFrameAdaptation>.Instance.PosProportion();
        }

        targetWorldPos.z = obj.position.z;
        jumpSequence.Append(obj.DOMove(targetWorldPos, 0.5f).OnPlay(() => { OnPlayDoMove(obj); }));
        jumpSequence.OnComplete(() => { PlayOutGoldAnimLater(obj, jumpSequence, goldRotate, oneFinishCallBack, allFinishCallBack); });
    }

    private void OnPlayDoMove(Transform obj)
    {
        if (isChangePos)
        {
            obj.DOScale(0f, 1.0f);
        }
    }

    private void PlayOutGoldAnimLater(Transform obj, Sequence jumpSequence, Tween goldRotate, Action oneFinishCallBack = null, Action allFinishCallBack = null)
    {
        goldRotate.Kill();
        // Pausing stops the finished sequence; the coin is then hidden and placed back in the pool
        // for the next ShowEffect call.
        jumpSequence.Pause();
        obj.gameObject.SetActive(false);
        _coinObjects.Add(obj.gameObject);
        XMonoSingleton<AudioMgr>.Instance.SoundPlay("pickcoin");
        if (oneFinishCallBack != null)
        {
            oneFinishCallBack();
        }
        // The all-done callback fires only when no child of this transform is active, so coins
        // still flying from any other call hold it back.
        bool allFinished = true;
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).gameObject.activeSelf)
            {
                allFinished = false;
                break;
            }
        }
        if (allFinished && allFinishCallBack != null)
        {
            allFinishCallBack();
        }
    }
}
