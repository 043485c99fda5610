/*
 * Update polls the left mouse button once per frame and reports the gesture through the two
 * delegates stored by RegistTouchFunc and RegistArrowTapFunc. _beganPos, _isTouching and
 * _isArrowSent carry one press across frames, and a delegate that was never registered is skipped.
 */
using System;
using UnityEngine;

/// <summary>
/// Turns a mouse press, drag and release into the registered callbacks: TouchBegan on the press,
/// one arrow in the drag's screen direction once it passes _minSwipe pixels, TouchFinished on the
/// release.
/// </summary>
public class TouchUtils : MonoBehaviour
{
    public float _minSwipe = 20f;
    protected Action<int, TouchBaseType, Vector3> _touchFunc;
    protected Action<TouchBaseType, ArrowType, Vector3> _arrowTapFunc;
    protected Vector3 _beganPos;
    protected bool _isTouching;
    protected bool _isArrowSent;

    public void RegistTouchFunc(Action<int, TouchBaseType, Vector3> func)
    {
        _touchFunc = func;
    }

    public void RegistArrowTapFunc(Action<TouchBaseType, ArrowType, Vector3> func)
    {
        _arrowTapFunc = func;
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            _isTouching = true;
            _isArrowSent = false;
            _beganPos = Input.mousePosition;
            if (_touchFunc != null) _touchFunc(0, TouchBaseType.TouchBegan, _beganPos);
        }
        if (_isTouching && !_isArrowSent)
        {
            Vector3 delta = Input.mousePosition - _beganPos;
            // Either axis alone reaching _minSwipe is enough: with the default 20, a drag of (15,
            // -22) passes on y.
            if (Mathf.Abs(delta.x) >= _minSwipe || Mathf.Abs(delta.y) >= _minSwipe)
            {
                _isArrowSent = true;
                // The larger axis decides, and a tie goes vertical: (-30, 10) gives Left, and
                // (-30, 30) gives Up.
                ArrowType arrow = Mathf.Abs(delta.x) > Mathf.Abs(delta.y)
                    ? (delta.x > 0 ? ArrowType.Right : ArrowType.Left)
                    : (delta.y > 0 ? ArrowType.Up : ArrowType.Down);
                if (_arrowTapFunc != null) _arrowTapFunc(TouchBaseType.TouchMove, arrow, Input.mousePosition);
            }
        }
        // With a positive _minSwipe, a press and release in the same frame sends TouchBegan and
        // then TouchFinished with no arrow, since the delta is still zero.
        if (_isTouching && Input.GetMouseButtonUp(0))
        {
            _isTouching = false;
            if (_touchFunc != null) _touchFunc(0, TouchBaseType.TouchFinished, Input.mousePosition);
        }
    }
}
