/*
 * Chooses, per level, whether the player gets the default levels or a level set listed in the
 * Resources JSON config/ABLevel. At a listed start level it rolls 1 to 100 and stores the outcome
 * in PlayerPrefs. At any other level it reads the stored choice back and turns it into an offset
 * from that set's start level. LOCAL means the default levels, and UNDIFIND means a stored choice
 * that no longer matches the config; SetTest forces every roll toward the listed set.
 */
using UnityEngine;
using System.Collections.Generic;

public class TGDTesting
{
    private static TGDTesting _instance;
    public static TGDTesting Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TGDTesting();
            }
            return _instance;
        }
    }

    public string LOCAL = "LOCAL";
    public string UNDIFIND = "UNDIFIND";
    private string USEDATE_ABLVID = "USEDATE_ABLVID";

    private List<ABLevel> levelArr = new List<ABLevel>();

    private bool Test;

    private ABLevels abLevelConfigs;

    /// <summary>
    /// 设置测试模式，每次加载时必须设置为false
    /// </summary>
    /// <param name="test"></param>
    public void SetTest(bool test)
    {
        Test = test;
    }
    /// <summary>
    /// 初始化本地
    /// </summary>
    public void getLocalABLevel()
    {
        // When the asset is missing, abLevelConfigs stays null and the load is tried again on the
        // next getABTestLevel call.
        var textAsset = Resources.Load<TextAsset>("config/ABLevel");
        if (textAsset != null)
        {
            var json = textAsset.text;
            abLevelConfigs = JsonUtility.FromJson<ABLevels>(json);
        }
    }
    /// <summary>
    /// 当前等级获取AB测试指定关卡
    /// ID 
    /// </summary>
    /// <param name="curLevel"></param>
    /// <returns>ID</returns>
    public ABlevelObject getABTestLevel(int curLevel)
    {
        ABlevelObject ret = new ABlevelObject();
        //获取文件
        if (abLevelConfigs == null)
        {
            getLocalABLevel();

            if (abLevelConfigs == null)
            {
                ret.ID = LOCAL;
                return ret;
            }
        }
        //查询
        List<ABLevel> abLevels = abLevelConfigs.ABLevel;
        ABLevel abLevel = null;
        // Entries are scanned in order and the first whose START equals curLevel decides; every
        // call at that level rolls again and overwrites the stored choice.
        for (int i = 0; i < abLevels.Count; i++)
        {
            abLevel = abLevels[i];
            // START is stored as text and may be written like "12.0", with a dot on any device, hence
            // parse as float then truncate; a non-numeric START throws.
            int start = (int)float.Parse(abLevel.START, System.Globalization.CultureInfo.InvariantCulture);
            if (abLevel != null && curLevel == start)  //当开始等级
            {

                // The integer upper bound is exclusive, so ran is 1 to 100 and 50 of those values
                // pick LOCAL; Test sets 100, which always picks the listed set.
                int ran = Random.Range(1, 101);
                if (Test) {
                    ran = 100;
                }

                if (ran <= 50)
                {
                    ret.ID = LOCAL;
                    //保持标记
                    PlayerPrefs.SetString(USEDATE_ABLVID, LOCAL);
                    return ret;
                }
                else {
                    ret.ID = abLevel.ID;
                    ret.INDEX = 0;
                    PlayerPrefs.SetString(USEDATE_ABLVID, ret.ID);
                    return ret;
                }
            }
        }
        //无测试关卡
        //有没有保存
        string ID = PlayerPrefs.GetString(USEDATE_ABLVID, "");
        if (string.IsNullOrEmpty(ID) || ID.Equals(LOCAL))
        {
            ret.ID = LOCAL;
            return ret;
        }
        //初始化在以前AB关卡基础上的ABLEVEL.level相对于abLevel的偏移 -1  0  5
        int curID_index = getABLevelIndexByID(ID);
        //未定义 或者 没有找到返回-1
        if (ID.Equals(UNDIFIND) || curID_index == -1)
        {
            // UNDIFIND is then stored, so every later non-start level returns it until a start
            // level rolls again or resetABTestLevel stores LOCAL.
            PlayerPrefs.SetString(USEDATE_ABLVID, UNDIFIND);
            ret.ID = UNDIFIND;
            return ret;
        }
        else {
            //当前等级在AB只是关卡里面得到index
            //当前级别进行偏移
            //当前开始等级
            abLevel = abLevelConfigs.ABLevel[curID_index];
            int id_startlevel = (int)float.Parse(abLevel.START, System.Globalization.CultureInfo.InvariantCulture);
            ret.ID = ID;
            //设置关卡ID index偏移
            int index = curLevel - id_startlevel;
            // Example: a stored ID whose START is "12" with curLevel 15 gives INDEX 3, and
            // curLevel 10 gives -2, so INDEX can be negative.
            ret.INDEX = index;
            return ret;
        }
    }

    public ABlevelObject resetABTestLevel()
    {
        ABlevelObject ret = new ABlevelObject();

        //设置为本地
        PlayerPrefs.SetString(USEDATE_ABLVID, LOCAL);
        ret.ID = LOCAL;
        return ret;
    }

    /// <summary>
    /// 根据ID获取所属levelID index相对于关卡起始坐标偏移
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    private int getABLevelIndexByID(string id)
    {
        // Called only once abLevelConfigs is loaded; returns the position of the first entry with
        // the ID, or -1.
        for (int i = 0; i < abLevelConfigs.ABLevel.Count; i++)
        {
            var al = abLevelConfigs.ABLevel[i];
            if (id.Equals(al.ID))
            {
                return i;
            }
        }
        return -1;

    }
}

[System.Serializable]
public class ABLevels
{
    public List<ABLevel> ABLevel;
}

[System.Serializable]
public class ABLevel
{
    public string ID;
    public string START;
    public string RES_PATH;
}

[System.Serializable]
public class ABlevelObject
{
    public string ID;
    public string Data;
    public int INDEX;
}
