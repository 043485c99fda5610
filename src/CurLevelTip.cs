/*
 * Starts each ring's endless three-second grow-to-triple-size and fade-out in turn, 1.5 seconds
 * apart, so the rings ripple outward one after another.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CurLevelTip : MonoBehaviour
{

    public Image[] Quans;

    private void Start()
    {
        StartCoroutine(PlayAnim());
    }

    private IEnumerator PlayAnim()
    {
        for(int i = 0; i < Quans.Length; i++)
        {
            Quans[i].transform.DOScale(new Vector3(3, 3, 1), 3).SetLoops(-1);
            Quans[i].DOFade(0, 3).SetLoops(-1);
            yield return new WaitForSeconds(1.5f);
        }
    }

}
