/*
 * Runs the fold animation for a group of tiles and records each finished fold on a static stack
 * that every BlockFold instance shares. PlayAnimation stores the direction and fires the matching
 * animator trigger. The finish event then pushes a BlockFoldPath holding position, direction, tile
 * cells, type and the current _pathKey, and hands the tiles to Game. Undo pops entries, clones
 * this object at the recorded spot, re-creates the tiles inside it and plays the opposite trigger.
 * The clone is marked with direction −1, so its finish event reports a fold-back instead of
 * recording. ResetFold must run before the stack is first used, since it creates it.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using System.Collections;

public class BlockFold : MonoBehaviour
{
    public Animator _animator;
    [HideInInspector]
    public static BlockFoldPath _pathUndo;//移步
    [HideInInspector]
    public static Stack<BlockFoldPath> _pathQueue; //存储合成的棋移动的方向
    /// <summary>
    /// Entries pushed with the same key are undone together as one step.
    /// </summary>
    public static int _pathKey;
    protected int _currentDrc;

    /// <summary>
    /// Counts folds close together in time; reset 1.5 s after the last one by CancelCombo.
    /// </summary>
    private int continSlideTimes = 0; //现在合棋的次数
    private string curComboAudioName;
    private bool isCombo;
    private Coroutine cancelCombo; 

    public void ResetFold()
    {
        if (_pathQueue == null)
        {
            _pathQueue = new Stack<BlockFoldPath>(10);
        }
        else
        {
            _pathQueue.Clear();
        }
    }

    private Stack<BlockFoldPath> curBlockFoldPath;
    /// <summary>
    /// 删除容器中的棋子
    /// </summary>
    /// <param name="curblocks">当前的块</param>
    /// <param name="special_blocks">组合的块</param>
    public void ReMoveFold(List<int> curblocks,List<List<BlockModel>> special_blocks)
    {
        if (curBlockFoldPath == null)
        {
            curBlockFoldPath = new Stack<BlockFoldPath>(10);
        }
        else
        {
            curBlockFoldPath.Clear();
        }
        BlockFoldPath bf;
        List<List<BlockModel>> lb = new List<List<BlockModel>>();
        while (_pathQueue.Count > 0)
        {
            bf = _pathQueue.Pop();
            if (curblocks.Contains(bf.type))
            {
                curBlockFoldPath.Push(bf);
            }
            else
            {
                lb.Add(special_blocks[_pathQueue.Count]);//添加的为后添加的值后添加的值最先确定
            }
        }
        while (curBlockFoldPath.Count > 0)
        {
            _pathQueue.Push(curBlockFoldPath.Pop());
        }
        for (int i = 0; i < lb.Count; i++)
        {
            if (special_blocks.Contains(lb[i]))
            {
                special_blocks.Remove(lb[i]);
            }
        }
    }

    public void PlayAnimation(string id)
    {
        XMonoSingleton<AudioMgr>.Instance.SoundPlay("fold");
        // id must parse as an int; the same string is the animator trigger name.
        _currentDrc = int.Parse(id);
        _animator.SetTrigger(id);
    }

    public void EventFoldFinished()
    {
        XMonoSingleton<AudioMgr>.Instance.SoundPlay("folddown");
        if (XMonoSingleton<AudioMgr>.Instance._isOpenShake)
        {
            EldaRaSDK.UTVibrate(1);
        }
        _animator.StopPlayback();
        // −1 marks an undo clone: it reports the fold-back and is not recorded.
        if (_currentDrc == -1)
        {

            Game.Instance.OnFoldBackAnmFinished(GetComponentsInChildren<Block>());
            return;
        }

        BlockFoldPath path = new BlockFoldPath();
        path.direction = _currentDrc;
        path.position = transform.localPosition;
        path.a_index = new List<Vector2>();
        path.key = _pathKey;

        Block[] all = GetComponentsInChildren<Block>();
        // Type is taken from the first child, so at least one Block child is required.
        path.type = all[0].Info.type;
        foreach (Block item in all)
        {
            path.a_index.Add(new Vector2(item.Info.x,item.Info.y));
        }
        // Pushed before Game is told, so the stack already holds this fold when Game reacts.
        _pathQueue.Push(path);
        Game.Instance.OnFoldingUpAnimFinished(all);
        FinishState();
    }
    /// <summary>
    /// 游戏完全结束
    /// </summary>
    void FinishState()
    {
        // Only the instance named "BlockFold_0" reports the end state, so other fold instances
        // don't repeat the call.
        if (name == "BlockFold_0" )
        {
            Game.Instance.AnimationFinishState();
        }
    }

    public void ResetCombo()
    {
        continSlideTimes = 0;
    }

    /// <summary>
    /// The first fold plays nothing; the second within 1.5 s plays "combo1". The count is capped at
    /// 6, so the seventh fold onward plays "combo5". Each call restarts the 1.5 s reset timer.
    /// </summary>
    private void PlayComboAudio()
    {
        continSlideTimes++;
        if (cancelCombo != null)
        {
            StopCoroutine(cancelCombo);
        }
        if (continSlideTimes > 1)
        {
            if (continSlideTimes > 6)//合棋的次数大于 需要的特效数量
            {
                continSlideTimes = 6;
            }
            curComboAudioName = "combo" + (continSlideTimes - 1);
            XMonoSingleton<AudioMgr>.Instance.SoundPlay(curComboAudioName);
        }
        cancelCombo = StartCoroutine("CancelCombo");
    }

    IEnumerator CancelCombo()
    {
        yield return new WaitForSeconds(1.5f);
        continSlideTimes = 0;
    }


    public void EventFoldErrorFinished()
    {
        _animator.StopPlayback();
        Game.Instance.OnFoldingUpErrorAnimFinished(GetComponentsInChildren<Block>());
    }

    public void EventChangeDir()
    {
        Block[] blocks = GetComponentsInChildren<Block>();

        foreach (Block item in blocks)
        {
            var tile = item.gameObject;
            var angles = tile.transform.localEulerAngles;
            // Forces Z to 180 on every tile, the same resting flip used by Block.
            tile.transform.localEulerAngles = new Vector3(angles.x, angles.y, 180);
        }
    }

    public bool IsCanUndo()
    {
        return _pathQueue.Count != 0;
    }

    public bool IsCanReverse()
    {
        return _pathQueue.Count > 1;
    }

    /// <summary>
    /// Number of distinct keys, meaning the number of undo steps, not the number of entries.
    /// </summary>
    public static int GetQueueCount()
    {
        BlockFoldPath[] pa = _pathQueue.ToArray();
        List<int> li = new List<int>();
        for (int i = 0; i < pa.Length; i++)
        {
            if (!li.Contains(pa[i].key))
            {
                li.Add(pa[i].key);
            }
        }
        return li.Count;
    }

    public void OnUndo(float speed = 1f)
    {
        if (_pathQueue.Count == 0)
        {
            return;
        }
        ResetCombo();
        XMonoSingleton<AudioMgr>.Instance.SoundPlay("fold");

        // The first pass always pops; further passes continue while the top entry has the same key
        // as the one just popped. For keys [5, 5, 4] from top, two entries are undone.
        for (int i = 0; (i == 0) || (_pathUndo != null && _pathQueue.Count > 0 && _pathUndo.key == _pathQueue.Peek().key); i++)
        {
            _pathUndo = _pathQueue.Pop();
            Undo(speed);
            Game.Instance.RestoreSpecialBlock();
        }
    }
    private void Undo(float speed = 1f)
    {
        if (_pathUndo == null)
        {
            return;
        }

        // The clone carries its own Animator and BlockFold and sits under the same parent at the
        // recorded position.
        Transform oldFold = Instantiate(gameObject, transform.parent).transform;
        var oldAnimator = oldFold.GetComponent<Animator>();
        oldFold.localPosition = _pathUndo.position;

        Block[] blocks = Game.Instance.PopBlock(_pathUndo.a_index).ToArray();
        foreach (Block item in blocks)
        {
            item.transform.parent = oldFold;
        }

        oldAnimator.speed = speed;
        // Each recorded direction plays a different trigger: 1→"3", 2→"4", 3→"1", 4→"2".
        if (_pathUndo.direction == 1)//左
        {
            oldAnimator.SetTrigger("3");
        }
        else if (_pathUndo.direction == 2)//右
        {
            oldAnimator.SetTrigger("4");
        }
        else if (_pathUndo.direction == 3)//上
        {
            oldAnimator.SetTrigger("1");
        }
        else if (_pathUndo.direction == 4)//下
        {
            oldAnimator.SetTrigger("2");
        }
        oldFold.GetComponent<BlockFold>()._currentDrc = -1;
        // The clone is destroyed 2.5 s later whatever animator speed was passed in.
        DOVirtual.DelayedCall(2.5f, () =>
        {
            Destroy(oldFold.gameObject);
        });
    }

}

/// <summary>
/// One recorded fold: where it happened, its direction, the cells of its tiles, their type and its
/// undo-group key.
/// </summary>
public class BlockFoldPath
{
    public Vector3 position;
    public int key;
    public List<Vector2> a_index;
    public int direction;
    public int type;
}
