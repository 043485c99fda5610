/*
 * Draws one episode card in a list placed bottom-up, and runs the pass-and-unlock sequence across
 * cards. ItemIn compares the card index with DataMgr's unlocked count to pick finished, locked or
 * newest. In a pass animation, the card before the newest plays a crown animation. Its
 * UnlockSection then waits for other layers to close and scrolls to the newest card. Setting
 * LyLevels.ShowEffectStep to 2 releases the newest card's waiting coroutine, which opens the lock;
 * UnlockAnimEnd then resets the step.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ItemSection : ScrollItem
{ 
    public LyLevels _LyLevels;
    public CompleteUI _CompleteUI;
    public TxShadow _name;
    public TxShadow _levels;
    public TxShadow _pass;
    public Image _imgStatus;
    public Transform LandscapeParent;
    public GameObject _Lock;
    int mCount;
    SectionsItem sectionItem;
    public override void ItemIn(int index)
    {
        base.ItemIn(index);
        _listIndex = index;
        sectionItem = DataMgr.Instance.GetSectionsItem(index);
        // The last section's END is checked against the current level index to tell whether the
        // whole game is cleared. The position set next stacks cards bottom-up: with 5 sections
        // index 4 sits at y -480 and index 0 at -480 - 4 × (ITEM_HEIGHT + ITEM_GAP).
        SectionsItem last_sectionItem = DataMgr.Instance.GetSectionsItem(DataMgr.Instance.SectionCount - 1);
        //设置坐标
        _rTrans_me.localPosition = new Vector3(0f, -480f -(ITEM_HEIGHT + ITEM_GAP)*(DataMgr.Instance.SectionCount - index -1), 0f);
        _rTrans_me.localScale = Vector3.one;
        _name.text = sectionItem.NAME;
        _levels.text = "关卡 " + sectionItem.START + "~" + sectionItem.END;
        _pass.text = sectionItem.Description;

        ShowLandscapeImg(sectionItem.ID);

        mCount = DataMgr.Instance.GetUnlockSectionCount();
        // With mCount = 3, indices 0 and 1 take this finished branch, index 2 is the newest
        // unlocked card, and index 3 onward is locked.
        if (index+1 < mCount)
        {
            _imgStatus.sprite = sp_finished;
            // The crown animation needs all three: a pass animation, this card at index mCount - 2
            // (just before the newest), and a game not yet fully cleared.
            if (UIManager.Instance.ShowPassAnim && index == DataMgr.Instance.GetUnlockSectionCount() - 2 && last_sectionItem.END != DataMgr.Instance.GetCurrentLevelIndex())
            {
                _imgStatus.gameObject.SetActive(false);
                // ShowImgStatus brings the image back with its show trigger after 1.333 s.
                // WaitAnimEnd waits for that, and for the state to play through, before
                // FinishAnimEnd starts the scroll.
                Invoke("ShowImgStatus", 1.333f);
                _Lock.SetActive(false);
                _CompleteUI.SetContentParent(transform, sectionItem.ID);
                XMonoSingleton<AudioMgr>.Instance.SoundPlay("episode");
                StartCoroutine(WaitAnimEnd(_imgStatus.gameObject , () => FinishAnimEnd()));
            }
            else
            {
                _imgStatus.gameObject.SetActive(true);
                _imgStatus.transform.GetChild(0).gameObject.SetActive(false);
                _Lock.SetActive(false);
            }
        }
        else if(index+1 > mCount)
        {
            _imgStatus.gameObject.SetActive(false);
            _Lock.SetActive(true);
        }
        else if(index+1 == mCount)
        {
            // When the current level equals the last section's END, this newest card is the final
            // section and shows as finished, not as pending unlock.
            if(last_sectionItem.END == DataMgr.Instance.GetCurrentLevelIndex())
            {
                _imgStatus.sprite = sp_finished;
                if(UIManager.Instance.ShowPassAnim)
                {
                    _imgStatus.gameObject.SetActive(false);
                    Invoke("ShowImgStatus", 1.333f);
                    _Lock.SetActive(false);
                    _CompleteUI.SetContentParent(transform, sectionItem.ID);
                    XMonoSingleton<AudioMgr>.Instance.SoundPlay("episode");
                    StartCoroutine(WaitAnimEnd(_imgStatus.gameObject, () => FinishAnimEnd()));
                }
                else
                {
                    _imgStatus.gameObject.SetActive(true);
                    _imgStatus.transform.GetChild(0).gameObject.SetActive(false);
                    _Lock.SetActive(false);
                }
            }
            else
            {
                _imgStatus.gameObject.SetActive(false);
                // The lock stays shut until another card's UnlockSection finishes scrolling and
                // sets ShowEffectStep to 2. The lock then opens, vibrates if shaking is enabled,
                // and UnlockAnimEnd runs 1.833 s later.
                if(UIManager.Instance.ShowPassAnim)
                {
                    _Lock.SetActive(true);
                    StartCoroutine(WaitFinishAnimEnd(() =>
                    {
                        _Lock.transform.GetChild(0).gameObject.SetActive(true);
                        _Lock.GetComponent<Animator>().SetTrigger("show");
                        if (XMonoSingleton<AudioMgr>.Instance._isOpenShake)
                        {
                            EldaRaSDK.UTVibrate(3);
                        }
                        XMonoSingleton<AudioMgr>.Instance.SoundPlay("unlock");
                        Invoke("UnlockAnimEnd", 1.833f);
                    }));
                }
                else
                {
                    _Lock.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Shows the child whose name matches this section ID and hides the rest. If none matches, it
    /// instantiates LandscapePrefabs[key - 1], taking IDs as one-based. Unity names clones
    /// "&lt;prefab&gt;(Clone)", so a later call finds the new one only if the prefab is named
    /// "LandscapeImg (key)".
    /// </summary>
    private void ShowLandscapeImg(int key)
    {
        bool isHas = false;
        for (int i = 0; i < LandscapeParent.childCount; i++)
        {
            if (LandscapeParent.GetChild(i).name.CompareTo("LandscapeImg (" + key + ")(Clone)") == 0)
            {
                LandscapeParent.GetChild(i).gameObject.SetActive(true);
                isHas = true;
            }
            else
            {
                LandscapeParent.GetChild(i).gameObject.SetActive(false);
            }
        }
        if(!isHas)
        Instantiate(UIManager.Instance.LandscapePrefabs[key - 1], LandscapeParent);
    }

    void ShowImgStatus()
    {
        _imgStatus.gameObject.SetActive(true);
        _imgStatus.transform.GetChild(0).gameObject.SetActive(true);
        _imgStatus.GetComponent<Animator>().SetTrigger("show");
        XMonoSingleton<AudioMgr>.Instance.SoundPlay("crown");
    }

    void PlayEffect()
    {
        _LyLevels._effect.PlayEffect(3f);
    }

    void FinishAnimEnd()
    {
        StartCoroutine(UnlockSection());

    }
    IEnumerator UnlockSection()
    {
        // The button shield and the spin layer only go up after CompleteUI closes. Reading the
        // newest section waits until the spin, seed and plant layers are all closed.
        yield return new WaitWhile(CompleteUIIsActive);

        _LyLevels.ShieldBtnBg.SetActive(true);
        Game.Instance.GameUI._lySpin.EventEnterLayer();

        yield return new WaitUntil(OtherLyIsActive);

        SectionsItem mSectionsItem = DataMgr.Instance.GetSectionsItem(DataMgr.Instance.GetUnlockSectionCount() - 1);//最新解锁的章节数据

        // If every section is unlocked and the current level is the newest section's END, the game
        // is cleared, so the clearance layer opens instead of scrolling.
        if (DataMgr.Instance.GetUnlockSectionCount() == DataMgr.Instance.SectionCount && DataMgr.Instance.GetCurrentLevelIndex() == mSectionsItem.END)
        {
            _LyLevels._lyClearance.EventEnterLayer();
            _LyLevels.ShieldBtnBg.SetActive(false);
        }
        else
        {
            int index = mSectionsItem.ID - 1;//移动位置
            RectTransform transContent = transform.parent.GetComponent<RectTransform>();//获取item的父级节点
            // Uses the same offset as ScrollView.ShowItem: with content height 6000 and section ID
            // 3, index 2 gives y = 6000 - 2 × 1115 = 3770.
            Vector2 upContent = new Vector2(transContent.anchoredPosition.x, transContent.GetComponent<RectTransform>().sizeDelta.y - 1115*index);
            float animTime = 1f;
            DOTween.To(() => transContent.anchoredPosition, x => transContent.anchoredPosition = x, upContent, animTime);
            // Once the one-second tween ends, ShowEffectStep becomes 2, which releases the newest
            // card's WaitFinishAnimEnd.
            StartCoroutine(PlayUnLockAnim(animTime));
        }
    }
    /// <summary>
    /// Setting ShowEffectStep back to 0 keeps WaitFinishAnimEnd from firing until the next pass;
    /// the shield drops and the guide appears on this card.
    /// </summary>
    void UnlockAnimEnd()
    {
        _Lock.SetActive(false);
        _LyLevels.ShowEffectStep = 0;
        _LyLevels.ShieldBtnBg.SetActive(false);
        _LyLevels.ShowGuild(transform);
    }
    IEnumerator PlayUnLockAnim(float animTime)
    {

        yield return new WaitForSeconds(animTime);

        _LyLevels.ShowEffectStep = 2;
    }

    IEnumerator WaitAnimEnd(GameObject waitAct, System.Action nextAct)
    {
        // activeSelf is checked first because the image stays hidden until ShowImgStatus runs.
        // normalizedTime ≥ 1 means the current state on layer 0 has played through once.
        yield return new WaitUntil(() => waitAct.gameObject.activeSelf && waitAct.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0);
        nextAct.Invoke();//动画结束后执行回调
    }

    IEnumerator WaitFinishAnimEnd(System.Action nextAct)
    {
        yield return new WaitUntil(() => _LyLevels.ShowEffectStep == 2);
        nextAct.Invoke();
    }
     
    public override void ItemOut()
    {

    }

    public override bool HasUnlock()
    {
        return _listIndex+1 <= DataMgr.Instance.GetUnlockSectionCount();
    }

    bool CompleteUIIsActive()
    {
        return _CompleteUI.gameObject.activeSelf;
    }

    /// <summary>
    /// True only when the spin and plant layers are inactive and the seed layer is not active in
    /// the hierarchy.
    /// </summary>
    bool OtherLyIsActive()
    {
        return !Game.Instance.GameUI._lySpin.gameObject.activeSelf && !_LyLevels.LyGetSeed.gameObject.activeInHierarchy && !_LyLevels.LyPlant.gameObject.activeSelf;
    }
}
