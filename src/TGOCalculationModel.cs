/*
 * Plain serializable record of three integer fields, with no behaviour.
 */
using System;

[Serializable]
public class TGOCalculationModel
{
    public int showTimes;
    public int lastShowTime;
    public int hitTimes;
}
