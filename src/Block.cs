/*
 * A board tile that plays a staggered entry animation, then sits still or, for gold tiles, bobs in
 * place until collected. OnNewBlock hides the model and schedules the animator "in" trigger after
 * a random delay. OnBlockInAnimFinished then turns the animator off and resets the model
 * transform. PlayRemoveAnim gives a non-gold tile a random launch velocity that FixedUpdate
 * integrates under gravity while spinning it. Gold tiles skip that path: PlayOutGoldAnim stops
 * their bob and returns them to the shared pool on Game.Instance.
 */
using DG.Tweening;
using UnityEngine;

public class Block : MonoBehaviour
{
    /// <summary>
    /// Grid pitch in local units; the pool and hint code multiply cell offsets by it, so
    /// neighbouring cells sit 3.6 apart.
    /// </summary>
    public const float _modelWidth = 3.6f;

    /// <summary>
    /// Degrees per second around Z, scaled by fixedDeltaTime each step, so a removed tile turns 600
    /// degrees a second in the negative direction.
    /// </summary>
    protected float _rotationSpeed = -600.0f;
    /// <summary>
    /// Downward acceleration: vertical speed added is this times elapsed time, so after 0.5 s the
    /// tile gains -15 units/s on top of its launch speed.
    /// </summary>
    protected float _gritySpeed = -30.0f;
    /// <summary>
    /// Bounds for the random launch velocity: x in [-6, 6], y in [0, 6], so tiles never start
    /// moving downward.
    /// </summary>
    protected Vector2 _maxSpeed = new Vector2(6.0f, 6.0f);
    protected bool _isStartRotation;
    protected float _passedTime;
    protected Vector3 _startSpeed;

    public bool _isRemove = false;

    public GameObject _model;
    public GameObject _holeEffect;
    public GameObject _colorEffect;

    private Sequence jumpSequence;
    private Tween goldJump;
    private Tween goldRotate;

    protected Animator _animator;
    protected BlockModel _blockInfo;
    /// <summary>
    /// Cached on first read so GetComponent runs once per tile.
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

    /// <summary>
    /// 关卡块信息
    /// </summary>
    public BlockModel Info
    {
        get { return _blockInfo; }
        set { _blockInfo = value; }
    }

    /// <summary>
    /// 处理新的块
    /// </summary>
    /// <param name="isPlayAnim">是否播放新块入场动画</param>
    public void OnNewBlock(bool isPlayAnim)
    {
        // Pooled tiles are reused, so a fall left over from a previous removal must be stopped
        // before the tile shows again.
        _isStartRotation = false;
        if (isPlayAnim)
        {
            // Hidden so the tile is not seen at rest before its staggered entry starts.
            _model.SetActive(false);
            // The random delay keeps tiles from all entering on the same frame; Invoke finds the
            // method by name, so renaming PlayInAnimLater breaks this without a compile error.
            Invoke("PlayInAnimLater", UnityEngine.Random.Range(0.001f, 0.35f));
        }
    }

    public void PlayInAnimLater()
    {
        MyAnimator.enabled = true;
        MyAnimator.SetTrigger("in");
    }
    /// <summary>
    /// 入场动画结束调用
    /// </summary>
    public void OnBlockInAnimFinished()
    {
        _isRemove = false;
        // Turning the animator off before the writes below keeps it from overriding the transform
        // values set manually.
        MyAnimator.enabled = false;
        _model.transform.localPosition = Vector3.zero;
        _model.transform.localScale = Vector3.one;
        if(_blockInfo.type != (int)MUBlockType.Gold)
        {
            // Regular tiles rest with the model flipped 180 degrees on Z; the pool's hole
            // recycling restores the same angle.
            _model.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 180.0f);
        }
        else
        {
            // Yoyo loop with -1 repeats forever until PlayOutGoldAnim kills it.
            goldJump = transform.DOLocalMoveZ(-0.25f, 1f).SetLoops(-1,LoopType.Yoyo);
            goldJump.Play();          
        }

    }

    public void PlayOutGoldAnim()
    {
        // Stopping the endless bob first keeps the tween from moving a tile that is back in the
        // pool.
        goldJump.Kill();
        PlayOutGoldAnimLater();
    }
    private void PlayOutGoldAnimLater()
    {
        Game.Instance._blocksPool.Recycle(this);
    }

    public void PlayRemoveAnim()
    {
        // Gold tiles never fly off; they leave only through PlayOutGoldAnim.
        if (_blockInfo.type == (int)MUBlockType.Gold) return;
        _isRemove = true;
        _passedTime = 0.0f;
        // For example, a roll of (-3, 4) sends the tile up-left; gravity reverses its climb after
        // 4/30 ≈ 0.13 s.
        _startSpeed = new Vector3(Random.Range(-_maxSpeed.x, _maxSpeed.x), Random.Range(0.0f, _maxSpeed.y), 0.0f);
        _isStartRotation = true;
    }

    public void PlayHappyAnim()
    {
        // Random delay up to 0.5 s staggers the celebration across tiles; Invoke again depends on
        // the method name.
        Invoke("PlayHappyAnimLater", Random.Range(0.001f, 0.5f));
    }
    public void PlayHappyAnimLater()
    {
        MyAnimator.enabled = true;
        MyAnimator.SetTrigger("happy");
    }

    private void FixedUpdate()
    {
        if (_isStartRotation)
        {
            _passedTime += Time.fixedDeltaTime;
            // Explicit integration: velocity = launch speed + (0, gravity × elapsed), added to
            // position once per fixed step.
            float curSpeedY = _gritySpeed * _passedTime;
            transform.position += (_startSpeed + new Vector3(0.0f, curSpeedY, 0.0f)) * Time.fixedDeltaTime;
            transform.eulerAngles += new Vector3(0.0f, 0.0f, _rotationSpeed) * Time.fixedDeltaTime;
        }
    }
}
