/*
 * Maps level numbers to sections and sections to level counts using each row's inclusive START to
 * END range.
 */
using System.Collections.Generic;

using UnityEngine;
using System.Collections.Generic;
using System.Security.Principal;

using UnityEngine;

[System.Serializable]
public class SectionsItem
{
    public int ID;
    public string NAME;
    public int START;
    public int END;
    public string Description;
    public string Description1;
    public string Reward;
}
[System.Serializable]
public class SectionsModel
{
    public List<SectionsItem> sections;
    public const string path = "config/sections";
    public static SectionsModel Load()
    {
        return JsonUtility.FromJson<SectionsModel>(Resources.Load<TextAsset>(path).text);
    }
    public int GetSectionByPart(int part)
    {
        // Returns the ID of the first row whose END is at least part, so rows must be in ascending
        // END order; e.g. ENDs 20 and 40 put part 25 in the second row. Past every END it returns
        // the row count.
        foreach (var item in sections)
        {
            if (part <= item.END)
            {
                return item.ID;
            }
        }
        return sections.Count;
    }
    public int GetLevelsCountInSection(int index)
    {
        SectionsItem curIndex = sections[index];
        // START 21 and END 40 give 20 levels; index is a list position, not an ID.
        int disValue = curIndex.END - curIndex.START + 1;
        return disValue;
    }
}
