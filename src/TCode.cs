/// <summary>
/// Holds the integer codes that are passed as the type argument to EldaRaSDK.Invoke, used as keys
/// for TGUCallback listeners, and matched against the type parsed in PlatformCallBack. Most
/// constants are grouped by name prefix into separate hex ranges, with EV_ codes starting at 0x100,
/// OP_ at 0x200, UT_ at 0x301 and ACCOUNT_ at 0x900, and further groups from 0x1000 upward. They
/// are internal, so only code in the same assembly reads them. The two serializable classes after
/// TCode are plain data shapes that JsonUtility can map from JSON.
/// </summary>
public class TCode
{ 
	/// <summary>
	/// EldaRaSDK.Awake listens for this code and EV_KEY_HOME_RESUME to save data and track
	/// pauseTime.
	/// </summary>
	internal const int EV_KEY_HOME 				= 0x100; 
	internal const int EV_KEY_HOME_RESUME 		= 0x101; 
	internal const int EV_IAP_DONE 				= 0x102; 
	internal const int EV_STORAGE_CONFLICT 		= 0x103; 
	internal const int EV_OFFLINE_TIME 			= 0x104; 
	internal const int EV_NETWORK_TIME 			= 0x105; 
	internal const int EV_SPEECH_REC_DONE 		= 0x106; 
	internal const int EV_FB_GET_USER_INFO_DONE = 0x107; 
	internal const int EV_FB_GET_FRIEND_INFO_DONE = 0x108; 
	internal const int EV_SOCIAL_BIND_DONE = 0x109; 
	internal const int EV_AUTO_STORAGE_CONFLICT = 0x110;
	internal const int EV_VIDEO_START = 0x111;
	internal const int EV_VIDEO_COMPLTE = 0x112;

	/// <summary>
	/// OP_FB_FOLLOW and OP_SHARE double as the keys under which OPFbFollow and OPShare register
	/// their reply handlers.
	/// </summary>
	internal const int OP_FB_FOLLOW 			= 0x200; 
	internal const int OP_TW_FOLLOW 			= 0x201; 
	internal const int OP_FB_SHARE 				= 0x202; 
	internal const int OP_TW_SHARE 				= 0x203; 
	internal const int OP_SHARE 				= 0x204; 
	internal const int OP_RATE	 				= 0x205; 
	internal const int OP_RATE_IN_GAME	 		= 0x206; 
	internal const int OP_MAIL 					= 0x207; 
	internal const int OP_OPEN_URL 				= 0x208; 
	internal const int OP_OPEN_URL_IN_GAME		= 0x209; 
	internal const int OP_OPEN_PRIVACY			= 0x210; 
	internal const int OP_OPEN_TERMS			= 0x211; 

	internal const int UT_GET_SERVER_DATA 		= 0x301; 
	internal const int UT_GET_IS_CTL 			= 0x302; 
	internal const int UT_GET_LANGUAGE 			= 0x303; 
	internal const int UT_GET_APP_URL			= 0x304; 
	internal const int UT_GET_CLIP_TEXT		 	= 0x305; 
	internal const int UT_GET_PLATFORM_INFO 	= 0x306; 
	internal const int UT_GET_APP_VERSION 		= 0x307; 
	internal const int UT_GET_IS_DARK_MODE 		= 0x309; 
	internal const int UT_VIBRATE 				= 0x310; 
	internal const int UT_SCREEN_TOAST 			= 0x311; 
	internal const int UT_COPY_TO_CLIP 			= 0x312; 
	internal const int UT_GET_SYSTEM_VERTSION	= 0x313; 
	internal const int UT_TAKE_PHOTO			= 0x314; 
	internal const int UT_OPEN_PHOTO_ALBUM		= 0x315; 
	internal const int UT_GET_UTC_TIME 			= 0x316; 
	internal const int UT_GET_LOCAL_TIME 		= 0x317; 
	internal const int UT_GET_GAME_DEBUG 		= 0x318; 
	internal const int UT_GET_SDK_PLATFORM 		= 0x319; 

	/// <summary>
	/// These two are the only codes that Invoke emulates in the editor.
	/// </summary>
	internal const int ACCOUNT_GET_DATA 		= 0x900; 
	internal const int ACCOUNT_SET_DATA 		= 0x901; 
	internal const int ACCOUNT_GET_CONFLICT_DATA= 0x902; 
	internal const int ACCOUNT_CHOOSE_DATA 		= 0x903; 
	internal const int ACCOUNT_AUTO_LOGIN 		= 0x904; 
	internal const int ACCOUNT_GET_USER_ID 		= 0x905; 
	internal const int ACCOUNT_UPDATE_USER_INFO = 0x906; 
	internal const int ACCOUNT_CHECK_STORAGE_STATUS 	= 0x907; 
	internal const int ACCOUNT_LOGIN_WITH_SOCIAL = 0x908; 
	internal const int ACCOUNT_SAVE 			= 0x909; 

	internal const int APPLE_LOGIN 				= 0x1000; 
	internal const int APPLE_LOGIN_IS_CAN_USE 	= 0x1001; 

	internal const int FB_LOGIN 				= 0x1100; 
	internal const int FB_GET_USER_INFO 		= 0x1101; 
	internal const int FB_GET_FRIEND_INFO 		= 0x1102; 

	internal const int RANK_CHECK_ACTIVE 		= 0x1200; 
	internal const int RANK_UPLOAD_USER_BOARD_DATA		= 0x1201; 
	internal const int RANK_GET_USER_BORAD_DATA 		= 0x1202; 
	internal const int RANK_GET_RANGE_BOARD_DATA 		= 0x1203; 
	internal const int RANK_GET_OFFSET_BOARD_DATA 		= 0x1204; 
	internal const int RANK_FETCH_HISTORICAL_INDEX 		= 0x1205; 

	internal const int SPEECH_REC_START 		= 0x1300; 
	internal const int SPEECH_REC_STOP 			= 0x1301; 

	internal const int CUS_SERVICE_DIALOG 		= 0x1400; 
	internal const int CUS_SERVICE_QA 			= 0x1401; 

	internal const int WORD_DIC_QUERY 			= 0x1500; 

	internal const int EV_DL_CODE_LISTENER		= 0x1600; 
	internal const int DL_SHARE_SESSION 		= 0x1601; 
	internal const int DL_SHARE 				= 0x1602; 

	internal const int DL_SENDER_GET_TASK_STATUS 	= 0x1603; 

	internal const int DL_RECIPIENT_GET_TASK_INFO 	= 0x1604; 
	internal const int DL_RECIPIENT_UPDATE_TASK		= 0x1605; 
	internal const int UT_UPDATE_CD_KEY_STATUS			= 0x1606; 

	internal const int AILV_ENABLE				= 0x1700; 
	internal const int AILV_EVENT 				= 0x1701; 
	internal const int AILV_GET_DIF 			= 0x1702; 
	internal const int AILV_GA_EVENT 			= 0x1703; 

	internal const int FIR_P_HIGH_PURCHASE		= 0x1900;
	internal const int FIR_P_LOW_PURCHASE		= 0x1901;

	internal const int AB_GET_NODE				= 0x2000;
	internal const int AB_REMOVE_NODE			= 0x2001;

	internal const int LORROFEN_GET_IS_LEISURE_GAME	= 0x2100;
	internal const int LORROFEN_LEISURE_GAME_SUBJECT	= 0x2101;

	internal const int LORROFEN_GET_IS_MARKET		= 0x2102; 
	internal const int LORROFEN_GOTO_MARKET		= 0x2103; 

	internal const int LORROFEN_GET_IS_PAY			= 0x2104; 
	internal const int LORROFEN_PAY				= 0x2105; 
	internal const int LORROFEN_EV_PAY				= 0x2106;

	internal const int LORROFEN_GET_IS_CUSTOMER_SERVICE	= 0x2107;

	internal const int LORROFEN_GET_REMOVE_AD_PRICE	= 0x2108;

	/// <summary>
	/// Used by YBGetStringConfig and YBGetIntConfig, with the config key as the message.
	/// </summary>
	internal const int LORROFEN_GET_STR_CONFIG 		= 0x2113; 
	internal const int LORROFEN_GET_INT_CONFIG	 	= 0x2114; 
} 
/// <summary>
/// Serializable so JsonUtility can fill it from a JSON object with an ITEM field.
/// </summary>
[System.Serializable]
public class IAPItem
{  
	public string ITEM;	
} 
  
/// <summary>
/// Its field names match the KEY and VALUE properties of the JSON that ACCSetData builds; Invoke's
/// editor branch parses it and stores VALUE under KEY in PlayerPrefs.
/// </summary>
[System.Serializable]
public class CloudSaveItem
{  
	public string KEY;
	public string VALUE;
} 
