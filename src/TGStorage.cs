/*
 * A lazily created singleton over Unity PlayerPrefs: the setters skip null or empty keys and write
 * through, and the getters read back with the caller's default.
 */
using UnityEngine;

public class TGStorage
{
    private static TGStorage _instance;

    public static TGStorage Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TGStorage();
            }
            return _instance;
        }
    }
    private TGStorage()
    {
    
    }
    public void SetInt(string key, int value)
    {
        // A null or empty key stores nothing and reports no error.
        if (string.IsNullOrEmpty(key))
        {
            return;
        }

        // Nothing here calls PlayerPrefs.Save, so when writes reach disk follows Unity's own
        // handling.
        PlayerPrefs.SetInt(key, value);
    }

    public void SetFloat(string key, float value)
    {
        if (string.IsNullOrEmpty(key))
        {
            return;
        }
        PlayerPrefs.SetFloat(key, value);
    }

    public void SetString(string key, string value)
    {
        if (string.IsNullOrEmpty(key))
        {
            return;
        }
        PlayerPrefs.SetString(key, value);
    }

    public int GetInt(string key, int defualtValue = 0)
    {
        // The conditional yields defualtValue itself, so a missing key returns whatever default
        // was passed, e.g. GetInt("k", 5) gives 5.
        return PlayerPrefs.GetInt(key, defualtValue != 0 ? defualtValue : 0);
    }

    public float GetFloat(string key,float defualtValue = 0)
    {
        return PlayerPrefs.GetFloat(key, defualtValue != 0 ? defualtValue : 0);
    }

    public string GetString(string key,string defualtValue = null)
    {
        return PlayerPrefs.GetString(key, defualtValue !=null ? defualtValue : null);
    }
}
