/*
 * Holds app-wide UI state and test switches on the root canvas. On Awake it decides whether the
 * CanvasScaler matches width or height, based on the screen shape. Each frame while the plant
 * layer is hidden, it adds CreatSpeed to the power count once per second. The test toggle handlers
 * copy a toggle's value only when IsTest is on, and force their flag off otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    #region 测试UI

    public bool IsTest = false;
    public GameObject TestMode;

    [HideInInspector]
    public bool IsOpenTestSkip = false;

    [HideInInspector]
    public bool IsClosePropBtns = false;

    [HideInInspector]
    public bool IsCloseFailedUI = false;

    #endregion

    protected static UIManager _instance = null;
    public static UIManager Instance
    {
        get
        {
            // Found in the scene on first use, then cached in the static field.
            if (_instance == null)
            {
                _instance = FindObjectOfType<UIManager>();
            }
            return _instance;
        }
    }
    public GameObject[] LandscapePrefabs; //加到 UIManager 上的节目预制                                 
    public LyPlant LyPlant;
    public LyLoad LyLoad;

    [HideInInspector] public bool IsFristEnterApp_MainUI;
    [HideInInspector] public bool IsFristEnterApp_GameUI;

    /// <summary>
    /// 是否显示通关动画
    /// </summary>
    [HideInInspector] public bool ShowPassAnim;

    /// <summary>
    /// 按秒钟产值
    /// </summary>
    [HideInInspector] public int CreatSpeed;

    /// <summary>
    /// 是否可以激活 Plant 里的植物种子
    /// </summary>
    [HideInInspector] public bool IsCanPlantSeed;

    [HideInInspector]
    public BuyType BuyType; //点击购买类型

    private void Awake()
    {
        Adapt();
    }

    private void Start()
    {
        TestMode.SetActive(IsTest);
    }

    private void Adapt()
    {
        CanvasScaler canvasScaler = transform.GetComponent<CanvasScaler>();
        float widthRate = canvasScaler.referenceResolution.x;
        float heihgtRate = canvasScaler.referenceResolution.y;
        float screenWidth = Screen.width;
        float screenHeight = Screen.height;
        float localScaleRate = 0.0f;
        float designResolutionRate = widthRate / heihgtRate;
        float screenResolutionRate = screenWidth / screenHeight;


        // A screen narrower than the design ratio sets a non-zero rate, which selects width
        // matching; otherwise height is matched. Example: a 9:16 reference on a 9:19.5 screen
        // gives 0.4615 < 0.5625, so width is matched.
        if (screenResolutionRate < designResolutionRate)
        {
            localScaleRate = designResolutionRate / screenResolutionRate;
        }
        if (localScaleRate == 0)
        {
            canvasScaler.matchWidthOrHeight = 1.0f;
        }
        else
        {
            canvasScaler.matchWidthOrHeight = 0.0f;
        }
    }

    /// <summary>
    /// 卸载离线动效
    /// </summary>
    public void UnloadOffLinePower()
    {
        // Stamps the offline start time once: only while it is still 0 and at least three sections
        // are unlocked.
        if (DataMgr.Instance.GetStartOffLineTime() == 0)
        {
            if (DataMgr.Instance.GetUnlockSectionCount() >= 3)
            {
                DataMgr.Instance.SetStartOffLineTime(Utility.GetTimeStamp().ToString());
                IsFristEnterApp_MainUI = false;
            }
        }
    }

    private float _grandTotal;
    private void Update()
    {
        if (!LyPlant.gameObject.activeSelf)
        {
            _grandTotal += Time.deltaTime;
            // The timer is reset to 0 rather than reduced by 1, so the excess is dropped: frames
            // of 0.6 and 0.5 seconds add CreatSpeed once and carry nothing over.
            if (_grandTotal >= 1f)
            {
                _grandTotal = 0;
                DataMgr.Instance.PowerCount += CreatSpeed;
            }
        }
    }

    /// <summary>
    /// 分享结果记录
    /// </summary>
    public void RecordShareSuccess(string node)
    {
        StartCoroutine(SendShareSuccess(node));
    }

    private IEnumerator SendShareSuccess(string node)
    {
        yield return new WaitForSeconds(3f);
    }

    #region 测试UI

    public void OnIsCloseFailedUI(Toggle tog)
    {
        if (IsTest == false)
        {
            IsCloseFailedUI = false;
        }
        else
        {
            IsCloseFailedUI = tog.isOn;
        }
    }

    public void OnIsClosePropBtns(Toggle tog)
    {
        if (IsTest == false)
        {
            IsClosePropBtns = false;
        }
        else
        {
            IsClosePropBtns = tog.isOn;
        }
    }

    public void OnIsOpenTestSkip(Toggle tog)
    {
        if (IsTest == false)
        {
            IsOpenTestSkip = false;
        }
        else
        {
            IsOpenTestSkip = tog.isOn;
        }
    }

    public void OnClickClearData()
    {
        // Removes every saved PlayerPrefs key, not only test data.
        PlayerPrefs.DeleteAll();
    }

    #endregion
}
