/*
 * Drives a loading overlay shown while a rewarded video plays for another layer. Enabling the
 * overlay pauses the game and sets the game layer's IsNotBuy flag. ShowLoadingUi remembers the
 * requesting layer. DisableSelf hides the overlay and tells that layer the video was closed.
 * OnClickVideo ties these together: it marks the layer as watching, shows the overlay and routes
 * the SDK result to the layer's finish or close handler.
 */
using UnityEngine;
using UnityEngine.UI;

public class LyLoad : MonoBehaviour
{
    public LyCoins _lyCoins;
    public LyGame _lyGame;
    public LyMain _lyMain;
    protected GameObject obj_temp = null;
    protected XLayer layer_temp = null;
    bool IsOnClick = false;

    private void OnEnable()
    {
        _lyGame.IsNotBuy = true;
        
        Game.Instance.GamePause();
    }

    private void OnDisable()
    {
    }

    public void DisableSelf()
    {
        gameObject.SetActive(false);
        if (layer_temp != null)
        {
            layer_temp.OnCloseVideoEvent();
        }
    }

    protected void OnEvent(int type, string msg)
    {
    }

    private void IapBuyCallBack(string msg)
    {
    }

    private void UpdateData(bool isOnlyCoin, string bundleName, bool isDiamond = false)
    {
    }


    private void UpdateDataUI()
    {
        _lyGame.UIRefreshCoin();
        _lyMain.UpdateUI();
        _lyMain.LyPlant.UpdateCurrency();
    }

    public void OnShowNotice(int coins)
    {
        _lyCoins.ShowNotice(coins);
    }

    public void OnClickRemoveAd(GameObject obj)
    {
    }

    public void ShowLoadingUi(XLayer layer)
    {
        layer_temp = layer;
        gameObject.SetActive(true);
    }
    public void HideLoadingUi()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Plays the rewarded video of the layer's V_NODE (the v_ node named after it, as "getCoin" for
    /// v_getCoin) behind this overlay. A result that arrives after the overlay was closed by hand
    /// is dropped, since DisableSelf already cancelled the video.
    /// </summary>
    public void OnClickVideo(XLayer layer)
    {
        // A layer already waiting on a video ignores repeat clicks until its own handlers clear
        // _isWatchVideo.
        if (layer._isWatchVideo) return;
        layer._isWatchVideo = true;
        // Takes the first TGCOPSNode name that starts with v_ and ends with V_NODE, ignoring case.
        // Array.Find yields null when no name matches.
        string node = System.Array.Find(System.Enum.GetNames(typeof(TGCOPSNode)), n => n.StartsWith("v_") && n.EndsWith(layer.V_NODE, System.StringComparison.OrdinalIgnoreCase));
        ShowLoadingUi(layer);
        EldaRaSDK.AdVideoShow(node, (TGResultAdType success) =>
        {
            if (!gameObject.activeSelf) return;
            HideLoadingUi();
            if (success == TGResultAdType.success)
            {
                layer.OnVideoFinished();
            }
            else
            {
                layer.OnCloseVideoEvent();
            }
        });
    }
}
