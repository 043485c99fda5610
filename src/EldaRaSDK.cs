/*
 * Bridges the game to a native platform layer through one entry point, Invoke. On Android, Invoke
 * calls the current activity's invoke(type, msg) method and returns its string. In the Unity
 * editors it answers the two account get/set codes from PlayerPrefs, and everywhere else it
 * returns an empty string. Most public static methods pack their arguments as a code from TCode or
 * TInternalCode plus plain text or JSON built from a Hashtable, and many turn the reply into a
 * bool by comparing it with "true". Replies that arrive later come either through
 * PlatformCallBack, which raises the static CallBack delegate, or through TGUCallback handlers
 * that a method registers under the same code before calling Invoke. Init starts the persona,
 * callback, strategy and purchase helpers, sends the startup configuration and subscribes
 * SelfCallBack to CallBack.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Kept as one scene object: Awake stores it in m_EldaRaSDK and marks it DontDestroyOnLoad, so the
/// UI transforms below stay reachable through GetInstance across scene loads.
/// </summary>
public class EldaRaSDK : MonoBehaviour {
	/// <summary>
	/// Signature of CallBack: type is the integer parsed from a native message, and msg is the text
	/// after its first comma.
	/// </summary>
	public delegate void dgt_callback(int type, string msg);

	public Transform m_TGAntiaddiction;//防沉迷
	public Transform m_MaskLoading;
	public Transform m_TGAgeIcon;//适龄提示icon
	public Transform m_TGAgeAppropriate;//适龄提示
	public Transform m_TGPrivacyPolicy;//隐私政策
	/// <summary>
	/// Static multicast delegate raised by PlatformCallBack and directly by IapBuy; it is null
	/// until something subscribes, such as Init adding SelfCallBack.
	/// </summary>
	public static dgt_callback CallBack;

	static EldaRaSDK m_EldaRaSDK;

	public static EldaRaSDK GetInstance()
	{
		// Returns null until an instance has run Awake.
		return m_EldaRaSDK;
	}

	//MARK: -
	/// 获取服务器的配置
	/// <param name="str">配置的 KEY</param>
	public static string YBGetStringConfig(string str){
		return EldaRaSDK.Invoke(TCode.LORROFEN_GET_STR_CONFIG,str);
	}

	/// 获取服务器的配置
	/// <param name="str">配置的 KEY</param>
	public static int YBGetIntConfig(string str,int defualtInt){
		// An empty reply falls back to defualtInt; this includes every non-Android platform, where
		// Invoke returns an empty string for this code.
		string _str = EldaRaSDK.Invoke(TCode.LORROFEN_GET_INT_CONFIG,str);
		if(!string.IsNullOrEmpty(_str)){
			return TGUtil.Instance.ParseInt(_str);
		}else{
			return defualtInt;
		}
	}

	//MARK: - Unity周期
	private long pauseTime = -1;
	/// <summary>
	/// Runs once per scene object: it stores the singleton, keeps the object across scene loads,
	/// starts event tracking and registers home and resume handlers with TGUCallback.
	/// </summary>
	void Awake()
	{
		m_EldaRaSDK = this;
		DontDestroyOnLoad(this.gameObject);
		
		TGDEvent.Instance.Init();
		
		TGUCallback.Instance.AddListener(TCode.EV_KEY_HOME,(string msg)=>{
			// Going to the home screen saves user data first and then stores the current timestamp
			// in pauseTime, which stays -1 until the first home event.
			TGDUserData.GetInstance().Save();
			pauseTime = TGUTime.Instance.GetTimestampToLong();
		});
		TGUCallback.Instance.AddListener(TCode.EV_KEY_HOME_RESUME,(string msg)=>{
			long curTime = TGUTime.Instance.GetTimestampToLong();
			long resumeTime = curTime - pauseTime;
		});
	}
	
	void OnApplicationPause(bool isPaused)
	{

	}

	/// <summary>
	/// Losing focus also saves user data, so a save happens even without a home event;
	/// OnApplicationPause and OnApplicationQuit do nothing.
	/// </summary>
	void OnApplicationFocus(bool isFocus)
	{
		if(!isFocus){
			TGDUserData.GetInstance().Save();
		}
	}

	void OnApplicationQuit()
	{
	}

	//MARK: - 通用接口
	public static string Invoke(int type,string msg = "")
	{
		// Each Android call looks up UnityPlayer.currentActivity afresh and calls its invoke(int,
		// String) method; the Java return value is the reply.
		if(Application.platform == RuntimePlatform.Android){
			AndroidJavaObject unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			return activity.Call<string>("invoke",type,msg);
		}else if(Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor){
			if(type == TCode.ACCOUNT_GET_DATA){
				return PlayerPrefs.GetString(msg);
			}else if(type == TCode.ACCOUNT_SET_DATA){
				CloudSaveItem cloudSaveItem = JsonUtility.FromJson<CloudSaveItem>(msg);
				PlayerPrefs.SetString(cloudSaveItem.KEY,cloudSaveItem.VALUE);
			}
		}
		// Reached on every non-Android path except an editor get call, so callers that compare
		// with "true" get false there and string getters get "".
		return "";
	}
	/// <summary>
	/// Receives native messages shaped "type,params". The text before the first comma must parse as
	/// an int, and the rest may contain further commas: for "5,a,b" type is 5 and CallBack gets
	/// "a,b".
	/// </summary>
	public void PlatformCallBack(string msg) {
		int index = msg.IndexOf(',');
		int type = int.Parse(msg.Substring(0,index));
		string pamars = msg.Substring(index+1);
		// Calling a null delegate throws, so a subscriber such as the one Init adds must exist
		// before the first native message arrives.
		CallBack(type,pamars);
	}

	/// 回调 init
	public static void Init(string cloudKeys = "",string serverConfigList ="")
	{
		TGOPersona.Instance.MigrateData();
		TGUCallback.Instance.Init();
		TGOPStrategy.Instance.Init();
		TGOPersona.Instance.InitData();
		TGDTesting.Instance.getLocalABLevel();
		TGUIAP.Instance.Init();

		//init配置
		Hashtable json = new Hashtable();
		json.Add("CLOUD_KEYS",cloudKeys);
		json.Add("SERVER_CONFIG_LIST",serverConfigList);
		// The AILV entry is added only when Resources/TGConfig/AILV loads as a TextAsset;
		// CLOUD_KEYS, SERVER_CONFIG_LIST and IAP are always present.
		TextAsset textAsset = Resources.Load<TextAsset>("TGConfig/AILV");
		if(textAsset != null){
			json.Add("AILV",textAsset.text);
		}
		// Names the keys passed to GetJsonByHashtable as its second argument; a new key that needs
		// the same handling as AILV goes in this list.
		List<string> settings = new List<string> { "AILV" };//直接增加到这里

		json.Add("IAP" ,TGOPStrategy.Instance.GetIaps());
		Invoke(TInternalCode.INIT,TGUtil.Instance.GetJsonByHashtable(json,settings));

		AdNgsShow("nd_splash");

		EldaRaSDK.CallBack += SelfCallBack;
	}

	//回调的返回
	private static void SelfCallBack(int type,string msg)
	{
		// Only EV_RESUME_SPLASH is handled, by showing the nd_resume ad node; every other code is
		// ignored here.
		if(type == TInternalCode.EV_RESUME_SPLASH)
		{
			AdNgsShow("nd_resume");
		}
	}

	/// <summary>
	/// Packs type and key into {"type":...,"key":...} JSON and returns the platform reply
	/// unchanged.
	/// </summary>
	public static string GetCocosData(string type,string key)
	{
		Hashtable json = new Hashtable();
		json.Add("type",type);
		json.Add("key",key);
		return EldaRaSDK.Invoke(TInternalCode.UT_GET_COCOS_DATA,TGUtil.Instance.GetJsonByHashtable(json));
	}

	//MARK: - LORROFEN_SDK

	/// <summary>
	/// 用户是否有移除广告
	/// </summary>
	public static bool UserHasRemoveAds()
	{
		// Only the exact value 1 counts as removed ads; IapBuy and IapRestore both set it to 1.
		if(TGDUserData.GetInstance().USER_I_STATUS_REMOVEADS != 1){
			return false;
		}
		return true;
	}

	/// <summary>
	/// 内购总金额 float类型
	/// </summary>
	public static float UserAmountIap()
	{
		return TGDUserData.GetInstance().USER_F_AMOUNT_IAP;
	}

	/// <summary>
	/// 内购总次数  int类型
	/// </summary>
	public static int UserTimesIap()
	{
		return TGDUserData.GetInstance().USER_I_TIMES_IAP;
	}

	/// <summary>
	/// 用户是否有订阅
	/// </summary>
	public static bool UserStatusSub()
	{
		// Any status of 1 or more counts as subscribed; IapRestore can set 1, 2 or 3.
		if(TGDUserData.GetInstance().USER_I_STATUS_SUB < 1)
		{
			return false;
		}
		return true;
	}

	//MARK: - 操作
	/// Fb关注 回调true 或者false
	public static void OPFbFollow(DelegateActionClick delegateActionClick = null)
	{
		// In the editor the callback fires at once with true, and no platform call is made.
		if(TGUtil.Instance.IsEditor()){
			if(delegateActionClick != null){
				delegateActionClick(true);
			}
		}else{
			// The handler is registered before Invoke, so a reply delivered during the call is
			// still caught; it reports true only for the exact text "true".
			TGUCallback.Instance.AddListener(TCode.OP_FB_FOLLOW,(string msg)=>{
				if(delegateActionClick != null){
					delegateActionClick(msg.Equals("true"));
				}
			});
			Invoke(TCode.OP_FB_FOLLOW);
		}
	}
	/// Tw关注
	/// <returns>true或者false</returns>
	public static bool OPTwFollow()
	{
		// Synchronous: the reply of Invoke itself decides the result, with no callback.
		if(Invoke(TCode.OP_TW_FOLLOW).Equals("true"))
		{
			return true;
		}
		return false;	
	}
	/// Fb分享
	/// <param name="text">分享文本.</param>
	/// <returns>true或者false</returns>
	public static bool OPFbShare(string text,string img = "")
	{
		Hashtable json = new Hashtable();
		json.Add("text",text);//分享的文本
		json.Add("img",img);//分享的网址
		// Both keys are sent even when img is empty.
		if(Invoke(TCode.OP_FB_SHARE,TGUtil.Instance.GetJsonByHashtable(json)).Equals("true"))
		{
			return true;
		}
		return false;
	}
	/// Tw分享
	/// <param name="text">分享文本.</param>
	/// <returns>true或者false</returns>
	public static bool OPTwShare(string text,string img = "")
	{
		Hashtable json = new Hashtable();
		json.Add("text",text);
		json.Add("img",img);
		if(Invoke(TCode.OP_TW_SHARE,TGUtil.Instance.GetJsonByHashtable(json)).Equals("true"))
		{
			return true;
		}
		return false;
	}
	/// Custom分享
	/// <param name="text">分享文本.</param>
	public static void OPShare(DelegateActionClick delegateActionClick,string text,string img = "",string url = "")
	{
		if(TGUtil.Instance.IsEditor()){
			if(delegateActionClick != null){
				delegateActionClick(true);
			}
		}else{
			TGUCallback.Instance.AddListener(TCode.OP_SHARE,(string msg)=>{
				if(delegateActionClick != null){
					delegateActionClick(msg.Equals("true"));
				}
			});
			
			Hashtable json = new Hashtable();
			json.Add("text",text);
			// Unlike OPFbShare and OPTwShare, the img and url keys are left out when empty, so
			// OPShare(cb, "hi") sends only {"text":"hi"}.
			if(!string.IsNullOrEmpty(img)){
				json.Add("img",img);
			}
			if(!string.IsNullOrEmpty(url)){
				json.Add("url",url);
			}
			Invoke(TCode.OP_SHARE,TGUtil.Instance.GetJsonByHashtable(json));
		}
	}
	/// Rate
	/// <returns>true或者false</returns>
	public static bool OPRate()
	{
		if(Invoke(TCode.OP_RATE).Equals("true"))
		{
			return true;
		}
		return false;
	}
	/// RateInGame
	/// <returns>true或者false</returns>
	public static bool OPRateInGame()
	{
		if(Invoke(TCode.OP_RATE_IN_GAME).Equals("true"))
		{
			return true;
		}
		return false;	
	}
	/// Mail
	/// <param name="email">发送的人的邮箱.</param>
	/// <param name="copyTo">抄送的人的邮箱.</param>
	/// <param name="title">标题</param>
	/// <param name="text">内容.</param>
	public static void OPMail(string email = "", string copyTo = "", string title = "", string text = "")
	{
		Hashtable json = new Hashtable();
		json.Add("email",email);
		json.Add("copyTo",copyTo);
		json.Add("title",title);
		json.Add("text",text);
		Invoke(TCode.OP_MAIL,TGUtil.Instance.GetJsonByHashtable(json));
	}
	/// OpenUrl
	/// <param name="url">URL.传入链接 即调用系统浏览器打开</param>
	public static void OPOpenUrl(string url)
	{
		// The url is passed as plain text, not wrapped in JSON.
		Invoke(TCode.OP_OPEN_URL,url);
	}
	/// 在游戏中OpenUrl
	/// <param name="url">URL.传入链接 弹出一个webview打开</param>
	public static void OPOpenUrlInGame(string url)
	{
		Invoke(TCode.OP_OPEN_URL_IN_GAME,url);
	}
	/// 打开隐私协议 多语言自动匹配
	public static void OPOpenPrivacy(){
		Invoke(TCode.OP_OPEN_PRIVACY);
	}

	/// 打开服务条款 多语言自动匹配
	public static void OPOpenTerms(){
		Invoke(TCode.OP_OPEN_TERMS);
	}

	//MARK: - 工具
	/// 获取在线的CONFIG
	/// <param name="key">Key.</param>
	/// <returns>string类型的，自行转换</returns>
	public static string UTGetOnlineConfig(string key)
	{
		return Invoke(TInternalCode.UT_GET_ONLINE_CONFIG,key);
	}

	/// <summary>
	/// 获取服务端下发的，关于cocos上报的参数
	/// </summary>
	public static string UTGetServerData(string key)
	{
		return Invoke(TCode.UT_GET_SERVER_DATA,key);
	}
	/// 是否是中国的CTL
	/// <returns>true或者false.</returns>
	public static bool UTGetIsCTL()
	{
		if(Invoke(TCode.UT_GET_IS_CTL).Equals("true"))
		{
			return true;
		}
		return false;
	}
	/// 获取当前语言
	/// <returns>语言缩写格式 ru,pt.</returns>
	public static string UTGetLanguage()
	{
		return Invoke(TCode.UT_GET_LANGUAGE);
	}
	/// 获取当前APP下载的URL
	/// <returns>APP的URL.</returns>
	public static string UTGetAppURL()
	{
		return Invoke(TCode.UT_GET_APP_URL);	
	}
	/// 获取剪切板上的内容
	/// <returns>文本内容.</returns>
	public static string UTGetClipText()
	{
		return Invoke(TCode.UT_GET_CLIP_TEXT);	
	}

	/// <summary>
	/// 获取平台的信息
	/// </summary>
	public static string UTGetPlatformInfo(string key)
	{
		return Invoke(TCode.UT_GET_PLATFORM_INFO,key);
	}

	/// <summary>
	/// 获取App的版本
	/// </summary>
	public static string UTGetAppVersion()
	{
		return Invoke(TCode.UT_GET_APP_VERSION);
	}

	/// <summary>
	/// 是否是暗黑模式 只有ios13及以上，安卓10 11是这种情况下才会返回true
	/// TRUE 开启了暗黑模式
	/// false 未开启暗黑模式
	/// </summary>
	public static bool UTGetIsDarkMode()
	{
		// Any reply other than exactly "true", including the empty reply off Android, means dark
		// mode is off.
		string darkMode = Invoke(TCode.UT_GET_IS_DARK_MODE);
		if(darkMode.Equals("true")){
			return true;
		}
		return false;
	}

	/// 震动
	/// <param name="strength">Strength 级别 1,2,3.</param>
	public static void UTVibrate(int strength)
	{
		// Clamped to 1..3 before sending, then sent as decimal text: 0 becomes 1, 7 becomes 3, and
		// 2 stays 2.
		if(strength < 1){
			strength = 1;
		}
		if(strength > 3){
			strength = 3;
		}
		Invoke(TCode.UT_VIBRATE,strength.ToString());
	}
	/// 轻提示
	/// <param name="msg">需要提示的文案.</param>
	public static void UTScreenToast(string msg)
	{
		Invoke(TCode.UT_SCREEN_TOAST,msg);
	}

	/// 传入文本 复制到剪切板
	/// <param name="msg">需要复制的文案.</param>
	public static void UTCopyToClip(string msg)
	{
		Invoke(TCode.UT_COPY_TO_CLIP,msg);
	}

	//获取系统的版本号
	public static string UTGetSystemVersion()
	{
		return Invoke(TCode.UT_GET_SYSTEM_VERTSION);
	}

	public static string UTTakePhoto(string path,string imageName){
		Hashtable json = new Hashtable();
		json.Add("path",path);//图片的路径
		json.Add("imageName",imageName);//图片的保存的名字.png
		return Invoke(TCode.UT_TAKE_PHOTO,TGUtil.Instance.GetJsonByHashtable(json));
	}

	public static string UTOpenPhotoAlbum(string path,string imageName){
		Hashtable json = new Hashtable();
		json.Add("path",path);//图片的路径
		json.Add("imageName",imageName);//图片的保存的名字.png
		return Invoke(TCode.UT_OPEN_PHOTO_ALBUM,TGUtil.Instance.GetJsonByHashtable(json));
	}

	public static long UTGetUtcTime()
	{
		string time = Invoke(TCode.UT_GET_UTC_TIME);
		// An empty reply gives 0; non-empty text must be a decimal integer, or Int64.Parse throws
		// FormatException.
		if(!string.IsNullOrEmpty(time)){
			return Int64.Parse(time);
		}
		return 0;
	}
	/// 获取本地的时间戳
	/// <returns>The local time.</returns>
	public static string UTGetLocalTime()
	{
		// The editor answers from TGUTime locally instead of asking the platform.
		if(TGUtil.Instance.IsEditor()){
			return TGUTime.Instance.GetTimestampToLong().ToString();
		}else{
			return Invoke(TCode.UT_GET_LOCAL_TIME);
		}
	}
	/// <summary>
	/// 是否是DEBUG
	/// </summary>
	/// <returns><c>true</c>, if get game debug was ut ed, <c>false</c> otherwise.</returns>
	public static bool UTGetGameDebug()
	{
		// The editor always reports debug.
		if(TGUtil.Instance.IsEditor()){
			return true;
		}else{
			if(Invoke(TCode.UT_GET_GAME_DEBUG).Equals("true"))
			{
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// 获取SDK 的平台是安卓还是IOS
	/// </summary>
	/// <returns>IOS OR Android</returns>
	public static string UTGetSDKPlatfrom()
	{
		if(TGUtil.Instance.IsEditor()){
			// The editor returns the TGUPlatform setting as text.
			return TGUPlatform.m_TGCPlatform.ToString();
		}else{
			return Invoke(TCode.UT_GET_SDK_PLATFORM);
		}
	}

	//MARK: - ads VIDEO AND BANNER
	public static void AdBanner(bool isShow)
	{
		bool isRemoveAds = EldaRaSDK.UserHasRemoveAds();
		bool isSub = EldaRaSDK.UserStatusSub();

		// Showing is skipped for users with removed ads or a subscription, but a hide request
		// always reaches the platform: AdBanner(false) sends {"isShow":"false"} even for a
		// subscriber.
		if(isShow && (isRemoveAds || isSub))
		{
			return;
		}
		Hashtable json = new Hashtable();
		json.Add("isShow",(isShow ? "true" : "false"));
		Invoke(TInternalCode.AD_B_SHOW,TGUtil.Instance.GetJsonByHashtable(json));
	}

	public static bool AdNgsShow(string node)
	{
		TGOPSNode opsNode = new TGOPSNode();
		// Returns true only when the strategy yields an ngs-style item for this node, and that
		// item is shown right away.
		TGOPSItem item = opsNode.GetOPSItem(node,TGCOPSStyle.ngs.ToString());
		if(item != null)
		{
			item.ActionShow();
			return true;
		}else{
			return false;
		}
	}
	
	public static void AdVideoShow(string node,DelegateActionAd delegateActionAd)
	{
		// A static method has no MonoBehaviour of its own to start a coroutine, so the coroutine
		// runs on the GameApp singleton.
		XMonoSingleton<GameApp>.Instance.StartCoroutine(IE_AdVideoShow(node,delegateActionAd));	
	}

	/// <summary>
	/// Polls for a video item once per second, with up to four lookups and a one-second wait after
	/// each miss. A node that never yields an item reports TGResultAdType.fail after about four
	/// seconds. A hit shows the item and hands the callback to ActionClick.
	/// </summary>
	static IEnumerator IE_AdVideoShow(string node,DelegateActionAd delegateActionAd){
		int count = 0;
		TGOPSNode opsNode = new TGOPSNode();
		while(count < 4){
			TGOPSItem item = opsNode.GetOPSItem(node,TGCOPSStyle.video.ToString());
			if(item != null)
			{
				item.ActionShow();
				item.ActionClick(delegateActionAd);
				yield break;
			}else{
				count ++;
			}
			yield return new WaitForSeconds(1);
		}
		if(delegateActionAd != null){
			delegateActionAd(TGResultAdType.fail);
		}
	}
	public static void AdExitShow()
	{
		Invoke(TInternalCode.AD_EXIT_SHOW);
	}
	//返回:是否有视频
	public static bool AdIsVideo(string node)
	{
		// Answered by TGUInvoke rather than by Invoke.
		return TGUInvoke.Instance._HasVideoAd(node);
	}

	//MARK: - iap
	/// 传入内购
	/// <param name="price">计价代码.</param>
	/// <param name="type">[normal,subscription,removeAds]</param>
	/// <param name="type">[true,false]<支付成功 false支付失败></param>
	public static void IapBuy(string node,string price,string type,DelegateActionClick delegateActionClick,bool isRemoveAds = false)
	{
		// The product ID comes from the strategy by type and price. When it is empty, the purchase
		// stops with only a warning, and delegateActionClick is never called.
		string commodityID = TGOPStrategy.Instance.GetBuyID(type,price);
		if(string.IsNullOrEmpty(commodityID)){
			TGLog.Log_Warning("内购失败，商品ID为空 - 检查配置表");
			return;
		}

		TGUCallback.Instance.AddListener(TInternalCode.IAP_BUY,(string msg)=>{
			// The handler removes itself on its first reply, so each purchase handles one answer
			// and the next IapBuy registers a fresh handler.
			TGUCallback.Instance.RemoveListener(TInternalCode.IAP_BUY);
			if(msg.Equals("true")){
				//仅仅是为了打点统一
				if(type.Equals("subscription")){
					// Raises the shared CallBack for subscription purchases, so tracking sees them
					// next to native events.
					CallBack(TInternalCode.EV_CATCH_SUBSCRIPED,commodityID);
				}

				if(isRemoveAds)
				{
					// A remove-ads purchase sets the flag and hides the banner at once; later
					// AdBanner(true) calls are then blocked by UserHasRemoveAds.
					TGDUserData.GetInstance().USER_I_STATUS_REMOVEADS = 1;
					EldaRaSDK.AdBanner(false);
				}
				//打点 store 内购成功
				TGUIAP.Instance.UpdateIapTimes(price);
				if(delegateActionClick != null){
					delegateActionClick(true);
				}
			}else{
				if(delegateActionClick != null){
					delegateActionClick(false);
				}
			}
		});
		TGLog.Log_Strategy("开始内购");
		// The handler is registered above before the purchase starts, so the reply cannot arrive
		// before it.
		TGUInvoke.Instance._IapBuy(commodityID);
	}
	//恢复内购
	public static void IapRestore(DelegateActionClick delegateActionClick = null)
	{
		TGUCallback.Instance.AddListener(TInternalCode.IAP_RESTORE,(string msg)=>{
			// An empty reply means nothing to restore and still reports success.
			if(string.IsNullOrEmpty(msg)){
				if(delegateActionClick != null){
					delegateActionClick(true);
				}
				return ;
			}
			
			// The reply is a '|'-separated list of IDs, and IDs without a model are skipped. Each
			// known ID's RESTORE_ITEM is checked in a fixed order, so an item containing both
			// removeAdsStatus=1 and subStatus=1 only sets remove-ads. Later items overwrite
			// USER_I_STATUS_SUB: for "a|b" with subStatus=3 then subStatus=1, the result is 1.
			string[] itemArray = msg.Split('|');
			for(int i = 0 ; i < itemArray.Length ; i++){
				TGOIapModel item = TGOPStrategy.Instance.GetIapModel(itemArray[i]);
				if(item != null){
					if(item.RESTORE_ITEM.Contains("removeAdsStatus=1")){
						TGDUserData.GetInstance().USER_I_STATUS_REMOVEADS = 1;
					}else if(item.RESTORE_ITEM.Contains("subStatus=1")){
						TGDUserData.GetInstance().USER_I_STATUS_SUB = 1;
					}else if(item.RESTORE_ITEM.Contains("subStatus=2")){
						TGDUserData.GetInstance().USER_I_STATUS_SUB = 2;
					}else if(item.RESTORE_ITEM.Contains("subStatus=3")){
						TGDUserData.GetInstance().USER_I_STATUS_SUB = 3;
					}
				}
			}

			// Reports success even when no ID matched.
			if(delegateActionClick != null){
				delegateActionClick(true);
			}
		});
		TGUInvoke.Instance._IapRestore();
	}
	/// <summary>
	/// 如果需要购买需要接入
	/// Persona分类 如果是购买到金币需要强调内购来源则需要接入
	/// 用户通过这条路径购买的话 需要调用该方法 Persona.setOPSTAG("id", "ACTION_BUY");
	/// </summary>
	public static void SetTagByActionBuy(string id)
	{
		TGOPersona.Instance.SetOPSTAG(id,"ACTION_BUY");
	}


	/// <summary>
	/// 获取OPSItem
	/// </summary>
	public static TGOPSItem OPSGetItem(string node)
	{
		TGOPSNode opsNode = new TGOPSNode();
		return opsNode.GetOPSItem(node);
	}
	//根据ID获取UI
	public static TGOPSItem OPSGetItem_Test(string node,string id)
	{
		// Builds an item straight from the strategy entry named id, bypassing the node lookup that
		// OPSGetItem uses; an unknown id gives null.
		TGOPSItemModel item = TGOPStrategy.Instance.GetOPSItemByName(id);
		if(item != null)
		{
			return new TGOPSItem(node,item);
		}else{
			return null;
		}
	}
	//展示这个广告
	public static void OPSActionShow(TGOPSItem item)
	{
		// Null items are ignored, so a null result from OPSGetItem can be passed in directly.
		if(item != null){
			item.ActionShow();
		}
	}
	//点击广告
	/// <summary>
	/// OPSs the action click.
	/// </summary>
	/// <param name="item">Item.</param>
	public static void OPSActionClick(TGOPSItem item,DelegateActionAd delegateActionAd)
	{
		if(item != null){
			item.ActionClick(delegateActionAd);
		}
	}
	
	public static void GamePlaytimes()
	{
		TGDUserData.GetInstance().USER_I_TIMES_PLAY++;
	}

	/// <summary>
	/// 独立测试使用 SDK 责任方
	/// 商务方 测试留存用 
	/// </summary>
	public static void SetPlaytimes(int playtimes)
	{
		// Only takes effect in the editor; on devices the call does nothing.
		if(TGUtil.Instance.IsEditor())
		{
			TGDUserData.GetInstance().USER_I_TIMES_PLAY = playtimes;
		}
	}
	
	public static string ACCGetData(string key)
	{
		// The editor reads PlayerPrefs directly, the same store that Invoke's editor branch uses.
		if(TGUtil.Instance.IsEditor()){
			return PlayerPrefs.GetString(key);
		}else{
			return Invoke(TCode.ACCOUNT_GET_DATA,key);
		}
	}
	
	public static void ACCSetData(string key,string value)
	{
		if(TGUtil.Instance.IsEditor()){
			PlayerPrefs.SetString(key,value);
		}else{
			string values = "";
			// A value that starts with '{' and ends with '}' is embedded as raw JSON, and any
			// other value is quoted. Key "lv" with value 3 becomes {"KEY":"lv","VALUE":"3"}, and
			// with value {"a":1} it becomes {"KEY":"lv","VALUE":{"a":1}}. An empty value is
			// quoted, and value must not be null.
			if(value.IndexOf("{") == 0 && value.LastIndexOf("}") == (value.Length-1)){
				values = "{\"KEY\":\""+key+"\"" + ",\"VALUE\":" + value + "}";
			}else{
				values = "{\"KEY\":\""+key+"\"" + ",\"VALUE\":\"" + value + "\"}";
			}
			Invoke(TCode.ACCOUNT_SET_DATA,values);
		}
	}

	//主动保存到服务器
	public static void ACCSave()
	{
		TGLog.Log_Antiaddiction(" 主动保存存档到云端 ");
		Invoke(TCode.ACCOUNT_SAVE);
	}
	
	/// <summary>
	/// Accs the choose data.
	/// </summary>
	/// <param name="isLocal">If set to <c>true</c> is local.</param>
	/// <param name="delegateActionClick">Delegate action click.</param>
	public static void ACCChooseData(bool isLocal,DelegateActionClick delegateActionClick)
	{
		if(TGUtil.Instance.IsEditor()){
			if(delegateActionClick != null){
				delegateActionClick(true);
			}
		}else{
			TGUCallback.Instance.AddListener(TCode.ACCOUNT_CHOOSE_DATA,(string msg)=>{
				// Self-removing, as in IapBuy, so each choice handles one reply.
				TGUCallback.Instance.RemoveListener(TCode.ACCOUNT_CHOOSE_DATA);
				if(delegateActionClick != null){
					delegateActionClick(msg.Equals("true"));
				}
			});
			// isLocal is sent as the text "true" or "false".
			Invoke(TCode.ACCOUNT_CHOOSE_DATA,(isLocal ? "true" : "false"));
		}
	}
	
	public static string ACCGetConflictData(string key)
	{
		return Invoke(TCode.ACCOUNT_GET_CONFLICT_DATA,key);
	}
	public static void ACCLoginWithSocial(string userId,DelegateActionClick_Str delegateActionClick)
	{
		// The editor answers "true" at once; on devices the raw reply text is passed on.
		if(TGUtil.Instance.IsEditor()){
			if(delegateActionClick != null){
				delegateActionClick("true");
			}
		}else{
			TGUCallback.Instance.AddListener(TCode.ACCOUNT_LOGIN_WITH_SOCIAL,(string msg)=>{
				TGUCallback.Instance.RemoveListener(TCode.ACCOUNT_LOGIN_WITH_SOCIAL);
				if(delegateActionClick != null){
					delegateActionClick(msg);
				}
			});
			Invoke(TCode.ACCOUNT_LOGIN_WITH_SOCIAL,userId);
		}
	}
	
	//MARK: - 防沉迷相关的function



	/// <summary>
	/// * [防沉迷]确定是否已经注册
	/// return true or false
	/// 可用于展示 用户的姓名和身份证
	/// 弱联网情况下 有记录是准确的
	/// 但在弱联网情况下过来的 是非实名情况的 需要强制过
	/// </summary>
	public static bool ANTIIsRegistered()
	{
		string register = Invoke(TInternalCode.ANTI_IS_REGISTERED);
		if(register.Equals("true"))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// * [防沉迷]注册 返回用户的状态
	/// -2 IllegalIdNumber 非法的身份证信息 
	/// -1 弱联网注册
	/// 0 IsAdult  成年用户 
	/// 1 IsTeenager   青少年用户 
	/// 2 IsChild    儿童用户 
	/// 3 InGameTime    游戏时长不足 
	/// 4 LimitAgeToPlay    年龄限制 
	/// 5 LimitTime    游戏时长受限 
	/// </summary>
	public static void ANTIRegister(string username,string idCardNumber,DelegateActionClick_Str delegateActionClick)
	{
		// In the editor registration always reports "true". On devices the handler gets the raw
		// reply, which TGAntiaddictionUI treats as success only when it equals "true".
		if(TGUtil.Instance.IsEditor()){
			if(delegateActionClick != null){
				delegateActionClick("true");
			}
		}else{
			TGUCallback.Instance.AddListener(TInternalCode.ANTI_REGISTER,(string msg)=>{
				Debug.Log("Focus-Antiaddiction Unity = msg = "+msg);
				TGUCallback.Instance.RemoveListener(TInternalCode.ANTI_REGISTER);
				if(delegateActionClick != null){
					delegateActionClick(msg);
				}
			});
			
			Hashtable json = new Hashtable();
			json.Add("username",username);
			json.Add("idCardNumber",idCardNumber);
			Invoke(TInternalCode.ANTI_REGISTER,TGUtil.Instance.GetJsonByHashtable(json));
		}
	}
	/// <summary>
	/// * 获取用户类型
	/// 0 IsAdult  成年用户 
	/// 1 IsTeenager   青少年用户 
	/// 2 IsChild    儿童用户 
	/// </summary>
	public static int ANTIGetUserType()
	{
		// The editor always reports an adult (0); on devices the reply is parsed with
		// TGUtil.ParseInt.
		if(TGUtil.Instance.IsEditor()){
			return 0;//成年
		}
		string userType = Invoke(TInternalCode.ANTI_GET_USER_TYPE);
		return TGUtil.Instance.ParseInt(userType);
	}
	
	/// <summary>
	/// * [防沉迷]退出登录
	/// </summary>
	public static void ANTILoginOut()
	{
		Invoke(TInternalCode.ANTI_LOGIN_OUT);
	}

	public void UnityLoading(bool isShow){
		m_MaskLoading.gameObject.SetActive(isShow);
	}
	//展示防沉迷UI
	public void UnityOpenAntiaddiction(){
		// Does nothing when the platform already reports the user as registered.
		if(ANTIIsRegistered()){
			return ;
		}
		m_TGAntiaddiction.gameObject.SetActive(true);
	}
	//展示适龄提示Icon
	public void UnityAgeAppropriateIcon(bool isShow){
		m_TGAgeIcon.gameObject.SetActive(isShow);
	}
	//展示适龄提示
	public void UnityAgeAppropriate(bool isShow){
		m_TGAgeAppropriate.gameObject.SetActive(isShow);
	}
	//设置隐私政策
	public void SetPrivacyPolicy(bool isVisible,Action closeFunc)
	{
		// closeFunc is assigned before SetActive, so the panel holds the new callback by the time
		// it becomes visible, and it is replaced even when isVisible is false.
		m_TGPrivacyPolicy.GetComponent<TGPrivacyPolicy>().closeFunc = closeFunc;
		m_TGPrivacyPolicy.gameObject.SetActive(isVisible);
	}
}
