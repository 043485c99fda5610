/*
 * A simple layer whose close button and the back key both play the button sound and close it; the
 * follow button only plays the sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class lyClearance : XLayer
{
    /// <summary>
    /// 关闭层
    /// </summary>
    public void OnClickClose()
    {
        XMonoSingleton<AudioMgr>.Instance.SoundPlay("btn");
        EventCloseLayer();
    }

    public void OnClickFollow()
    {
        XMonoSingleton<AudioMgr>.Instance.SoundPlay("btn");
    }

    public override void OnPressBack()
    {
        OnClickClose();
    }
}
