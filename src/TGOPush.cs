/*
 * Wraps the native push-notification calls of EldaRaSDK and routes their results back to one-shot
 * callbacks. Each request invokes the SDK with an internal code and registers the caller's
 * callback under that same code. When the SDK raises CallBack with a matching code, Send runs the
 * callback once and forgets it. Only one callback is held per code, so a newer request's callback
 * replaces a pending older one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TGOPush{
    private static TGOPush _instance;
    public static TGOPush Instance{
        get{
            if(_instance==null){
                _instance = new TGOPush();
            }
            return _instance;
        }
    }

    private Dictionary<int,CallbackHandle> m_CallbackDic = new Dictionary<int, CallbackHandle>();

    /// <summary>
    /// The constructor is private, so only the instance created through Instance subscribes to
    /// EldaRaSDK.CallBack, and it does so once.
    /// </summary>
    private TGOPush(){
        //添加事件
        EldaRaSDK.CallBack += CallBack;
    }
    #region 回调相关的

    /// <summary>
    /// Only the four request codes are forwarded, and any other SDK callback is ignored here.
    /// </summary>
    private void CallBack(int type, string msg){

        if(type == TInternalCode.PUSH_CHECK_NOTIFIC){
            Send(type,msg);
        }else if(type == TInternalCode.PUSH_REQUEST_PERMISSION){
            Send(type,msg);
        }else if(type == TInternalCode.PUSH_ADD_NOTICE){
            Send(type,msg);
        }else if(type == TInternalCode.PUSH_REMOVE_ONE_NOTICE){
            Send(type,msg);
        }
    }
    #endregion


    /**
    * 检查通知
    * 0 禁用 1 授权 2 请求授权
    */
    public void CheckNotice(CallbackHandle callback = null){
        EldaRaSDK.Invoke(TInternalCode.PUSH_CHECK_NOTIFIC,"");
        Add(TInternalCode.PUSH_CHECK_NOTIFIC,callback);
    }
    /**
    * 请求授权
    */
    public void RequestPermission(CallbackHandle callback = null){
        EldaRaSDK.Invoke(TInternalCode.PUSH_REQUEST_PERMISSION,"");
        Add(TInternalCode.PUSH_REQUEST_PERMISSION,callback);
    }
    /**
    * 添加通知
    * fireDate 单位是秒
    */
    public void AddNotice(string noticeId,string title,string body,int fireDate,string repeats = "false",CallbackHandle callback = null){
        if(string.IsNullOrEmpty(noticeId) || string.IsNullOrEmpty(title)
            || string.IsNullOrEmpty(body) ){
            Debug.LogError(" 参数不允许为空 ");
            return;
        }

        if(fireDate<=0){
            Debug.LogError(" 通知时间应该大于0 ");
            return;
        }

        if(string.IsNullOrEmpty(repeats)){
            repeats = "false";
        }
        if(repeats.Equals("true") && fireDate<=60){
            Debug.LogError(" 循环通知间隔应该大于60s ");
            return;
        }

        Hashtable hash = new Hashtable();
        hash.Add("noticeId",noticeId);
        hash.Add("title",title);
        hash.Add("body",body);
        hash.Add("fireDate",fireDate+"");
        hash.Add("repeats",repeats.ToString());
        
        // All arguments travel as one JSON object built from the hashtable, with fireDate sent as
        // a string.
        EldaRaSDK.Invoke(TInternalCode.PUSH_ADD_NOTICE, TGUtil.Instance.GetJsonByHashtable(hash));
        Add(TInternalCode.PUSH_ADD_NOTICE,callback);
    }

    /**
    * 移除一个通知
    */
    public void RemoveOneNotice(string noticeId,CallbackHandle callback = null){
        if(string.IsNullOrEmpty(noticeId)){
            Debug.LogError(" 参数不允许为空 ");
            return;
        }
        EldaRaSDK.Invoke(TInternalCode.PUSH_REMOVE_ONE_NOTICE, noticeId);
        Add(TInternalCode.PUSH_REMOVE_ONE_NOTICE,callback);
    }
    /**
    * 移除所有通知
    */
    public void RemoveAllNotice(){
        // No callback is registered for PUSH_REMOVE_ALL_NOTICE, and CallBack ignores it.
        EldaRaSDK.Invoke(TInternalCode.PUSH_REMOVE_ALL_NOTICE, "");
    }

    /**
    * 2048 授权检查通知
    * 2049 请求授权
    * 2050 添加
    * 添加回调
    */
    public void Add(int key,CallbackHandle callback = null){
        if(callback==null){
            return;
        }
        if(m_CallbackDic.ContainsKey(key)){
            m_CallbackDic.Remove(key);
            m_CallbackDic.Add(key,callback);
        }else{
            m_CallbackDic.Add(key,callback);
        }
    }

    /// <summary>
    /// Runs the callback with the raw SDK message and then removes it, so each registration fires
    /// at most once.
    /// </summary>
    private void Send(int type,string msg){
        if(m_CallbackDic.ContainsKey(type)){
            m_CallbackDic[type](msg);
            m_CallbackDic.Remove(type);
        }
    }


    /**
    * 前往系统设置
    */
    public void GoToSetting(){
        EldaRaSDK.Invoke(TInternalCode.PUSH_GOTO_SETTING,"");
    }
}
