/*
 * Sends share requests to the native SDK and tracks, per task, which users have completed it.
 * Answers come back through EldaRaSDK.CallBack, subscribed in the private constructor. Share
 * results go to the IDeepLink listener, and task status answers with code 200 are merged into a
 * task-to-users list stored as JSON in PlayerPrefs. After a merge, the listener gets the full user
 * list when the task is the install or level task, and A_UpdateCompleteUser removes users from the
 * stored list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TGDeepLink
{
    private static TGDeepLink _instance;
    public static TGDeepLink Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TGDeepLink();
            }
            return _instance;
        }
    }
    /// <summary>
    /// When true, every save of the user list is also written to the Unity log.
    /// </summary>
    public bool isTest = true;
    private string STORAGE_USERS = "Storage_users";

    /// <summary>
    /// Compared with incoming task ids to pick which listener method hears about completions.
    /// </summary>
    public string TASK_INSTALL = "";
    public string TASK_LEVEL = "";

    private TGDeepLink()
    {
        // Subscribing here means that the first access to Instance is enough to receive callbacks.
        EldaRaSDK.CallBack += CallBack;
    }

    IDeepLink iDeepLink;
    public void setListener(IDeepLink iDeepLink)
    {
        this.iDeepLink = iDeepLink;
    }
    /// <summary>
    /// setListener must be called before an OP_SHARE or a successful DL_SENDER_GET_TASK_STATUS answer arrives, since iDeepLink is used
    /// without a null check.
    /// </summary>
    private void CallBack(int type, string msg)
    {
        if (type == TCode.OP_SHARE)
        {
            // Only the exact text true counts as success; anything else reports a failed share.
            bool isSuccess = msg.Equals("true");

            iDeepLink.Share(isSuccess);
        }
        else if (type == TCode.DL_SENDER_GET_TASK_STATUS)
        {
            TGDLGetTaskStatus data = JsonUtility.FromJson<TGDLGetTaskStatus>(msg);
            // Answers with any other code are ignored and nothing is stored.
            if (data.code.Equals("200"))
            {
                SaveCompleteUser(data.task_id, data.config.cpt_users);
            }
        }
    }


    /// <summary>
    /// Has no work to do, because setup already happens when Instance first creates the object.
    /// </summary>
    public void Init()
    {
    }

    public void Share(string text)
    {
        Hashtable data = new Hashtable();
        data.Add("text", text);
        // The image field is always sent empty.
        data.Add("img", "");
        string json = TGUtil.Instance.GetJsonByHashtable(data, null);
        EldaRaSDK.Invoke(TCode.OP_SHARE, json);
    }

    public void DLShare(string text, string url, string task_id)
    {
        Hashtable data = new Hashtable();
        data.Add("text", text);
        data.Add("url", url);
        data.Add("task_id", task_id);
        string json = TGUtil.Instance.GetJsonByHashtable(data, null);
        EldaRaSDK.Invoke(TCode.DL_SHARE, json);
    }

    private void SaveCompleteUser(string task_id, List<string> cpt_users)
    {
        // A null result or a missing list is replaced by an empty one, so the first save builds
        // the structure.
        TGStorageUsersList users = JsonUtility.FromJson<TGStorageUsersList>(PlayerPrefs.GetString(STORAGE_USERS, ""));
        if (users == null)
        {
            users = new TGStorageUsersList();
        }
        if (users.list == null)
        {
            users.list = new List<TGStorageUsers>();
        }

        int postion = -1;
        for (int i = 0; i < users.list.Count; i++)
        {
            if (users.list[i].task_id.Equals(task_id))
            {
                postion = i;
                break;
            }
        }

        if (postion == -1)
        {
            TGStorageUsers storageUsers = new TGStorageUsers();
            storageUsers.task_id = task_id;
            // A new task stores the incoming list object itself rather than a copy.
            storageUsers.cpt_users = cpt_users;
            users.list.Add(storageUsers);
            postion = users.list.Count - 1;
        }
        else
        {
            // Merging skips users already present: stored [a, b] with incoming [b, c] becomes [a,
            // b, c].
            for (int i = 0; i < cpt_users.Count; i++)
            {
                if (!users.list[postion].cpt_users.Contains(cpt_users[i]))
                {
                    users.list[postion].cpt_users.Add(cpt_users[i]);
                }
            }
        }
        string json = JsonUtility.ToJson(users);
        if (isTest)
        {
            UnityEngine.Debug.Log(" A - 保存用户数据 = " + json);
        }
        PlayerPrefs.SetString(STORAGE_USERS, json);

        // The listener receives the whole accumulated list, not just the users in this answer.
        if (task_id.Equals(TASK_INSTALL))
        {
            iDeepLink.A_TaskComplete_Instance(users.list[postion].cpt_users);
        }
        else if (task_id.Equals(TASK_LEVEL))
        {
            iDeepLink.A_TaskComplete_Level(users.list[postion].cpt_users);
        }
    }

    public void A_UpdateCompleteUser(string task_id, List<string> cpt_users)
    {
        TGStorageUsersList users = JsonUtility.FromJson<TGStorageUsersList>(PlayerPrefs.GetString(STORAGE_USERS, ""));
        if (users == null)
        {
            users = new TGStorageUsersList();
        }
        if (users.list == null)
        {
            users.list = new List<TGStorageUsers>();
        }

        int postion = -1;
        for (int i = 0; i < users.list.Count; i++)
        {
            if (users.list[i].task_id.Equals(task_id))
            {
                postion = i;
                break;
            }
        }

        if (postion == -1)
        {
            // An unknown task is left untouched and nothing is written.
            return;
        }
        else
        {
            // Removes each given user once: stored [a, b, c] with [b] leaves [a, c]; merging never
            // adds duplicates, so one removal clears the user.
            for (int i = (cpt_users.Count - 1); i >= 0; i--)
            {
                if (users.list[postion].cpt_users.Contains(cpt_users[i]))
                {
                    users.list[postion].cpt_users.Remove(cpt_users[i]);
                }
            }
        }
        string json = JsonUtility.ToJson(users);
        if (isTest)
        {
            UnityEngine.Debug.Log(" A - 更新完成用户 = " + json);
        }
        PlayerPrefs.SetString(STORAGE_USERS, json);
    }
}

[System.Serializable]
public class TGDLGetTaskStatus
{
    public string code;
    public string task_id;
    public TGDLGetTaskStatusConfig config;
}
[System.Serializable]
public class TGDLGetTaskStatusConfig
{
    public List<string> cpt_users;
}

[System.Serializable]
public class TGStorageUsersList
{
    public List<TGStorageUsers> list;
}

[System.Serializable]
public class TGStorageUsers
{
    public string task_id;
    public List<string> cpt_users;
}

[System.Serializable]
public class TGSharedLinkModel
{
    /// <summary>
    /// 分享时覆盖
    /// </summary>
    public string type;
    /// <summary>
    /// 分享时覆盖
    /// </summary>
    public string user_id;
    /// <summary>
    /// 点击详情时为空
    /// </summary>
    public string task_id;
    /// <summary>
    /// 分享时覆盖
    /// </summary>
    public string error;
}
