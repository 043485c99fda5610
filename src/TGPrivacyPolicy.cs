/*
 * Drives a consent popup: Ok hides it, invokes the caller's callback, then records acceptance in
 * PlayerPrefs; the other buttons open external pages.
 */
using UnityEngine;

public class TGPrivacyPolicy : MonoBehaviour
{
    [HideInInspector]
    public System.Action closeFunc; // 回调函数，在“使用协议和隐私政策”弹窗关闭的时候触发回调函数
    public void OnClick_Ok()
    {
        gameObject.SetActive(false); // 关闭弹窗
        // closeFunc must be assigned beforehand, or this call throws and the acceptance flag is
        // never saved.
        closeFunc();// 执行回调函数
        PlayerPrefs.SetInt("PrivacyPolicy", 1);
    }

    public void OnClick_User()
    {
        EldaRaSDK.OPOpenTerms(); // 打开服务协议页面
    }

    public void OnClick_PrivacyPolicy()
    {
        EldaRaSDK.OPOpenPrivacy(); // 打开隐私政策页面
    }
}
