/*
 * Endlessly pulses the scale up to 1.1 on X and Y and back, one second each way.
 */
using UnityEngine;
using DG.Tweening;

public class ButtonScaleAnim : MonoBehaviour
{
    void Start()
    {
        transform.DOScale(new Vector3(1.1f, 1.1f , 1f), 1).SetLoops(-1, DG.Tweening.LoopType.Yoyo);
    }
}
