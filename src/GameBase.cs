/*
 * Base MonoBehaviour for a game screen. Start calls the overridable GameInit, and the lifecycle
 * methods set GAME_PLAYING; GameStart and GameReplay also record a start time in seconds, which
 * GetCostTime measures from. PlayAnim and OnAnimEnd each start a coroutine that waits until layer
 * 0 of the Animator reaches the end of its current state, then fires a trigger or disables the
 * Animator.
 */
using System;
using System.Collections;
using UnityEngine;

public class GameBase : MonoBehaviour
{
    /// <summary>
    /// 是否在玩游戏
    /// </summary>
    [HideInInspector]
    public bool GAME_PLAYING;
    /// <summary>
    /// 动画播放器
    /// </summary>
    [HideInInspector]
    public Animator _animator;

    void Start()
    {
        GameInit();
    }

    /// <summary>
    /// 返回当前过了多少时间
    /// </summary>
    public int GetCostTime()
    {
        // Whole seconds since the last GameStart or GameReplay; before either, _startTime is -1,
        // so the result is the current epoch seconds plus one.
        return int.Parse((Utility.GetTimeStamp() - _startTime) + "");
    }

    /// <summary>
    /// 播放动画
    /// </summary>
    /// <param name="name">动画名字 / 动画触发器</param>
    public void PlayAnim(string name)
    {
        if (_animator == null)
        {
            _animator = GetComponent<Animator>();
        }
        animName = name;
        // The trigger is set only after the current state finishes; animName is a single field, so
        // a second PlayAnim before then makes both waits fire the later name.
        StartCoroutine(WaitAnimEnd(StartPlayAnim));
    }


    /// <summary>
    /// 播放动画结束,调用这个方法
    /// </summary>
    public void OnAnimEnd()
    {
        // Relies on _animator having been set already; in this class it is only fetched in
        // PlayAnim.
        StartCoroutine(WaitAnimEnd(AnimFinish));
    }

    void StartPlayAnim()
    {
        _animator.enabled = true;
        _animator.SetTrigger(animName);
    }

    void AnimFinish()
    {
        _animator.enabled = false;
    }

    WaitUntil WaitAnimFinish;
    IEnumerator WaitAnimEnd(Action act)
    {
        if (WaitAnimFinish == null)
        {
            // One WaitUntil is created and then reused for every wait; it polls the parameterless
            // WaitAnimEnd each frame.
            WaitAnimFinish = new WaitUntil(WaitAnimEnd);
        }
        yield return WaitAnimFinish;
        act();
    }

    string animName;
    bool WaitAnimEnd()
    {
        // normalizedTime counts completed loops in its integer part, so a looping state also
        // passes after its first full cycle.
        return _animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1;
    }

    #region 游戏基本方法
    public virtual void GameInit()
    {
    }

    /// <summary>
    /// 游戏开始
    /// </summary>
    public virtual void GameStart()
    {
        GAME_PLAYING = true;
        //开始计时
        _startTime = Utility.GetTimeStamp();
        PlayAnim("in");
    }

    /// <summary>
    /// 重玩游戏
    /// </summary>
    public virtual void GameReplay()
    {
        GAME_PLAYING = true;
        //开始计时
        _startTime = Utility.GetTimeStamp();
    }

    /// <summary>
    /// 游戏继续
    /// </summary>
    public virtual void GameResume()
    {
        GAME_PLAYING = true;
    }

    /// <summary>
    /// 暂停游戏
    /// </summary>
    public virtual void GamePause()
    {
        GAME_PLAYING = false;
    }

    /// <summary>
    /// 退出游戏
    /// </summary>
    public virtual void GameExit()
    {
        GAME_PLAYING = false;
        PlayAnim("out");
    }

    /// <summary>
    /// 游戏结束
    /// </summary>
    /// <param name="isSuccess">当前游戏是否元素全部消失</param>
    public virtual void GameOver(bool isSuccess)
    {
        GAME_PLAYING = false;
    }
    #endregion

    protected long _startTime = -1;
}
