/*
 * Switches one layer between an episode list and a level list, each built by its own ScrollView. A
 * list's item click reaches a callback only after that list's hide delay. A section click either
 * jumps into a level or opens that section's levels. The back button steps from levels to sections
 * and then out to the main layer. ShowEffectStep is shared with ItemSection to time the unlock
 * animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LyLevels : XLayer
{
    public lyClearance _lyClearance;
    public TxShadow tx_Name;
    public ScrollView scr_sections;
    public ScrollView scr_levels;
    public AutoRemove _effect;
    public LyPlant LyPlant;
    public LyGetSeed LyGetSeed;
    public LyMain _lyMain;
    public LyGame _lyGame;
    public GameObject ShieldBtnBg;
    public GameObject ObjHowToPlay;
    /// <summary>
    /// 0 means idle. ItemSection sets it to 2 after its scroll tween, which releases the waiting
    /// lock animation. UnlockAnimEnd and OnClickBack set it back to 0.
    /// </summary>
    [HideInInspector]public int ShowEffectStep = 0;
    /// <summary>
    /// Which layer opened this one. OnClickBack reads it to choose how to return, then clears it to
    /// NoWin.
    /// </summary>
    private WinID _lastWin;
    GameObject _howToPlay;
    // Start is called before the first frame update
    void Start()
    {
        scr_sections.CB_OnItemClick = OnSectionItemClick;
        scr_levels.CB_OnItemClick = OnLevelItemClick;
    }

    void OnEnable()
    {
        // Rebuilds the episode list every time the layer becomes active.
        showSections();
    }

    public override void OnAnimEnterFinish()
    {
        base.OnAnimEnterFinish();

    }

    protected void showSections()
    {
        tx_Name.text = "Episodes";
        scr_sections.gameObject.SetActive(true);
        scr_sections.ShowItem(DataMgr.Instance.SectionCount, ItemType.SectionItem);
    }

    protected void showLevels(int count)
    {
        scr_levels.gameObject.SetActive(true);
        scr_levels.ShowItem(count, ItemType.LevelItem);
    }

    public void SetData(WinID id)
    {
        _lastWin = id;
    }

    public void OnSectionItemClick(int sectionIndex)
    {
        SectionsItem lastSectionItem = DataMgr.Instance.GetSectionsItem(DataMgr.Instance.SectionCount - 1);
        // During a pass animation, clicking the newest unlocked section (when the game is not
        // fully cleared) skips the level list. START - 1 is passed because OnLevelItemClick adds 1
        // back: START 21 leads to ReSetCurrentLevel(21).
        if (UIManager.Instance.ShowPassAnim && sectionIndex == DataMgr.Instance.GetUnlockSectionCount() - 1 && lastSectionItem.END != DataMgr.Instance.GetCurrentLevelIndex())
        {
            SectionsItem mSectionsItem = DataMgr.Instance.GetSectionsItem(sectionIndex);
            OnLevelItemClick(mSectionsItem.START - 1);
        }
        else
        {
            tx_Name.text = DataMgr.Instance.GetSectionsItem(sectionIndex).NAME;
            // Static section index that the level items read for this list.
            ItemLevel.SECTION_INDEX = sectionIndex;
            showLevels(DataMgr.Instance.GetLevelsCountInSection(sectionIndex));
        }

        if(_howToPlay != null)
        {
            Destroy(_howToPlay);
            _howToPlay = null;
        }
    }

    public void OnLevelItemClick(int index)
    {
        // The zero-based list index is passed as index + 1.
        DataMgr.Instance.ReSetCurrentLevel(index + 1);
        EventCloseLayer(_lyGame);
        if (UIManager.Instance.ShowPassAnim)
        {
            // Cleared here so the pass and unlock sequence doesn't replay the next time the
            // sections are shown.
            UIManager.Instance.ShowPassAnim = false;
        }
    }

    public void OnClickBack()
    {
        if (UIManager.Instance.ShowPassAnim)
        {
            UIManager.Instance.ShowPassAnim = false;
            ShowEffectStep = 0;
        }

        if (_howToPlay != null)
        {
            Destroy(_howToPlay);
            _howToPlay = null;
        }

        if (scr_sections.gameObject.activeSelf)
        {
            // IsOnClickBtn blocks a repeated press until ShowItem clears it.
            if (scr_sections.IsOnClickBtn) return;
            scr_sections.IsOnClickBtn = true;
            XMonoSingleton<AudioMgr>.Instance.SoundPlay("btn");
            scr_sections.HideItem();
            StartCoroutine(WaitAnimEnd(() =>
            {
                // Coming from LyMain, the layers are switched directly and LyMain is told it came
                // from here; from any other layer, EventCloseLayer(_lyMain) is used.
                if (_lastWin == WinID.LyMain)
                {
                    gameObject.SetActive(false);
                    _lyMain.SetData(WinID.LyLevels);
                    _lyMain.gameObject.SetActive(true);
                }
                else
                {
                    EventCloseLayer(_lyMain);
                }
                _lastWin = WinID.NoWin;
            }));
        }
        else
        {
            if (scr_levels.IsOnClickBtn) return;
            scr_levels.IsOnClickBtn = true;
            XMonoSingleton<AudioMgr>.Instance.SoundPlay("btn");
            scr_levels.HideItem();
            // Waits 0.1 s, the same delay ScrollView uses before it deactivates the hidden level
            // list.
            Invoke("showSections", 0.1f);
        }
    }

    IEnumerator WaitAnimEnd(System.Action nextAct)
    {
        yield return new WaitUntil(() => MyAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0);
        nextAct.Invoke();//动画结束后执行回调
    }

    public override void OnPressBack()
    {
        // Hardware back is ignored while the pass animation runs.
        if (UIManager.Instance.ShowPassAnim) return;
        OnClickBack();
    }

    public void ShowGuild(Transform parent)
    {
        // The guide is created once and reused. A reused guide keeps its first parent, and only
        // its scale, position and click trigger are reset.
        if (_howToPlay == null)
        {
            _howToPlay = Instantiate(ObjHowToPlay, parent);
        }
        _howToPlay.GetComponent<RectTransform>().localScale = new Vector3(0.7f, 0.7f, 1f);
        _howToPlay.GetComponent<RectTransform>().localPosition = new Vector3(142f, -950f, 0f);
        _howToPlay.GetComponent<Animator>().SetTrigger("click");
    }
}
