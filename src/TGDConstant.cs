/*
 * Holds a single public string constant that other code reads by name.
 */
using UnityEngine;

public class TGDConstant
{
    public const string ONLINE_NAME_OPS = "_Config_TGO_NEW";
}
