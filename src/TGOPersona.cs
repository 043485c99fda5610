/*
 * Keeps the user profile that ad and operation strategies are tested against, with all values held
 * in the TGDUserData singleton. MigrateData copies values once from the native plugin store, and
 * InitData then updates the install day, last-open day, open count and day counter at launch.
 * InsertUserData stamps profile values into an event hashtable, and GetUserConditionValue maps
 * condition names to profile fields. AnalyzingCondition and AnalyzingCalculation decide whether a
 * strategy node may fire, using per-node show and hit counts kept in m_TGOCalculationDic.
 * SetHitByNode records a show after a node fires and mirrors its show count into TGDUserData, so
 * GetCalculationModel can reload it on a later launch the same day.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TGOPersona{
    
    private static TGOPersona _instance;
    /// <summary>
    /// Lazily created on first access. The constructor is public, so any instance made with new has
    /// its own node table, separate from this one.
    /// </summary>
    public static TGOPersona Instance{
        get{
            if(_instance==null){
                _instance = new TGOPersona();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Runs once, guarded by m_Bool_FirstMigrate, which is cleared and saved at the end, so later
    /// calls return at once. Each field is read by key from the plugin. When the plugin returns
    /// null or empty, the field keeps its current value, except the first four, which become empty
    /// strings. A non-numeric int or float value makes Parse throw before the flag is cleared, so
    /// the migration runs again on the next call.
    /// </summary>
    public void MigrateData () {

        if(!TGDUserData.GetInstance().m_Bool_FirstMigrate){
            TGLog.Log_Strategy(" 不是第一次迁移数据 ");
            return;
        }

        TGDUserData.GetInstance().S_PROMOTION_SHOWTIMES = GetStrData("S_PROMOTION_SHOWTIMES","");
        TGDUserData.GetInstance().PROMOTION_S_NOW = GetStrData("PROMOTION_S_NOW","");
        TGDUserData.GetInstance().PROMOTION_I_LASTBUY = GetStrData("PROMOTION_I_LASTBUY","");
        TGDUserData.GetInstance().S_CONFIG_AILV = GetStrData("S_CONFIG_AILV","");
        
        // The stored tag list is one '|'-joined string. Each piece is appended without the
        // duplicate check that SetOPSTAG makes.
        string[] temp_Array_TAG =  GetStrData("TEMP_OPS_TAG_LIST","").Split('|');
        for(int i =0;i<temp_Array_TAG.Length;i++){
            TGDUserData.GetInstance().m_List_TAG.Add(temp_Array_TAG[i]);
        }

        //设备时间装换
        TGDUserData.GetInstance().USER_I_DAY_INSTALL = GetIntData("USER_I_DAY_INSTALL",TGDUserData.GetInstance().USER_I_DAY_INSTALL);
        TGDUserData.GetInstance().USER_I_DAY_LASTOPEN = GetIntData("USER_I_DAY_LASTOPEN",TGDUserData.GetInstance().USER_I_DAY_LASTOPEN);
        TGLog.Log_Test(" 222222222222222222 ");
        //状态字段
        TGDUserData.GetInstance().USER_I_STATUS_SUB = GetIntData("USER_I_STATUS_SUB",TGDUserData.GetInstance().USER_I_STATUS_SUB);
        TGDUserData.GetInstance().USER_I_STATUS_REMOVEADS = GetIntData("USER_I_STATUS_REMOVEADS",TGDUserData.GetInstance().USER_I_STATUS_REMOVEADS);
        TGDUserData.GetInstance().USER_I_STATUS_RATE = GetIntData("USER_I_STATUS_RATE",TGDUserData.GetInstance().USER_I_STATUS_RATE);
        TGDUserData.GetInstance().USER_I_STATUS_FB_FOLLOW = GetIntData("USER_I_STATUS_FB_FOLLOW",TGDUserData.GetInstance().USER_I_STATUS_FB_FOLLOW);
        TGDUserData.GetInstance().USER_I_STATUS_TW_FOLLOW = GetIntData("USER_I_STATUS_TW_FOLLOW",TGDUserData.GetInstance().USER_I_STATUS_TW_FOLLOW);
        TGDUserData.GetInstance().USER_I_STATUS_LOGIN = GetIntData("USER_I_STATUS_LOGIN",TGDUserData.GetInstance().USER_I_STATUS_LOGIN);
        //行为字段
        TGDUserData.GetInstance().USER_I_TIMES_OPENDAY = GetIntData("USER_I_TIMES_OPENDAY",TGDUserData.GetInstance().USER_I_TIMES_OPENDAY);
        TGDUserData.GetInstance().USER_I_TIMES_OPEN = GetIntData("USER_I_TIMES_OPEN",TGDUserData.GetInstance().USER_I_TIMES_OPEN);
        TGDUserData.GetInstance().USER_I_TIMES_SHARE = GetIntData("USER_I_TIMES_SHARE",TGDUserData.GetInstance().USER_I_TIMES_SHARE);
        TGDUserData.GetInstance().USER_I_TIMES_PLAY = GetIntData("USER_I_TIMES_PLAY",TGDUserData.GetInstance().USER_I_TIMES_PLAY);
        TGDUserData.GetInstance().USER_I_TIMES_IAP = GetIntData("USER_I_TIMES_IAP",TGDUserData.GetInstance().USER_I_TIMES_IAP);
        TGDUserData.GetInstance().USER_I_TIMES_VIDEO = GetIntData("USER_I_TIMES_VIDEO",TGDUserData.GetInstance().USER_I_TIMES_VIDEO);
        TGDUserData.GetInstance().USER_I_TIMES_NGS = GetIntData("USER_I_TIMES_NGS",TGDUserData.GetInstance().USER_I_TIMES_NGS);
        TGDUserData.GetInstance().USER_F_AMOUNT_IAP = GetFloatData("USER_F_AMOUNT_IAP",TGDUserData.GetInstance().USER_F_AMOUNT_IAP);
        TGDUserData.GetInstance().USER_I_AILV_EXE_VERSION = GetIntData("USER_I_AILV_EXE_VERSION",TGDUserData.GetInstance().USER_I_AILV_EXE_VERSION);
        TGDUserData.GetInstance().USER_I_AILV_SOCRE = GetIntData("USER_I_AILV_SOCRE",TGDUserData.GetInstance().USER_I_AILV_SOCRE);
        TGDUserData.GetInstance().USER_I_AILV_CONFIG_TYPE = GetIntData("USER_I_AILV_CONFIG_TYPE",TGDUserData.GetInstance().USER_I_AILV_CONFIG_TYPE);
        TGDUserData.GetInstance().USER_I_OFFLINE_TIME = GetIntData("USER_I_OFFLINE_TIME",TGDUserData.GetInstance().USER_I_OFFLINE_TIME);
        TGDUserData.GetInstance().USER_I_REAL_LEVEL = GetIntData("USER_I_REAL_LEVEL",TGDUserData.GetInstance().USER_I_REAL_LEVEL);
        // The plugin key here is USER_I_SINGLE_LEVEL, not the field's own name.
        TGDUserData.GetInstance().USER_I_LV = GetIntData("USER_I_SINGLE_LEVEL",TGDUserData.GetInstance().USER_I_LV);
        TGDUserData.GetInstance().USER_S_INSTANCE_VERSION = GetStrData("USER_S_INSTANCE_VERSION",TGDUserData.GetInstance().USER_S_INSTANCE_VERSION);
        TGDUserData.GetInstance().USER_I_MAX_LV = GetIntData("USER_I_MAX_LV",TGDUserData.GetInstance().USER_I_MAX_LV);
        TGDUserData.GetInstance().USER_I_GAP_NGS = GetIntData("USER_I_GAP_NGS",TGDUserData.GetInstance().USER_I_GAP_NGS);
        TGDUserData.GetInstance().USER_I_GAP_VIDEO = GetIntData("USER_I_GAP_VIDEO",TGDUserData.GetInstance().USER_I_GAP_VIDEO);
        TGDUserData.GetInstance().USER_S_TOPIC = GetStrData("USER_S_TOPIC",TGDUserData.GetInstance().USER_S_TOPIC);
        TGDUserData.GetInstance().USER_S_EVENT_ID = GetStrData("USER_S_EVENT_ID",TGDUserData.GetInstance().USER_S_EVENT_ID);
        
        // The flag is cleared before Save so that the saved state records the finished migration.
        TGDUserData.GetInstance().m_Bool_FirstMigrate = false;
        TGDUserData.GetInstance().Save();

        string _json = JsonUtility.ToJson(TGDUserData.GetInstance());
        TGLog.Log_Test(" 迁移数据 == "+_json);
    }

    /**
    * 初始化化数据 只在sdk初始化后调用  所以得到的都是上一次的所有数据  所以必须先存储本应用
    */
    public void InitData () {

        int _currentTime = TGUTime.Instance.GetCurrentDate();
        //初始化如果第一次打开赋值
        if(TGDUserData.GetInstance().USER_I_DAY_INSTALL <=0 ){//第一次打开
            TGDUserData.GetInstance().USER_I_DAY_INSTALL = _currentTime;//赋值为现在
            TGDUserData.GetInstance().USER_S_INSTANCE_VERSION = EldaRaSDK.Invoke(TCode.UT_GET_APP_VERSION,"");//记录安装时的版本
        }
        if(TGDUserData.GetInstance().USER_I_DAY_LASTOPEN <=0 ){//第一次打开
            TGDUserData.GetInstance().USER_I_DAY_LASTOPEN = _currentTime;//赋值为现在
        }

        // Day gap since the last open, measured from the stored value.
        TGDUserData.GetInstance().m_Int_DayGapOpen = TGUTime.Instance.GetDistanceDay(TGDUserData.GetInstance().USER_I_DAY_LASTOPEN);
        TGDUserData.GetInstance().m_Int_DayGapInstall = TGUTime.Instance.GetDistanceDay(TGDUserData.GetInstance().USER_I_DAY_INSTALL);
        //如果跨天 天数加 1
        if(TGDUserData.GetInstance().m_Int_DayGapOpen>0){
            TGDUserData.GetInstance().m_Int_DayN = TGDUserData.GetInstance().m_Int_DayN+1;
        }

        TGDUserData.GetInstance().USER_I_DAY_LASTOPEN = _currentTime;
        TGDUserData.GetInstance().m_Int_OpenTimes = TGDUserData.GetInstance().m_Int_OpenTimes+1;

        // Both ad gap stamps reset to 0 each launch. Until SetGapNgs or SetGapVideo runs,
        // GetGapNgs and GetGapVideo return the whole current system time divided by 1000.
        TGDUserData.GetInstance().USER_I_GAP_NGS = 0;
        TGDUserData.GetInstance().USER_I_GAP_VIDEO = 0;
    }


    /// <summary>
    /// Null or empty plugin text gives the default. Any other text goes to int.Parse in the current
    /// culture, which throws FormatException on non-numeric text and OverflowException outside the
    /// int range.
    /// </summary>
    private int GetIntData(string name,int defualtV=0){
        string temp = EldaRaSDK.Invoke(TInternalCode.UT_GET_PLUGIN_DATA,name);

        if(string.IsNullOrEmpty(temp)){
            return defualtV ;
        }else{
            return int.Parse(temp);
        }
    }

    /// <summary>
    /// Same as GetIntData but float.Parse, reading "1.5" with a dot on any device.
    /// </summary>
    private float GetFloatData(string name,float defualtV=0){
        string temp = EldaRaSDK.Invoke(TInternalCode.UT_GET_PLUGIN_DATA,name);

        if(string.IsNullOrEmpty(temp)){
            return defualtV;
        }else{
            return float.Parse(temp, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Only null or empty falls back to the default, so a whitespace-only value is kept as it is.
    /// </summary>
    private string GetStrData(string name,string defualtV=""){
        string temp = EldaRaSDK.Invoke(TInternalCode.UT_GET_PLUGIN_DATA,name);

        if(string.IsNullOrEmpty(temp)){
            return defualtV;
        }else{
            return temp;
        }
    }

    //插入数据
    public Hashtable InsertUserData(Hashtable ht){
        Hashtable _hash = null;
        if(ht==null || ht.Count==0){
            _hash = new Hashtable();
        }else{
            _hash=ht;
        }

        _hash.Add("installDate",""+GetUserConditionValue("installDate"));
        _hash.Add("day",""+GetUserConditionValue("day"));
        _hash.Add("day_n",""+GetUserConditionValue("dayN"));
        _hash.Add("dayGap",""+GetUserConditionValue("dayGap"));
        _hash.Add("openTimes",""+GetUserConditionValue("openTimes"));

        _hash.Add("subStatus",""+GetUserConditionValue("subStatus"));
        _hash.Add("removeAdsStatus",""+GetUserConditionValue("removeAdsStatus"));
        _hash.Add("fbFollowStatus",""+GetUserConditionValue("fbFollowStatus"));
        _hash.Add("twFollowStatus",""+GetUserConditionValue("twFollowStatus"));
        _hash.Add("loginStatus",""+GetUserConditionValue("loginStatus"));
        
        _hash.Add("shareTimes",""+GetUserConditionValue("shareTimes"));
        _hash.Add("playtimes",""+GetUserConditionValue("playTimes"));
        _hash.Add("iapTimes",""+GetUserConditionValue("iapTimes"));
        _hash.Add("iapAmount",""+GetUserConditionValueByFloat("iapAmount"));
        _hash.Add("videoTimes",""+GetUserConditionValue("videoTimes"));
        _hash.Add("ngsTimes",""+GetUserConditionValue("ngsTimes"));

        _hash.Add("text_1",TGDUserData.GetInstance().USER_S_INSTANCE_VERSION);//存储当前版本

        // When present, lv must be a boxed int, and event_id and text_2 must be strings, or these
        // casts throw InvalidCastException.
        int lv = _hash.ContainsKey("lv")?(int)_hash["lv"]:0;
        string eventId = _hash.ContainsKey("event_id")?(string)_hash["event_id"]:"";
        string text_2 = _hash.ContainsKey("text_2")?(string)_hash["text_2"]:"";
        //如果是 主题相同开始事件  并且和当前的存储主题相同  那么判断记录最大关卡信息
        if(eventId.Equals("lvStart")){
            if(text_2.Equals("")||text_2.Equals("main")){
                if(lv>TGDUserData.GetInstance().USER_I_MAX_LV){
                    TGDUserData.GetInstance().USER_I_MAX_LV = lv;//赋值
                }
            }
        }
        //如果userdata中有lv信息，那么记录当前关卡
        if(!_hash.ContainsKey("lv")){
            _hash.Add("lv",TGDUserData.GetInstance().USER_I_LV>0?TGDUserData.GetInstance().USER_I_LV:1);//存储当前的关卡信息
        }else{
            TGDUserData.GetInstance().USER_I_LV = lv;
        }
        _hash.Add("value_1",TGDUserData.GetInstance().USER_I_MAX_LV>0?TGDUserData.GetInstance().USER_I_MAX_LV:1);//存储最大的关卡信息
        // A supplied text_2 becomes the stored topic, whatever its value. A missing one is filled
        // from the stored topic.
        if(_hash.ContainsKey("text_2")){
            TGDUserData.GetInstance().USER_S_TOPIC = (string)_hash["text_2"];//赋值
        }else{
            _hash.Add("text_2", TGDUserData.GetInstance().USER_S_TOPIC);//存储当前的主题
        }
        
        return _hash;
    }

    /**
    * 根据枚举获取具体的值
    */
    public int GetUserConditionValue(string conditionName){
        if(conditionName.Equals("installDate")){
            return TGDUserData.GetInstance().USER_I_DAY_INSTALL;
        }else if(conditionName.Equals("day")){
            return TGDUserData.GetInstance().m_Int_DayGapInstall;
        }else if(conditionName.Equals("dayN")){
            return TGDUserData.GetInstance().m_Int_DayN;
        }else if(conditionName.Equals("dayGap")){
            return TGDUserData.GetInstance().m_Int_DayGapOpen;

        }else if(conditionName.Equals("openTimes")){
            return TGDUserData.GetInstance().m_Int_OpenTimes;
        }else if(conditionName.Equals("subStatus")){
            return TGDUserData.GetInstance().USER_I_STATUS_SUB;
        }else if(conditionName.Equals("removeAdsStatus")){
            return TGDUserData.GetInstance().USER_I_STATUS_REMOVEADS;
        }else if(conditionName.Equals("rateStatus")){
            return TGDUserData.GetInstance().USER_I_STATUS_RATE;
        }else if(conditionName.Equals("fbFollowStatus")){
            return TGDUserData.GetInstance().USER_I_STATUS_FB_FOLLOW;
        }else if(conditionName.Equals("twFollowStatus")){
            return TGDUserData.GetInstance().USER_I_STATUS_TW_FOLLOW;
        }else if(conditionName.Equals("loginStatus")){
            return TGDUserData.GetInstance().USER_I_STATUS_LOGIN;

        }else if(conditionName.Equals("shareTimes")){
            return TGDUserData.GetInstance().USER_I_TIMES_SHARE;
        }else if(conditionName.Equals("playTimes")){
            return TGDUserData.GetInstance().USER_I_TIMES_PLAY;
        }else if(conditionName.Equals("videoTimes")){
            return TGDUserData.GetInstance().USER_I_TIMES_VIDEO;
        }else if(conditionName.Equals("ngsTimes")){
            return TGDUserData.GetInstance().USER_I_TIMES_NGS;
        }else if(conditionName.Equals("lv")){
            return TGDUserData.GetInstance().USER_I_LV;
        }else if(conditionName.Equals("gapNgs")){
            return GetGapNgs();
        }else if(conditionName.Equals("gapVideo")){
            return GetGapVideo();
        }else if(conditionName.Equals("iapTimes")){
            return TGDUserData.GetInstance().USER_I_TIMES_IAP;
        }else if(conditionName.Equals("maxLv")){
            return TGDUserData.GetInstance().USER_I_MAX_LV;
        }else{
            //事件相关的auto计数
            int _local_count = TGDEvent.Instance.GetResLastCount(conditionName);
            if(_local_count>0){
                return _local_count;
            }else{
                return 0;
            }
        }
    }

    /**
    * 根据枚举获取具体的值
    */
    public float GetUserConditionValueByFloat(string conditionName){
        if(conditionName.Equals("iapAmount")){
            return TGDUserData.GetInstance().USER_F_AMOUNT_IAP;
        }
        return 0;
    }

    /**
    * 广告策略用到
    */
    private Dictionary<string,TGOCalculationModel> m_TGOCalculationDic = new Dictionary<string,TGOCalculationModel>();
    public TGOPersona() {
    }

    /// <summary>
    /// Records that the node fired: the show and hit counts each rise by one, and the show time is
    /// stamped. The model is fetched without a config, so a node first seen here starts at hitTimes
    /// 0 and not at any initTimes. The final remove-and-add re-stores the same object that
    /// GetCalculationModel already placed in the table.
    /// </summary>
    public void SetHitByNode(string node){
        TGOCalculationModel model = GetCalculationModel(node);
        model.showTimes= model.showTimes+1;
        TGDUserData.GetInstance().m_Dic_ShowTimes[node] = model.showTimes;
        model.lastShowTime = TGUTime.Instance.GetSystemTime();
        model.hitTimes= model.hitTimes+1;

        if(m_TGOCalculationDic.ContainsKey(node)){
            m_TGOCalculationDic.Remove(node);
        }
        m_TGOCalculationDic.Add(node,model);
        
    }

    /**
    * 解析条件  
    */
    public bool AnalyzingCondition(string condition){
        if(string.IsNullOrEmpty(condition)){
            return true;
        }
        //用到的字典
        Dictionary<string,TGOMathModel> dicCon = TGUtil.Instance.ParseMathDic(condition);//数学公式

        bool flag = true;
        foreach(var pair in dicCon){
            float currentValue = GetUserConditionValueByFloat(pair.Key);
            if(currentValue == 0){
                currentValue = GetUserConditionValue(pair.Key);
            }

            string symbol = pair.Value.SYMBOL;
            // Targets are compared as whole numbers, so iapAmount 4.99 fails ">=5" and passes
            // ">4". The TAG key skips parsing, and only "=" and "!=" consult the tag list. An
            // unrecognised symbol leaves flag true, so that pair passes.
            int targetValue = 0;
            if(!pair.Key.Equals("TAG")){
                targetValue= TGUtil.Instance.ParseInt(pair.Value.VALUE);
            }

            if(symbol.Equals(">")){
                flag = currentValue>targetValue?true:false;
            }else if(symbol.Equals("<")){
                flag = currentValue<targetValue?true:false;
            }else if(symbol.Equals(">=")){
                flag = currentValue>=targetValue?true:false;
            }else if(symbol.Equals("<=")){
                flag = currentValue<=targetValue?true:false;
            }else if(symbol.Equals("=")){
                // Tags are stored as id_tagName by SetOPSTAG, so the configured value must match
                // that whole string.
                if(pair.Key.Equals("TAG")){
                    flag = IsContainsTag(pair.Value.VALUE);
                }else{
                    flag = currentValue==targetValue?true:false;
                }
            }else if(symbol.Equals("!=")){
                if(pair.Key.Equals("TAG")){
                    flag = !IsContainsTag(pair.Value.VALUE);
                }else{
                    flag = currentValue==targetValue?false:true;
                }
            }

            if(!flag){
                TGLog.Log_Strategy("不符合条件!  条件为 => ("+pair.Key+" "+symbol+" "+pair.Value.VALUE+")， 对应值为 => "+currentValue);
                return false;
            }
        }
        return true;
    }

    //解析计算方式  解析如果满足情况击中一次
    public bool AnalyzingCalculation(string nodeName,string calculation){
        if(string.IsNullOrEmpty(nodeName) || string.IsNullOrEmpty(calculation)){
            return true;
        }
        Dictionary<string,string> dicCon = TGUtil.Instance.ParseDic(calculation);//普通命令
        //判断节点是否存在
        TGOCalculationModel model = GetCalculationModel(nodeName,dicCon);

        //如果存在  => 判断 三个条件
        //maxTimes
        if(dicCon.ContainsKey(TGCOPSCalculation.maxTimes.ToString())){
            int limit = int.Parse(dicCon[TGCOPSCalculation.maxTimes.ToString()]);
            // With maxTimes 3, checks pass while showTimes is 0, 1 or 2 and fail after the third
            // show. On the same day, this count includes shows restored from m_Dic_ShowTimes.
            if(model.showTimes>=limit){
                TGLog.Log_Strategy("不符合计算方式 配置最大展示次数 = "+limit+" 当前展示次数 = "+model.showTimes);
                return false;
            }
        }
        //CDSeconds
        if(dicCon.ContainsKey(TGCOPSCalculation.cdSeconds.ToString())){
            int cdSeconds = int.Parse(dicCon[TGCOPSCalculation.cdSeconds.ToString()]);
            // The elapsed time is divided by 1000 to give seconds. A node never shown has
            // lastShowTime 0, so the gap is large and the cooldown passes. With cdSeconds 30 and a
            // last show 12000 ms ago, the gap is 12 and the node is blocked.
            int gap = (TGUTime.Instance.GetSystemTime()-m_TGOCalculationDic[nodeName].lastShowTime)/1000;
            if(cdSeconds>gap){
                TGLog.Log_Strategy("不符合计算方式 配置时间间隔 = "+cdSeconds+" 当前距离上一次的时间间隔 = "+gap);
                return false;
            }
        }
        //hitGapTimes
        if(dicCon.ContainsKey(TGCOPSCalculation.hitGapTimes.ToString())){
            int hitGap = int.Parse(dicCon[TGCOPSCalculation.hitGapTimes.ToString()]);
            int hit = m_TGOCalculationDic[nodeName].hitTimes;
            // Passes only when the hit count is a multiple of hitGap, and a hitGap of 0 turns the
            // check off. With hitGap 3 and initTimes 0, hits 0, 3 and 6 pass, while 1, 2, 4 and 5
            // fail. initTimes shifts this phase only when the model is first created here.
            if(hitGap!=0&&hit%hitGap!=0){
                TGLog.Log_Strategy("不符合计算方式 配置击中次数 = "+hitGap+" 当前击中次数 = "+hit);
                return false;
            }
        }
        return true;
    }
    
    /**
    * 获取计算方式的数据模型
    */
    private TGOCalculationModel GetCalculationModel(string node , Dictionary<string,string> dics = null) {
        TGOCalculationModel _tgModel = null;
        //判断节点是否存在
        if(!m_TGOCalculationDic.ContainsKey(node)){
            _tgModel = new TGOCalculationModel();
            _tgModel.showTimes = 0;
            _tgModel.lastShowTime = 0;
            if(dics!=null){
                if(dics.ContainsKey(TGCOPSCalculation.initTimes.ToString())){
                    _tgModel.hitTimes = int.Parse(dics[TGCOPSCalculation.initTimes.ToString()]);
                }else{
                    _tgModel.hitTimes = 0;
                }
            }else{
                _tgModel.hitTimes = 0;//击中次数
            }
            // The saved count is read once, when the node is first loaded; from then on the model
            // in memory counts the shows. m_Int_DayGapOpen is fixed at launch, so a session that
            // runs past midnight keeps the old day's counts.
            if(TGDUserData.GetInstance().m_Int_DayGapOpen == 0){//当前时间和 上次打开的时间的 天数差
                //判断 userdata是否存在信息

                if(TGDUserData.GetInstance().m_Dic_ShowTimes.ContainsKey(node)){//存在键
                    _tgModel.showTimes = TGDUserData.GetInstance().m_Dic_ShowTimes[node];
                }
            }else{//不在同一天
                // On a new day the persisted count for this node also restarts at 0, so daily
                // limits begin again.
                _tgModel.showTimes = 0;
                
                //删除dtatost中的键
                if(TGDUserData.GetInstance().m_Dic_ShowTimes.ContainsKey(node)){//存在键
                    TGDUserData.GetInstance().m_Dic_ShowTimes.Remove(node);
                }
                TGDUserData.GetInstance().m_Dic_ShowTimes[node] = 0;//赋值为0
            }
        }else{
            _tgModel = m_TGOCalculationDic[node];
        }
        
        //移除缓存常量字典
        if(m_TGOCalculationDic.ContainsKey(node)){
            m_TGOCalculationDic.Remove(node);
        }
        m_TGOCalculationDic.Add(node,_tgModel);
        
        return _tgModel;
    }

    /**
    * 设置激活的TAG => 点击广告的时候调用
    */
    public void SetOPSTAG(string id,string tagName){
        string flagName = id+"_"+tagName;
        if(!TGDUserData.GetInstance().m_List_TAG.Contains(flagName)){
            TGDUserData.GetInstance().m_List_TAG.Add(flagName);
        }
    }
    
    /**
    * 是否包含这个TAG => 判断是否满足条形
    */
    public bool IsContainsTag(string opsTag){

        if(TGDUserData.GetInstance().m_List_TAG.Contains(opsTag)){
            return true;
        }
        return false;
    }
    
    //设置 NGS 间隔
    public void SetGapNgs(){
        TGDUserData.GetInstance().USER_I_GAP_NGS = TGUTime.Instance.GetSystemTime();
    }
    //获得NGS间隔
    public int GetGapNgs(){
        return (TGUTime.Instance.GetSystemTime()-TGDUserData.GetInstance().USER_I_GAP_NGS)/1000;
    }
    //设置 Video 间隔
    public void SetGapVideo(){
        TGDUserData.GetInstance().USER_I_GAP_VIDEO = TGUTime.Instance.GetSystemTime();
    }
    //获得Video间隔
    public int GetGapVideo(){
        return (TGUTime.Instance.GetSystemTime()-TGDUserData.GetInstance().USER_I_GAP_VIDEO)/1000;
    }
}
