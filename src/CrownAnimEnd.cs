/*
 * Keeps the effect handed in by the pass panel at the crown's origin, and when AnimEnd runs it
 * calls PlayEffect(3f) on it and vibrates if shaking is on.
 */
using UnityEngine;

public class CrownAnimEnd : MonoBehaviour
{
    AutoRemove _effect;

    public void Set_Effect(AutoRemove effect)
    {
        _effect = effect;
        _effect.transform.SetParent(transform);
        _effect.transform.localPosition = Vector3.zero;
    }

    public void AnimEnd()
    {
        if (_effect != null)
        {
            _effect.PlayEffect(3f);
        }

        if (XMonoSingleton<AudioMgr>.Instance._isOpenShake)
        {
            EldaRaSDK.UTVibrate(TVibParam.SUCCESS);
        }
    }
}
