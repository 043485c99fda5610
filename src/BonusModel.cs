/*
 * Reads the Bonus JSON table from Resources into a list of per-level rows and answers per-level
 * queries by list position, so lv is a zero-based index into Bonus, not a row's ID.
 */
using System.Collections.Generic;

using UnityEngine;

using UnityEngine;
using System.Collections.Generic;
[System.Serializable]
public class BonusItem
{
    public int ID;
    public string bonus;
    public string spin;
    public int diamond;
}
[System.Serializable]
public class BonusModel
{
    public List<BonusItem> Bonus;
    public const string path = "config/Bonus";
    public static BonusModel Load()
    {
        return JsonUtility.FromJson<BonusModel>(Resources.Load<TextAsset>(path).text);
    }
    public bool IsBonusLevel(int lv)
    {
        // True only when the row's bonus text is non-empty; an lv outside the list throws.
        return Bonus[lv].bonus != "";
    }
    public int DiamondNum(int lv)
    {
        return Bonus[lv].diamond;
    }
    public string IsSpinLevel(int lv)
    {
        if (Bonus[lv].spin != "")
        {
            return Bonus[lv].spin;
        }
        else
        {
            return "";
        }
    }
}
