/*
 * Singleton component that persists across scene loads and sets up the app at Start: frame rate,
 * background running, DataMgr data at version "2.0", an AudioMgr added to its own GameObject, and
 * EldaRaSDK. YB_AdNgsShow gates EldaRaSDK.AdNgsShow by level on Android.
 */
using UnityEngine;
public class GameApp : XMonoSingleton<GameApp>
{

	// Use this for initialization
	void Start()
	{
		DontDestroyOnLoad(gameObject);
		Application.targetFrameRate = 60;
		Application.runInBackground = true;
		DataMgr.Instance.Create("2.0");
		AddGlobalMgr<AudioMgr>();
		EldaRaSDK.Init("", "");
	}

	public void AddGlobalMgr<T>() where T : Component
	{
		gameObject.AddComponent<T>();
	}

	public static void YB_AdNgsShow(string node, string startKey, string intervalKey, int curLevel)
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			int globaInsertAppStartLevel = EldaRaSDK.YBGetIntConfig(startKey, 6);
			int insertAppInterval = EldaRaSDK.YBGetIntConfig(intervalKey, 2);
			// With the fallback values 6 and 2, levels 6, 8 and 10 show, 7 doesn't, and anything
			// below 6 never does; the interval config must be nonzero, since % by 0 throws.
			if (curLevel - globaInsertAppStartLevel >= 0 && ((curLevel - globaInsertAppStartLevel) % insertAppInterval == 0))
			{
				EldaRaSDK.AdNgsShow(node);
			}
		}
		else
		{
			// Every other platform, the editor included, shows on each call.
			EldaRaSDK.AdNgsShow(node);
		}
	}
}
