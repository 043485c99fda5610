/*
 * Base for UI layers driven by an Animator with "in" and "out" triggers. EventEnterLayer activates
 * the object and fires "in"; EventCloseLayer remembers an optional next layer and fires "out".
 * OnAnimCloseFinish then disables the Animator, hides the object and enters the next layer,
 * chaining screens. Escape pressed in any frame goes to the overridable OnPressBack.
 */
using UnityEngine;

public class XLayer : MonoBehaviour
{
    protected XLayer _nextLayer;
    protected Animator _animator;

    void Update()
    {
        // Each active layer checks Escape in its own Update, so when several are active, every one
        // of them gets OnPressBack in the same frame.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnPressBack();
        }
    }

    /// <summary>
    /// Fetches the Animator on first use; the methods here assume the GameObject has one.
    /// </summary>
    protected Animator MyAnimator
    {
        get
        {
            if (_animator == null)
            {
                _animator = GetComponent<Animator>();
            }
            return _animator;
        }
    }

    public void PlayAnimation(string name)
    {
        MyAnimator.enabled = true;
        MyAnimator.SetTrigger(name);
    }

    public void OnAnimEnd()
    {
        MyAnimator.enabled = false;
    }

    public virtual void InitSize()
    {
        return;
    }

    public virtual void EventEnterLayer()
    {
        // Entering sets _isWatchVideo to true; nothing in this class clears it.
        _isWatchVideo = true;
        gameObject.SetActive(true);
        MyAnimator.enabled = true;
        MyAnimator.SetTrigger("in");
    }

    public virtual void EventCloseLayer(XLayer layer = null)
    {
        // Reset on every close; calling with no argument stores null, so the layer only hides.
        _nextLayer = layer;
        MyAnimator.enabled = true;
        MyAnimator.SetTrigger("out");
    }
        
    public virtual void OnAnimEnterFinish()
    {
        MyAnimator.enabled = false;
    }

    public virtual void OnAnimCloseFinish()
    {
        MyAnimator.StopPlayback();
        MyAnimator.enabled = false;
        gameObject.SetActive(false);
        if (_nextLayer != null)
        {
            // The next layer enters only after this one has been deactivated.
            _nextLayer.EventEnterLayer();
        }
        return;
    }

    public virtual void OnPressBack()
    {

    }

    public virtual void OnVideoFinished()
    {
        _isVideoFinish = true;
    }

    public virtual void OnCloseVideoEvent()
    {

    }

    public virtual void OnWatchVideoBefore()
    {

    }

    #region 评分和分享
    public virtual bool getCanShowRateType(string type)
    {
        return false;
    }

    public virtual bool getCanShowVideoType(string type)
    {
        return false;
    }
    #endregion

    [HideInInspector]
    public string V_NODE;
    [HideInInspector]
    public bool _isWatchVideo;
    [HideInInspector]
    public bool _isVideoFinish;
}
