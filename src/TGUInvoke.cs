/*
 * Routes game requests to EldaRaSDK.Invoke by TInternalCode, with an editor path that needs no
 * device. In the editor, analytics are only logged, ad availability is always true, and ad,
 * purchase and restore calls fire EldaRaSDK.CallBack directly with the same codes, so TGUCallback
 * listeners see the same sequence as on a device. Online config values arrive as {key=value} lists
 * read with TGUtil.ParseDic.
 */
using UnityEngine;

/// <summary>
/// 统一管理调用，屏蔽sdkdemo 涉及的方法
/// </summary>
public class TGUInvoke
{
    private static TGUInvoke _instance;
    public static TGUInvoke Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TGUInvoke();
            }
            return _instance;
        }
    }

    private TGUInvoke()
    {

    }

    public string GetOnlineConfig(string key)
    {
        // Returns the raw config text for key, unparsed.
        return EldaRaSDK.Invoke(TInternalCode.UT_GET_ONLINE_CONFIG, key);
    }
    /// <summary>
    /// A null config or key, or a key absent from the list, gives defaultV; e.g. a config of
    /// {a=1},{b=x} with key b returns "x".
    /// </summary>
    public string GetOnLineString(string config, string key, string defaultV)
    {
        if (config == null || key == null)
        {
            return defaultV;
        }
        var result = EldaRaSDK.Invoke(TInternalCode.UT_GET_ONLINE_CONFIG, config);
        var dic = TGUtil.Instance.ParseDic(result);
        if (dic.ContainsKey(key))
        {
            return dic[key];
        }
        return defaultV;
    }

    public float GetOnLineFloat(string config, string key, float defaultV)
    {
        if (config == null || key == null)
        {
            return defaultV;
        }
        var result = EldaRaSDK.Invoke(TInternalCode.UT_GET_ONLINE_CONFIG, config);
        var dic = TGUtil.Instance.ParseDic(result);
        if (dic.ContainsKey(key))
        {
            float dele;
            // Config values write decimals with a dot, whatever the device's culture.
            if (!float.TryParse(dic[key], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out dele))
            {
                // An unparseable value logs a warning and falls back to defaultV rather than 0.
                TGLog.Log_Warning(" 无法转换！ ");
                return defaultV;
            }
            return dele;
        }
        return defaultV;
    }

    public void _GaEvent(string msg)
    {
        // In the editor, analytics go only to TGLog's Event tag, which needs its own debug gates
        // to show.
        if (TGUtil.Instance.IsEditor())
        {
            TGLog.Log_Event(msg);
        }
        else
        {
            // On a device the event is only forwarded; no local log is written.
            EldaRaSDK.Invoke(TInternalCode.GA_EVENT, msg);
        }
    }

    public void _GaAdjustEvent(string msg)
    {
        if (TGUtil.Instance.IsEditor())
        {
            TGLog.Log_Event(" Adjust Token = "+ msg);
        }
        else
        {
            EldaRaSDK.Invoke(TInternalCode.GA_ADJUST_EVENT, msg);
        }
    }

    public void _GaFirebaseEvent(string msg)
    {
        if (TGUtil.Instance.IsEditor())
        {
            TGLog.Log_Event(" Firebase Name = "+ msg);
        }
        else
        {
            EldaRaSDK.Invoke(TInternalCode.GA_FIREBASE_EVENT, msg);
        }
    }

    public bool _HasNAd(string node)
    {
        if (TGUtil.Instance.IsEditor())
        {
            return true;
        }
        // Only the exact reply "true" counts as available.
        if (!EldaRaSDK.Invoke(TInternalCode.AD_N_HAS, node).Equals("true"))
        {
            return false; 
        }
        return true;
    }
    public void _AdNgsShow(string node)
    {
        if (TGUtil.Instance.IsEditor())
        {
            // The null checks skip the call when no one has subscribed; listeners get "show" then
            // "success" synchronously, inside this call, and node is ignored.
            if (EldaRaSDK.CallBack != null)
            {
                EldaRaSDK.CallBack(TInternalCode.AD_N_SHOW, "show");
            }
            if (EldaRaSDK.CallBack != null)
            {
                EldaRaSDK.CallBack(TInternalCode.AD_N_SHOW, "success");
            }
        }
        else
        {
            EldaRaSDK.Invoke(TInternalCode.AD_N_SHOW, node);
        }
    }
    public void _AdSplashShow(string node)
    {
        if (TGUtil.Instance.IsEditor())
        {
            // The splash and video editor paths follow the same show-then-success pattern with
            // their own codes.
            if (EldaRaSDK.CallBack != null)
            {
                EldaRaSDK.CallBack(TInternalCode.AD_SPLASH_SHOW, "show");
            }
            if (EldaRaSDK.CallBack != null)
            {
                EldaRaSDK.CallBack(TInternalCode.AD_SPLASH_SHOW, "success");
            }
        }
        else
        {
            EldaRaSDK.Invoke(TInternalCode.AD_SPLASH_SHOW, node);
        }
    }

    public bool _HasVideoAd(string node)
    {
        if (TGUtil.Instance.IsEditor())
        {
            return true;
        }
        if (!EldaRaSDK.Invoke(TInternalCode.AD_V_HAS, node).Equals("true"))
        {
            return false;
        }
        return true;
    }
    public void _AdVideoShow(string node)
    {
        if (TGUtil.Instance.IsEditor())
        {
            if (EldaRaSDK.CallBack != null)
            {
                EldaRaSDK.CallBack(TInternalCode.AD_V_SHOW, "show");
            }
            if (EldaRaSDK.CallBack != null)
            {
                EldaRaSDK.CallBack(TInternalCode.AD_V_SHOW, "success");
            }
        }
        else
        {
            EldaRaSDK.Invoke(TInternalCode.AD_V_SHOW, node);
        }
    }
   
    public void _IapBuy(string msg)
    {
        if (TGUtil.Instance.IsEditor())
        {
            if (EldaRaSDK.CallBack != null)
            {
                // The editor reports a successful purchase as "true" without any store; msg is not
                // used.
                EldaRaSDK.CallBack(TInternalCode.IAP_BUY, "true");
            }
        }
        else
        {
            EldaRaSDK.Invoke(TInternalCode.IAP_BUY, msg);
        }
    }
    public void _IapRestore()
    {
        if (TGUtil.Instance.IsEditor())
        {
            if (EldaRaSDK.CallBack != null)
            {
                // Restore in the editor only echoes the restore code to listeners.
                EldaRaSDK.CallBack(TInternalCode.IAP_RESTORE, "");
            }
        }
        else
        {
            EldaRaSDK.Invoke(TInternalCode.IAP_RESTORE, "");
        }
    }
}
