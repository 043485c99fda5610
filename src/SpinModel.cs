/*
 * Loads the spin reward table, where every row is a plan holding reward amounts and per-type rates
 * as text, and parses the wanted value on request. Amounts are looked up by the plan text as
 * given; rates by an integer plan id, with several rates per cell separated by '&' and picked by
 * position.
 */
using System.Collections.Generic;

using UnityEngine;

using UnityEngine;
using System.Collections.Generic;
[System.Serializable]
public class SpinItem
{
    public string plan;
    public string UNDO;
    public string hint1rate;
    public string HINT;
    public string hint2rate;
    public string SOLVE;
    public string hint3rate;
    public string coins1;
    public string coins1rate;
    public string coins2;
    public string coins2rate;
    public string coins3;
    public string coins3rate;
    public string diamond;
    public string diamondrate;
}
[System.Serializable]
public class SpinModel
{
    public List<SpinItem> Spinprob;
    public const string path = "config/Spinprob";
    public static SpinModel Load()
    {
        return JsonUtility.FromJson<SpinModel>(Resources.Load<TextAsset>(path).text);
    }
    public int GetSpinReward_Num(string id, SpinRewardType type)
    {
        float num = 0;
        // Every row is checked, so if several rows share the plan the last one wins; with no match
        // the result stays 0.
        for (int i = 0; i < Spinprob.Count; i++)
        {
            if (Spinprob[i].plan == (id))
            {
                // Types without a case here, such as Power, leave num at 0.
                switch (type)
                {
                    case SpinRewardType.UNDO:
                        // The table writes decimals with a dot, whatever the device's culture;
                        // float.Parse throws on empty or malformed text.
                        num = float.Parse(Spinprob[i].UNDO, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case SpinRewardType.HINT:
                        num = float.Parse(Spinprob[i].HINT, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case SpinRewardType.SOLVE:
                        num = float.Parse(Spinprob[i].SOLVE, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case SpinRewardType.coins1:
                        num = float.Parse(Spinprob[i].coins1, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case SpinRewardType.coins2:
                        num = float.Parse(Spinprob[i].coins2, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case SpinRewardType.coins3:
                        num = float.Parse(Spinprob[i].coins3, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case SpinRewardType.diamond:
                        num = float.Parse(Spinprob[i].diamond, System.Globalization.CultureInfo.InvariantCulture);
                        break;
                }
            }
        }
        // The cast drops the fraction, so an amount of 2.9 yields 2.
        return (int)num;
    }
    public float GetSpinReward_Rate(int id, SpinRewardType type, int time)
    {
        string num = "";
        // As in GetSpinReward_Num, the last row with the matching plan supplies the text.
        for (int i = 0; i < Spinprob.Count; i++)
        {
            // The integer id is matched as text with ".0" appended, so id 3 matches plan "3.0"
            // only.
            if (Spinprob[i].plan == (id + ".0"))
            {
                switch (type)
                {
                    // Undo, hint and solve read the hint1rate, hint2rate and hint3rate columns
                    // respectively.
                    case SpinRewardType.UNDO:
                        num = Spinprob[i].hint1rate;
                        break;
                    case SpinRewardType.HINT:
                        num = Spinprob[i].hint2rate;
                        break;
                    case SpinRewardType.SOLVE:
                        num = Spinprob[i].hint3rate;
                        break;
                    case SpinRewardType.coins1:
                        num = Spinprob[i].coins1rate;
                        break;
                    case SpinRewardType.coins2:
                        num = Spinprob[i].coins2rate;
                        break;
                    case SpinRewardType.coins3:
                        num = Spinprob[i].coins3rate;
                        break;
                    case SpinRewardType.diamond:
                        num = Spinprob[i].diamondrate;
                        break;
                }
            }
        }
        // time picks one '&'-separated entry: a cell "0.1&0.3&0.6" with time 1 gives 0.3; time
        // must be below the entry count.
        string[] times = num.Split('&');
        return float.Parse(times[time], System.Globalization.CultureInfo.InvariantCulture);
    }
}
