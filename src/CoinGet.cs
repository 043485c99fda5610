/*
 * Loads three config tables of ID-to-amount pairs from JSON text assets under Resources. Each Load
 * reads its asset, fills the object with JsonUtility, and then calls Init, which copies the list
 * into a dictionary so GetValue can look amounts up by ID. Init must run before GetValue, because
 * dic_coin stays null until Init builds it.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;


[Serializable]
public class CoinItem {
	public string ID;
	public int COIN;
}

[Serializable]
public class CoinGet
{
	
	public const string path = "config/coinGet";
	public List<CoinItem> coinGet;
	protected Dictionary<string, int> dic_coin;

	public static CoinGet Load() 
	{
		// Resources.Load returns null when no asset exists at this path, and reading text from it
		// then throws.
		var textAssets = Resources.Load<TextAsset>(path);
        var strList = textAssets.text;
        CoinGet list = JsonUtility.FromJson<CoinGet>(strList);
        list.Init();
        return list;
    }

    public void Init() 
    {
        dic_coin = new Dictionary<string, int>();
        foreach (CoinItem item in coinGet)
        {
			// Dictionary.Add throws ArgumentException on a repeated ID, so every ID in the JSON
			// list must be unique.
			dic_coin.Add(item.ID, item.COIN);
        }
		// The list is dropped after copying, so later lookups go only through dic_coin.
		coinGet = null;
	}

	public int GetValue(string key, int defaultV = 0) 
	{
		// An unknown key gives the caller's default. For example, GetValue("x", 5) returns 5 when
		// the table has no "x".
		if (dic_coin.ContainsKey(key)) 
		{
			return dic_coin[key];
		}

		return defaultV;
	}
}

[Serializable]
public class CoinUse
{
    
    public const string path = "config/coinUse";
	public List<CoinItem> coinUse;
	protected Dictionary<string, int> dic_coin;

	public static CoinUse Load() 
	{
        var textAssets = Resources.Load<TextAsset>(path);
        var strList = textAssets.text;
        CoinUse list = JsonUtility.FromJson<CoinUse>(strList);
        list.Init();
        return list;
	}

	public void Init() 
	{
		dic_coin = new Dictionary<string, int>();
		foreach (CoinItem item in coinUse)
		{
			dic_coin.Add(item.ID, item.COIN);
		}
		coinUse = null;
	}

	public int GetValue(string key, int defaultV = 0) 
	{
		if (dic_coin.ContainsKey(key)) 
		{
			return dic_coin[key];
		}

		return defaultV;
	}

}

[Serializable]
public class CoinBox
{
    
    public const string path = "config/coinBox";
	public List<CoinItem> coinBox;
	protected Dictionary<string, int> dic_coin;

	public static CoinBox Load() {
        var textAssets = Resources.Load<TextAsset>(path);
        var strList = textAssets.text;
        CoinBox list = JsonUtility.FromJson<CoinBox>(strList);
        list.Init();
        return list;
    }

	public void Init() {
		dic_coin = new Dictionary<string, int>();
		foreach (CoinItem item in coinBox)
		{
			dic_coin.Add(item.ID, item.COIN);
		}
		coinBox = null;
	}

	public int GetValue(string key, int defaultV = 0) {
		if (dic_coin.ContainsKey(key)) {
			return dic_coin[key];
		}

		return defaultV;
	}

	public int GetCount(){
		// This counts distinct IDs. DataMgr uses it as the highest box level that can be unlocked.
		return dic_coin.Count;
	}
}
