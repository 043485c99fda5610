/*
 * Plays a pooled energy burst. SetDataAndPlay moves the two side parts to fixed world positions
 * and shows the object. Three seconds later DisActive adds the effect back to the given list and
 * hides it, so the list collects effects that are free to reuse.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 能量爆炸效果
/// </summary>
public class EnergyEffect : MonoBehaviour
{
    public int Index = 0;
    public Transform LeftBansTrans;
    public Transform RightBansTrans;
    private List<EnergyEffect> _effectLists = null;
    private Vector3 _leftPos;
    private Vector3 _rightPos;

    private void Awake()
    {
        _leftPos = new Vector3(-1.5f, -21f + 9.5f, 71.8f);
        _rightPos = new Vector3(2.7f, -21f + 9.5f, 71.8f);
    }

    public void SetDataAndPlay(List<EnergyEffect> list)
    {
        _effectLists = list;
        LeftBansTrans.position = _leftPos;
        RightBansTrans.position = _rightPos;
        gameObject.SetActive(true);
        Invoke(nameof(DisActive), 3f);
    }

    protected void DisActive()
    {
        _effectLists.Add(this);
        gameObject.SetActive(false);
    }
}
