/*
 * Bursts eight diamond icons out from this object's center to random nearby points, then flies
 * them to a target, pooling the icons for reuse. ShowDaimondEffect takes icons from the pool or
 * instantiates new ones. SetCoinState builds each icon's tween sequence. Each finished tween
 * returns its icon to the pool, and once the pool holds all eight again, EffectIsFinish turns
 * true. The collect sound plays only for the first icon to land in each run.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class DiamondEffect : MonoBehaviour
{
    public GameObject diamondPrefab;
    public Transform targetPos;
    [HideInInspector]
    public bool EffectIsFinish = false;
    List<GameObject> daimondIcons;
    const int _showNum = 8;
    private bool IsPlayOneTimes = false;


    void Awake()
    {
        daimondIcons = new List<GameObject>();
    }

    public void ShowDaimondEffect()
    {
        IsPlayOneTimes = false;
        EffectIsFinish = false;
        GameObject obj;
        for (int i = 0; i < _showNum; i++)
        {
            if (daimondIcons.Count != 0)
            {
                obj = daimondIcons[0];
                obj.SetActive(true);
                daimondIcons.Remove(daimondIcons[0]);
            }
            else
            {
                obj = Instantiate(diamondPrefab, transform);
            }
            obj.transform.localPosition = Vector3.zero;
            SetCoinState(obj.transform, targetPos.position,1f);
        }
    }

    private void SetCoinState(Transform obj, Vector3 targetPos, float size = 1f)
    {
        obj.localScale = Vector3.one * size;
        float x = Random.Range(-200, 200);
        float y = Random.Range(-200, 200);

        // Offsets come from the integer Random.Range, -200 to 199. A small negative x is pushed
        // further left, e.g. -30 becomes -110. A small positive y is pushed up, e.g. 30 becomes
        // 110. This keeps icons from bunching near the center.
        if (x < 0 && x >= -80)
        {
            x -= 80;
        }

        if (y > 0 && y <= 80)
        {
            y += 80;
        }

        var t = Random.Range(0.2f, 0.5f);
        var mySq = DOTween.Sequence();
        mySq.Append(obj.DOLocalMove(new Vector3(obj.localPosition.x + x, obj.localPosition.y + y, obj.localPosition.z), 0.2f))
            .AppendInterval(t)
            .Append(obj.DOMove(targetPos, 0.5f))
            .OnComplete(() => {
                if (!IsPlayOneTimes)
                {
                    IsPlayOneTimes = true;
                    XMonoSingleton<AudioMgr>.Instance.SoundPlay("CollectDiamond");
                }
                daimondIcons.Add(obj.gameObject);
                obj.gameObject.SetActive(false);
                if (_showNum == daimondIcons.Count)
                {
                    EffectIsFinish = true;
                }
            });
    }

}
