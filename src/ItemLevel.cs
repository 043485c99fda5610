/*
 * Lays out one level button in a three-column grid and picks its sprite from the level's place
 * relative to the unlocked level.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemLevel : ScrollItem
{
    public TxShadow _levels;
    public Image _imgStatus;
    public static int SECTION_INDEX = 0; //当前那个 section 的值

    public override float GetContentHeight(int count)
    {
        int line = count / 3;
        return (ITEM_HEIGHT + ITEM_GAP) * line + 220 + ITEM_HEIGHT; //头部+底部
    }

    public override void ItemIn(int index) //ID和段位ID对齐
    {
        SectionsItem item = DataMgr.Instance.GetSectionsItem(SECTION_INDEX);
        // Example: with START 10, grid index 0 becomes level index 9 and is labelled 10.
        _listIndex = index + item.START - 1; //关卡的Index - 1
        //设置坐标
        int cline = index % 3;
        int rank = index / 3;
        _rTrans_me.localScale = Vector3.one;
        // Columns map to -1, 0 and 1, so each row is centred; index 4 sits at x 0, one row below
        // the 220 header.
        _rTrans_me.localPosition = new Vector3((ITEM_HEIGHT + ITEM_GAP) * (cline - 1), -220 - (ITEM_HEIGHT + ITEM_GAP) * rank, 0);
        //设置UI
        _levels.text = (_listIndex + 1).ToString();
        int UnlIndex = DataMgr.Instance.GetUnLockLevelsIndex();//第几个已解锁
        // Levels before the unlocked index show the finished sprite, levels after it show locked,
        // and the unlocked level itself shows the unlock sprite.
        if (_listIndex < UnlIndex)
        {
            _imgStatus.sprite = sp_finished;
        }
        else if (_listIndex > UnlIndex)
        {
            _imgStatus.sprite = sp_locked;
        }
        else
        {
            _imgStatus.sprite = sp_unlcok;
        }
        _imgStatus.GetComponent<RectTransform>().sizeDelta = _imgStatus.sprite.rect.size;

        base.ItemIn(index);
        if (_myAnimator != null)
        {
            _myAnimator.SetTrigger("in");
        }
    }

    public override bool HasUnlock()
    {
        return _listIndex <= DataMgr.Instance.GetUnLockLevelsIndex();
    }
}
