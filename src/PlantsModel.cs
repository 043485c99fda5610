/*
 * Loads the plant JSON table from Resources and reads one numeric field of one row, picked by a
 * plant level and a data type. Levels are one-based: the level is shifted down to a list index,
 * and anything at or below 1 falls back to the first row.
 */
using System.Collections.Generic;

using UnityEngine;

using UnityEngine;
using System.Collections.Generic;
[System.Serializable]
public class PlantsModel
{
    public const string path = "config/plant";
    public static PlantsModel Load()
    {
        // Resources.Load finds the text asset by this path under a Resources folder, without
        // extension; JsonUtility fills the plant list from the JSON field of the same name.
        return JsonUtility.FromJson<PlantsModel>(Resources.Load<TextAsset>(path).text);
    }
    public List<PlantItem> plant;
    /// <summary>
    /// 获得花朵数据
    /// </summary>
    /// <param name="level">对应花的等级</param>
    /// <param name="type">花的数据类型</param>
    public int GetPlantData(int level, PlantDataType type)
    {
        int num = 0;
        // Level 3 reads plant[2]; levels 1, 0 and negatives all read plant[0]; a level past the
        // end of the list throws.
        level -= 1;
        if (level <= 0)
        {
            level = 0;
        }
        switch (type)
        {
            case PlantDataType.exp:
                num = plant[level].exp;
                break;
            case PlantDataType.steps:
                num = plant[level].steps;
                break;
            case PlantDataType.energy:
                num = plant[level].energy;
                break;
            case PlantDataType.energySpeed:
                num = plant[level].energySpeed;
                break;
            case PlantDataType.diamond:
                num = plant[level].diamond;
                break;
            case PlantDataType.offlineEnergy:
                num = plant[level].offlineEnergy;
                break;
            case PlantDataType.offlineLimit:
                num = plant[level].offlineLimit;
                break;
            case PlantDataType.Coin:
                num = plant[level].Coin;
                break;
            case PlantDataType.CoinTime:
                num = plant[level].CoinTime;
                break;
            case PlantDataType.Undo:
                num = plant[level].Undo;
                break;
            case PlantDataType.UndoTime:
                num = plant[level].UndoTime;
                break;
            case PlantDataType.Hint:
                num = plant[level].Hint;
                break;
            case PlantDataType.HintTime:
                num = plant[level].HintTime;
                break;
            case PlantDataType.Solve:
                num = plant[level].Solve;
                break;
            case PlantDataType.SolveTime:
                num = plant[level].SolveTime;
                break;
            // A type with no case here returns the starting 0.
            default:
                break;
        }
        return num;
    }
}
