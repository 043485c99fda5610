/*
 * Works out which tile types the level's result needs more of than the board holds, and marks
 * their target cells with hint sprites. Reset counts tiles per type in the level's blocks and in
 * its result. Each type present in both, with a larger result count, goes into _hitList.
 * CreateHint takes the first remaining type and places a sprite at each result cell of that type,
 * using the same centred grid formula as the tile pool. Objects tagged "hint" are destroyed on
 * each reset or removal.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlockHint : MonoBehaviour
{
    //hint block
    public GameObject _Obj_hint;

    public Transform _parent_hint;

    protected LevelModel _currentLevel;
    /// <summary>
    /// Types still waiting for a hint, in the order they were added.
    /// </summary>
    protected List<int> _hitList; //对应的块组合

    //移除提示
    public void RemoveHint()
    {
        // Clears pending types and destroys every object tagged "hint" in the scene.
        _hitList = new List<int>();
        // hint
        var hints = GameObject.FindGameObjectsWithTag("hint");
        foreach (var hint in hints)
        {
            Destroy(hint);
        }
    }
    /// <summary>
    /// 重置提示
    /// </summary>
    public void Reset(LevelModel config)
    {
        _hitList = new List<int>();
        _currentLevel = config;
        // hint
        var hints = GameObject.FindGameObjectsWithTag("hint");
        foreach (var hint in hints)
        {
            Destroy(hint);
        }
        //块对应的数量
       Dictionary<int, int> blockType = new Dictionary<int, int>();

        Dictionary<int, int> resultType = new Dictionary<int, int>();
        // Count tiles per type on the board, then in the target result.
        foreach (BlockModel item in _currentLevel.blocks)
        {
            if (blockType.ContainsKey(item.type))
            {
                blockType[item.type]++;
            }
            else
            {
                blockType.Add(item.type, 1);
            }
        }
        foreach (BlockModel item in _currentLevel.result)
        {
            if (resultType.ContainsKey(item.type))
            {
                resultType[item.type]++;
            }
            else
            {
                resultType.Add(item.type, 1);
            }
        }
        //结果集的key对比块的key
        foreach (int rt in resultType.Keys)
        {
            if (blockType.ContainsKey(rt))
            {
                // For example, 2 board tiles of type 3 against 4 in the result puts type 3 on the
                // list; a result type missing from the board is skipped.
                if (resultType[rt] > blockType[rt]) //如果结果块数量大于块数量
                {
                    _hitList.Add(rt);
                }
            }
        }
    }

    public bool IsCanHint()
    {
        return _hitList.Count > 0;
    }

    public bool IsCanSolve()
    {
        // True only when two or more types are still pending.
        return _hitList.Count > 1;
    }

    /// <summary>
    /// 创建提示
    /// </summary>
    /// <param name="noHitBlockType">不能提示的棋子类型 例如大于n的棋子不再提示</param>
    public void CreateHint(List<int> noHitBlockType)
    {
        // Excluded types are dropped for good, until the next Reset.
        foreach (var noit in noHitBlockType)
        {
            if (_hitList.Contains(noit))
            {
                _hitList.Remove(noit);
            }
        }
        if (_hitList.Count == 0)
        {
            return;
        }

        XMonoSingleton<AudioMgr>.Instance.SoundPlay("hint");
        // The first pending type is consumed, so repeated calls walk through the list.
        int type = _hitList[0];
        _hitList.RemoveAt(0);

        List<BlockModel> bs = new List<BlockModel>();//需要提示的组合的列表

        foreach (BlockModel item in _currentLevel.result)
        {
            if (item.type == type)
            {
                bs.Add(item);
            }
        }

        Vector2 boardSize = new Vector2(_currentLevel.width, _currentLevel.height);

        foreach (BlockModel item in bs)
        {
            GameObject hint = Instantiate(_Obj_hint);
            // The sprite path is looked up by the result cell's type.
            hint.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(resource.c_path_blockTexture[item.type]);
            hint.transform.parent = _parent_hint;
            hint.transform.localScale = Vector3.one;
            hint.transform.localEulerAngles = Vector3.zero;
            Vector2 center = boardSize / 2;
            // Same centring as board tiles: on an even size cells are shifted half a pitch, on an
            // odd size the middle cell lands at 0.
            Vector3 delta = new Vector3(boardSize.x % 2 == 0 ? Block._modelWidth * (item.x + 0.5f - (int)center.x) : Block._modelWidth * (item.x - (int)center.x), boardSize.y % 2 == 0 ? Block._modelWidth * (item.y + 0.5f - (int)center.y) : Block._modelWidth * (item.y - (int)center.y), 0);
            hint.transform.localPosition = delta + Game.Instance.HintBlockShift(item.x, item.y);

        }
    }

    public void CreateAllHint(List<int> noHitBlockType)
    {
        // Each CreateHint either empties the list through exclusions or removes one type, so the
        // loop ends.
        while (IsCanHint())
        {
            CreateHint(noHitBlockType);
        }
    }
}
