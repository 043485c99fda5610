/*
 * Sets the tip icon from a fixed mapping of names to sprites loaded from Resources.
 */
using UnityEngine;
using UnityEngine.UI;

public class SurpriseLvTip : MonoBehaviour
{
    public Image Icon;

    /// <summary>
    /// 开始一个彩蛋关需要提示的东西
    /// </summary>
    public void SetSurLvTipStatus(string iconName)
    {
        switch (iconName)
        {
            case "bonus":
                Icon.sprite = Resources.Load<Sprite>("texture/new-main_coin");
                break;

            case "spin":
                Icon.sprite = Resources.Load<Sprite>("texture/new-main_spin");
                break;

            case "crown":
                Icon.sprite = Resources.Load<Sprite>("texture/new-main_crown");
                break;

            default:
                break;
        }

        // Runs for every name, so an unknown name keeps the old sprite but still resizes the image
        // to that sprite's native size.
        Icon.SetNativeSize();
    }
}
