/*
 * Base for one row of a ScrollView: it sizes the content, plays in and out animations, and sends
 * clicks to the owning view. Subclasses override ItemIn to fill the row and HasUnlock to allow
 * clicks.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollItem : MonoBehaviour
{
    public float ITEM_HEIGHT = 0;//item的高度
    public float ITEM_GAP = 0;//item之间的间距
    [HideInInspector]
    public int _listIndex;
    public Sprite sp_unlcok;
    public Sprite sp_locked;
    public Sprite sp_finished;
    public ScrollView _scrollView;//父对象
    public RectTransform _rTrans_me;
    public Animator _myAnimator;

    /// <summary>
    /// 返回item的总高度
    /// </summary>
    /// <param name="count"></param>
    /// <returns></returns>
    public virtual float GetContentHeight(int count)
    {
        // One slot per item plus a gap above and below: 5 items of height 100 with gap 10 give 5 ×
        // 110 + 20 = 570.
        return count * (ITEM_HEIGHT + ITEM_GAP)+ ITEM_GAP * 2;
    }

    /// <summary>
    /// Rows that keep this default never react to clicks.
    /// </summary>
    public virtual bool HasUnlock() { return false; }

    /// <summary>
    ///当item进入视野范围时处理 
    /// </summary>
    /// <param name="index"></param>
    public virtual void ItemIn(int index)
    {
        if(_myAnimator != null)
        {
            _myAnimator.enabled = true;
        }
        gameObject.SetActive(true);
    }

    /// <summary>
    /// 当item离开视野范围时处理
    /// </summary>
    public virtual void ItemOut()
    {
        if (_myAnimator != null)
        {
            _myAnimator.SetTrigger("out");
        }
    }

    /// <summary>
    /// 当item播放完关闭动画时的处理
    /// </summary>
    public void OnAnimOutFinished()
    {
        if (_myAnimator != null)
        {
            _myAnimator.enabled = false;
        }
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 当item被点击
    /// </summary>
    public void OnClickItem()
    {
        // The click lock lives on the shared ScrollView, so one click blocks all rows until
        // ShowItem clears it.
        if (HasUnlock())
        {
            if (_scrollView.IsOnClickBtn) return;
            _scrollView.IsOnClickBtn = true;
            XMonoSingleton<AudioMgr>.Instance.SoundPlay("btn");
            _scrollView.OnItemClick(_listIndex);
        }
    }
}
