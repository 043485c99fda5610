/*
 * Fits game-world objects to a UI frame rectangle by turning screen-pixel distances into world
 * units with a scale measured once from two reference transforms.
 */
using UnityEngine;

public class GameFrameAdaptation : XMonoSingleton<GameFrameAdaptation> {


	/// <summary>
	/// −1 means not yet measured; the first read of GameScaleInScreen computes it and keeps it.
	/// </summary>
	protected float _gameScaleInScreen = -1;
	public Camera _uiCamera;
	public Camera _gameCamera;
	public RectTransform _uiCanvas;
	public RectTransform _gameFrame;
    public Transform _adpTrans;

	protected float GameScaleInScreen {
		get {
			if(_gameScaleInScreen == -1) {
				Vector3 center = _gameCamera.WorldToScreenPoint(transform.position);
                Vector3 rigthBorder = _gameCamera.WorldToScreenPoint(_adpTrans.position);
				// Treats the gap to _adpTrans as 10 world units: a 500-pixel gap gives 50 pixels
				// per unit.
				_gameScaleInScreen = (rigthBorder.x - center.x) / 10.0f;
			}
			return _gameScaleInScreen;
		}
	}

	public void GameOBJPosition2Frame (Transform tran) {
		Vector3 canvasPos = _uiCamera.WorldToScreenPoint (_gameFrame.position);
		Vector3 originPos = _gameCamera.WorldToScreenPoint (tran.position);
		// Screen offset from the object to the frame, turned into world units; it becomes the new
		// x and y, and z is kept.
		Vector3 delta = (canvasPos - originPos) / GameScaleInScreen;
        

        tran.position = new Vector3 (delta.x, delta.y, tran.position.z);
	}		

	public void GameOBJScale2Frame (Transform trans, Vector2 currentSize) {
		// Screen pixels per canvas unit on each axis.
		Vector2 scaleRate = new Vector2 (Screen.width / _uiCanvas.rect.width, Screen.height / _uiCanvas.rect.height);
		Vector2 frameCanvasSize = new Vector2 (_gameFrame.rect.width * scaleRate.x, _gameFrame.rect.height * scaleRate.y) / GameScaleInScreen;
        
        Vector2 targetScale = new Vector2(frameCanvasSize.x / currentSize.x, frameCanvasSize.y / currentSize.y);
		// The smaller ratio wins so the object fits on both axes: targets (2, 1.5) give a uniform
		// scale of 1.5.
		if (targetScale.y > targetScale.x) {
			trans.localScale = Vector3.one * targetScale.x;
		} else {
			trans.localScale = Vector3.one * targetScale.y;
		}

	}

    /// <summary>
    /// 资源和转换上的比例
    /// </summary>
    /// <returns></returns>
    public float ScaleProportion()
    {

        // Ratio of the canvas's x scale to the fixed reference 0.06008.
        return _uiCanvas.transform.localScale.x / 0.06008f;
    }
    /// <summary>
    /// 根据摄像机比例来计算离墙距
    /// </summary>
    /// <returns></returns>
    public float PosProportion()
    {
        // Depth from game camera to this object's parent, divided by depth from UI camera to
        // canvas, taken as a positive value.
        return Mathf.Abs((_gameCamera.transform.position.z- transform.parent.position.z)/(_uiCamera.transform.position.z-_uiCanvas.transform.position.z));
    }
}
