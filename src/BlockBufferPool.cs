/*
 * Keeps two queues of reusable Block instances, one for regular tiles and one for gold, filled on
 * enable with inactive copies under _defaultParent. PopBlockInGame and PopBlockInFold take a tile
 * from the matching queue, or instantiate one when the queue is empty. They then attach its model
 * data, apply material and effects through SetBlockType and place it. Board placement turns cell
 * coordinates into offsets centred on the board, with a half-cell shift on even sizes, plus a
 * per-cell shift from Game. Recycle returns a tile to the queue matching its type and tears down
 * its hole spin or colour effect. The class also tracks one particle effect per "x_y" cell and the
 * colour-to-base material transitions, which SetAniCompleted can fast-forward.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class BlockBufferPool : MonoBehaviour {

	public int _poolSize;
    public int _goldPoolSize;
    public Block _prefeb;
    public Block _goldPrefeb;
	/// <summary>
	/// Indexed by block type minus one, so type 1 uses element 0; a type of 0 or above the array
	/// length throws.
	/// </summary>
	public Material[] _meterial;
	public Transform _defaultParent;

	public Transform _ballsParent;
	public Transform _foldParent;
	public Transform _ScreenshotParent;

    /// <summary>
    /// Keyed by cell id in the form "x_y", one effect object per cell.
    /// </summary>
    protected Dictionary<string, GameObject> _effectPool =new Dictionary<string, GameObject>();
    protected Queue<Block> _pool;
    protected Queue<Block> _goldPool;
    protected List<Sequence> _matTweenList = new List<Sequence>();
	/// <summary>
	/// Each enable builds fresh queues and fresh instances from the two prefabs.
	/// </summary>
	void OnEnable () {
		_pool = new Queue<Block> (_poolSize);
        _goldPool = new Queue<Block>(_goldPoolSize);
		for (int i = 0; i < _poolSize; i ++) {
			Block b = Object.Instantiate (_prefeb);
			b.transform.parent = _defaultParent;
			b.gameObject.SetActive (false);
			_pool.Enqueue (b);
		}
        for (int i = 0; i < _goldPoolSize; i++)
        {
            Block b = Object.Instantiate(_goldPrefeb);
            b.transform.parent = _defaultParent;
            b.gameObject.SetActive(false);
            _goldPool.Enqueue(b);
        }
	}

	public Block PopBlockInGame (BlockModel info, Vector2 frameSize, bool playAnimation = true, bool isScreenShot = false) {

        // Null only for a gold cell whose DataMgr gold value for this level and cell is not 0.
        Block b = CreatBlockByType(info);
        if (b == null)
        {
            Utility.Log("该block不存在！");
            return null;
        }
        b._isRemove = false;

        // A fresh BlockModel is built from the four fields, so later changes to the tile's info do
        // not reach the caller's model.
        BlockModel model = new BlockModel(info.x,info.y,info.type ,info.areaType);
        b.Info = model;

        if (info.type != (int)MUBlockType.Gold)
        {
            // When animating, the 0.7 s delay holds back the hole spin and effect until the tile's
            // entry has had time to start.
            SetBlockType(b, playAnimation ? 0.7f : 0);
        }
		ResetBlockInGame (b, frameSize, isScreenShot);

        // Gold scale is set after ResetBlockInGame because that call resets localScale to one.
        if (info.type == (int)MUBlockType.Gold)
        {
            b.transform.localScale = Vector3.one * Game.Instance._adaptGold * GameFrameAdaptation.Instance.ScaleProportion();
        }
		b.OnNewBlock(playAnimation);
		return b;
	}

	public Block PopBlockInFold (BlockModel info, Vector3 position, Transform parent = null) {
		Block b = null;
		// The fold path draws only from the regular queue and builds with _prefeb.
		if (_pool.Count > 0) {
			b = _pool.Dequeue ();
		} else {
			b = Object.Instantiate (_prefeb);
		}
		b._isRemove = false;

		// Unlike PopBlockInGame, the caller's model object is shared rather than copied.
		b.Info = info;
		SetBlockType (b, 0);
		// A null parent falls back to _foldParent.
		b.transform.parent = parent ?? _foldParent;
		b.transform.localScale = Vector3.one;
		b.transform.localEulerAngles = Vector3.zero;
		b.transform.position = position;
		b.gameObject.SetActive (true);

		b.OnNewBlock (false); //有闪动
        // Destroys any effect registered for this cell and prunes entries whose objects are gone.
        ClearUnUsedEffect(info.x + "_" + info.y);
		return b;
	}

	public void ResetBlockInGame (Block block, Vector2 frameSize, bool isScreenShot = false) {
		block.transform.parent = isScreenShot ? _ScreenshotParent : _ballsParent;
		block.transform.localScale = Vector3.one;
		block.transform.localEulerAngles = Vector3.zero;
		Vector2 center = frameSize / 2;
		// Centre the grid: for an even width 4, center.x = 2 and x = 0 gives 3.6 × (0.5 − 2) =
		// −5.4 while x = 3 gives +5.4; for an odd width 5, (int)2.5 = 2 and x = 2 lands at 0. The
		// y axis works the same way.
		Vector3 delta = new Vector3(frameSize.x % 2 == 0 ? Block._modelWidth * (block.Info.x + 0.5f - (int)center.x) : Block._modelWidth * (block.Info.x - (int)center.x), frameSize.y % 2 == 0 ? Block._modelWidth * (block.Info.y + 0.5f - (int)center.y) : Block._modelWidth * (block.Info.y - (int)center.y), 0);
		block.transform.localPosition = delta + Game.Instance.BlockShift(block.Info);
		block.gameObject.SetActive (true);
	}

    /// <summary>
    /// 重置颜色块的边框
    /// </summary>
    /// <param name="bInfo"></param>
    /// <param name="bBG"></param>
    /// <param name="frameSize"></param>
    public void ResetBlockBG(BlockModel bInfo,GameObject bBG, Vector2 frameSize)
    {
        bBG.transform.localScale = Vector3.one;
        bBG.transform.localEulerAngles = Vector3.zero;
        Vector2 center = frameSize / 2;
        // Same centring formula as ResetBlockInGame; both must change together or borders drift
        // from tiles.
        Vector3 delta = new Vector3(frameSize.x % 2 == 0 ? Block._modelWidth * (bInfo.x + 0.5f - (int)center.x) : Block._modelWidth * (bInfo.x - (int)center.x), frameSize.y % 2 == 0 ? Block._modelWidth * (bInfo.y + 0.5f - (int)center.y) : Block._modelWidth * (bInfo.y - (int)center.y), 0);
        bBG.transform.localPosition = delta + Game.Instance.BlockShift(bInfo);
        bBG.SetActive(true);
    }

	public void SetBlockType (Block block, float delayTime = 0) {
		block.GetComponentInChildren<MeshRenderer> ().material = _meterial [block.Info.type - 1];
		//如果是宝石 
		if (block.Info.type == (int)MUBlockType.Hole) {
			// The vortex spin and effect start after the entry delay, so they begin once the tile
			// appears; the delay belongs to the model, so recycling the tile first cancels it.
			DOVirtual.DelayedCall (delayTime, () => {
				HoleRotation(block);
                // The vortex effect is parented to the tile itself, while the spin turns only the
                // model.
                block._holeEffect = Game.Instance.AddParticalesEffect(
				    "prefabs/e_xuanwo", block.transform, Vector3.zero, false, 3);
			}).SetTarget(block._model.transform);
		}
		//如果是颜色块 必须重新摆放之后再添加
		if (block.Info.type == (int)MUBlockType.Color) {
            // An existing colour effect is reused rather than stacked.
            if (block._colorEffect == null)
            {
                block._colorEffect = Game.Instance.AddParticalesEffect(
                "prefabs/blockColor", block._model.transform, Vector3.zero, false, 3);
            }
		} else if (block._colorEffect != null) {
			Object.Destroy (block._colorEffect);
			block._colorEffect = null;
		}
	}

	public void SetBlockType(Transform go, int type){
		// Takes the MeshRenderer on the given transform itself, not on a child, using the same
		// type-minus-one index.
		go.GetComponent<MeshRenderer> ().material = _meterial [type - 1];
	}

	/// <summary>
	/// Needs an existing _colorEffect with children "colorBg" and "side". The first 0.4 s phase
	/// raises the overlay _Param from 0 to 1 while fading "side" out. A callback then destroys the
	/// effect, puts on the base material and runs _Param from 1 down to 0 over another 0.4 s.
	/// </summary>
	public void SetMaterialAnimation (Block block) {
		MeshRenderer mRender = block._model.GetComponent<MeshRenderer> ();
        SpriteRenderer colorRender = block._colorEffect.transform.Find("colorBg").GetComponent<SpriteRenderer>();
        SpriteRenderer side = block._colorEffect.transform.Find("side").GetComponent<SpriteRenderer>();
        Sequence _matTween = DOTween.Sequence ();
        _matTweenList.Add(_matTween);
		_matTween.Append(DOVirtual.Float(0, 1, 0.4f, (x) => {
            colorRender.material.SetFloat("_Param", x);
            // At x = 0.5 the border sprite is half transparent; at x = 1 it is gone.
            side.color = new Color(1, 1, 1, 1 - x);
        }));
       
        _matTween.AppendCallback (() => {
            colorRender.material.SetFloat("_Param",0);
            Object.Destroy (block._colorEffect);
			block._colorEffect = null;
			mRender.material = _meterial [block.Info.type - 1];
			mRender.material.SetFloat ("_Param", 1);

			_matTween = DOTween.Sequence ();
			_matTween.Append (DOVirtual.Float (1, 0, 0.4f, (x) => {
				mRender.material.SetFloat ("_Param", x);
			}));

			_matTween.AppendCallback (() => {
				_matTween = null;
			});
		});
	}

	/// <summary>
	/// Complete(true) jumps each tracked sequence to its end and fires its callbacks, so pending
	/// transitions finish at once; the list is then emptied.
	/// </summary>
	public void SetAniCompleted () {
        for (int i=0;i<_matTweenList.Count;i++)
        {
            if(_matTweenList[i]!=null)
                _matTweenList[i].Complete(true);
        }
        _matTweenList.Clear();
	}

	private void HoleRotation (Block block) {
		// Each 0.05 s step turns the model another −8 degrees and schedules the next, about 160
		// degrees a second, forever until the model's tweens are killed.
		block._model.transform.DOLocalRotate (block._model.transform.localEulerAngles - new Vector3 (0, 0, 8), 0.05f).OnComplete (() => {
			HoleRotation (block);
		});
	}

	private void RecyleHole (Block block) {
		// Kills every tween targeting the model transform: the endless spin and, through
		// SetTarget, a DelayedCall that has not fired yet.
		block._model.transform.DOKill ();
		Object.Destroy (block._holeEffect);
		// Puts back the resting 180-degree flip the spin disturbed.
		block._model.transform.localEulerAngles = new Vector3 (0, 0, 180);
	}

	public void Recycle (Block block) {
		if (block == null) {
			return;
		}
		block.transform.parent = _defaultParent;
		block.transform.localPosition = Vector3.zero;
		block.gameObject.SetActive (false);
        // Each tile goes back to the queue for its own type, so gold tiles are only ever reissued
        // as gold.
        if (block.Info.type != (int)MUBlockType.Gold)
        {
            _pool.Enqueue(block);
        }
        else if (block.Info.type == (int)MUBlockType.Gold)
        {
            _goldPool.Enqueue(block);
        }

		if (block.Info.type == (int)MUBlockType.Hole) {
			RecyleHole (block);
		}
		if (block.Info.type == (int)MUBlockType.Color && block._colorEffect != null) {
			Object.Destroy (block._colorEffect);
			block._colorEffect = null;
		}
	}

    /// <summary>
    /// 添加粒子效果到块对应对象池
    /// </summary>
    public void AddEffectPool(string posID ,GameObject go)
    {
        // A new effect for a cell replaces the old one, whose object is destroyed.
        if (_effectPool.ContainsKey(posID))
        {
            if (_effectPool[posID] != null)
            {
                Destroy(_effectPool[posID]);
            }
            _effectPool.Remove(posID);
        }
        _effectPool.Add(posID, go);
    }

    /// <summary>
    /// 清理无用的效果
    /// </summary>
    public void ClearUnUsedEffect(string posID)
    {
        if (_effectPool.Count <= 0)
        {
            return;
        }
        // Destroy takes effect at the end of the frame, so this entry still reads as alive in the
        // sweep below; a later call prunes it.
        if (_effectPool.ContainsKey(posID) && _effectPool[posID] != null)
        {
            Destroy(_effectPool[posID]);
        }

        // Keys are copied because removing from the dictionary while enumerating its Keys would
        // throw.
        List<string> keys = new List<string>(_effectPool.Keys);
        for (int i = 0; i < keys.Count; i++)
        {
            if (_effectPool[keys[i]] == null)
            {
                _effectPool.Remove(keys[i]);
            }
        }
    }


    private Block CreatBlockByType(BlockModel info)
    {
        Block b = null;
        if (info.type != (int)MUBlockType.Gold)
        {
            if (_pool.Count > 0)
            {
                b = _pool.Dequeue();
            }
            else
            {
                b = Object.Instantiate(_prefeb);
            }
        }
        else if (info.type == (int)MUBlockType.Gold && DataMgr.Instance.GetLevelMapGold(DataMgr.Instance.GetCurrentLevelIndex()+"_"+info.x+"_"+info.y) == 0)
        {
            if (_goldPool.Count > 0)
            {
                b = _goldPool.Dequeue();
            }
            else
            {
                b = Object.Instantiate(_goldPrefeb);
            }
            // Gold tiles and their first child are moved to layer 8.
            b.gameObject.layer = 8;
            b.transform.GetChild(0).gameObject.layer = 8;
        }
        return b;
    }
}
