/*
 * Builds and recycles rows for either the episode list or a level list. A level list creates every
 * row at once, while the episode list keeps a window of the centre section and its two neighbours.
 * OnChangeValue grows that window as the content scrolls. A click hides all rows and reports the
 * index to CB_OnItemClick after a 0.1 s delay, then the view deactivates.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class ScrollView : MonoBehaviour
{
    public delegate void dgt_callback(int index);
    public dgt_callback CB_OnItemClick;
    public RectTransform trans_content;
    public ScrollItem obj_item;//内容item
    /// <summary>
    /// Starts with the template item itself, so the first PopItem reuses it rather than cloning.
    /// </summary>
    protected Queue<ScrollItem> ItemsPool;//item对象池
    /// <summary>
    /// Section rows by section index. The map is never cleared, so section rows are reused across
    /// ShowItem calls. Dictionary.Add throws on a duplicate key, which is why callers check
    /// ContainsKey before PopItem.
    /// </summary>
    private Dictionary<int, ScrollItem> _existSectionsIndex;
    /// <summary>
    /// -1 means no click is pending, so OnAnimHideItemFinished skips the callback.
    /// </summary>
    protected int _clickIndex = -1;
    [HideInInspector]
    public bool IsOnClickBtn;
    /// <summary>
    /// Centre section of the built window, and the content y at the last window shift.
    /// </summary>
    private int _initShowIndex;
    private float _initShowPosY;
    ItemType _curItemType;

    private void Awake()
    {
        ItemsPool = new Queue<ScrollItem>();
        obj_item.gameObject.SetActive(false);
        ItemsPool.Enqueue(obj_item);
        _existSectionsIndex = new Dictionary<int, ScrollItem>();
    }

    /// <summary>
    /// 从对象池中弹出item
    /// </summary>
    /// <returns></returns>
    public ScrollItem PopItem(int index)
    {
        ScrollItem item = null;
        if (ItemsPool.Count > 0)
        {
            item = ItemsPool.Dequeue();
        }
        else
        {
            item = Instantiate(obj_item, trans_content);
        }

        if (_curItemType == ItemType.SectionItem)
        {
            _existSectionsIndex.Add(index, item);
        }
        item.ItemIn(index);
        return item;
    }

    /// <summary>
    /// 显示item
    /// </summary>
    /// <param name="count">item的个数</param>
    public void ShowItem(int count, ItemType itemType)
    {
        IsOnClickBtn = false;
        // The extra 205.42 is added on top of the items' own height.
        trans_content.sizeDelta = new Vector2(trans_content.rect.width, obj_item.GetContentHeight(count)+ 205.42f);//设置scrollview里面的内容节点的高度
        _curItemType = itemType;
        
        if(_curItemType == ItemType.SectionItem)
        {
            //当前解锁的章节
            SectionsItem section = DataMgr.Instance.GetSectionsItem(DataMgr.Instance.GetUnlockSectionCount() - 1);

            //最后一个章节
            SectionsItem last_section = DataMgr.Instance.GetSectionsItem(DataMgr.Instance.SectionCount - 1);

            // Normally the view centres on the newest unlocked section. During a pass animation
            // (game not fully cleared) it centres one earlier, on the card that plays the crown
            // animation: with newest ID 4 the index is 2 instead of 3.
            if(UIManager.Instance.ShowPassAnim && last_section.END != DataMgr.Instance.GetCurrentLevelIndex())
            {
                _initShowIndex = section.ID -2;
            }
            else
            {
                _initShowIndex = section.ID - 1;
            }
            
            // Later sections sit higher, so a larger index lowers the content: height 6000 and
            // index 2 give 6000 - 2230 = 3770.
            _initShowPosY = trans_content.sizeDelta.y - 1115 * _initShowIndex;
            trans_content.anchoredPosition = new Vector3(trans_content.anchoredPosition.x, _initShowPosY, 0f);
            
            ShowSectionItems();
        }
        else
        {
            for (int i = 0; i < count; i++)
            {
                PopItem(i);
            }
        }
    }

    void ShowSectionItems()
    {
        // Rows that already exist are left alone, except during a pass animation, when ItemIn runs
        // again to replay their state animations.
        if(_existSectionsIndex.ContainsKey(_initShowIndex) == false)
        {
            PopItem(_initShowIndex);
        }
        else if (UIManager.Instance.ShowPassAnim)
        {
            _existSectionsIndex[_initShowIndex].ItemIn(_initShowIndex);
        }

        if (_initShowIndex - 1 >= 0)
        {
            if(!_existSectionsIndex.ContainsKey(_initShowIndex - 1))
            {
                PopItem(_initShowIndex - 1);
            }
            else if (UIManager.Instance.ShowPassAnim)
            {
                _existSectionsIndex[_initShowIndex - 1].ItemIn(_initShowIndex - 1);
            }
        }

        if (_initShowIndex + 1 <= DataMgr.Instance.SectionCount - 1)
        {
            if(!_existSectionsIndex.ContainsKey(_initShowIndex + 1))
            {
                PopItem(_initShowIndex + 1);
            }
            else if (UIManager.Instance.ShowPassAnim)
            {
                _existSectionsIndex[_initShowIndex + 1].ItemIn(_initShowIndex + 1);
            }

        }
    }
    /// <summary>
    /// 隐藏item
    /// </summary>
    public void HideItem()
    {
        _clickIndex = -1;
        // GetComponentsInChildren skips inactive objects by default, so only visible rows get
        // ItemOut.
        ScrollItem[] items = GetComponentsInChildren<ScrollItem>();
        foreach (var item in items)
        {
            item.ItemOut();
            // Section rows stay in _existSectionsIndex for reuse rather than going back to the
            // pool.
            if(_curItemType != ItemType.SectionItem) ItemsPool.Enqueue(item);
        }

        Invoke("OnAnimHideItemFinished", 0.1f);
    }

    //当item被点击 
    public void OnItemClick(int index)
    {
        HideItem();
        // Set after HideItem because HideItem resets _clickIndex to -1.
        _clickIndex = index;
    }

    /// <summary>
    /// 当scrollview关闭动画播放完毕
    /// </summary>
    protected void OnAnimHideItemFinished()
    {
        if(CB_OnItemClick != null && _clickIndex != -1)
        {
            CB_OnItemClick(_clickIndex);
        }
        gameObject.SetActive(false);
    }

    public void OnChangeValue(Vector2 obj)
    {
        if (_curItemType == ItemType.SectionItem)
        {
            float contentPosY = trans_content.anchoredPosition.y;
            // The window shifts only after 800 units of movement since the last shift. Lower
            // content means a higher section index. With 6 sections and index 3, scrolling down
            // 900 moves to index 4 and builds row 5 if it is missing. The clamps at SectionCount -
            // 2 and 1 keep a neighbour on each side within range.
            if (Mathf.Abs(_initShowPosY - contentPosY) >= 800)
            {
                if (_initShowPosY > contentPosY)
                {
                    if (_initShowIndex < DataMgr.Instance.SectionCount - 2)
                    {
                        _initShowIndex++;
                    }
                    if (!_existSectionsIndex.ContainsKey(_initShowIndex + 1))
                    {
                        if (_initShowIndex + 1 <= DataMgr.Instance.SectionCount - 1)
                        {
                            PopItem(_initShowIndex + 1);
                        }
                    }
                }
                else
                {
                    if (_initShowIndex > 1)
                    {
                        _initShowIndex--;
                    }
                    if (!_existSectionsIndex.ContainsKey(_initShowIndex - 1))
                    {
                        if (_initShowIndex - 1 >= 0)
                        {
                            PopItem(_initShowIndex - 1);
                        }
                    }
                }
                _initShowPosY = contentPosY;
            }
        }
    }
}
