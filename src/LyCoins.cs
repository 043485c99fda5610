/*
 * Pop-up layer that shows a coin or item reward, or a purchase status message, and credits the
 * reward to the shared data manager as it shows it. Each show method opens the layer, sets the
 * icon and one of two texts, then schedules Close two seconds later; the back button closes it
 * sooner.
 */
using UnityEngine;
using UnityEngine.UI;

public class LyCoins : XLayer
{
    public Text _txStatus;
    public Text _txCoins;
    public Image Icon;

    /// <summary>
    /// coins is either an amount or a status code: above zero credits that many coins, 0 shows
    /// purchase success, -1 shows purchase failure without a sound, -2 shows restore success; any
    /// other negative value only sets the icon.
    /// </summary>
    public void ShowNotice(int coins)
    {
        EventEnterLayer();

        Icon.sprite = Resources.Load<Sprite>("texture/coin");
        // Scale is set after SetNativeSize, so the 1.4 factor applies to the sprite's own pixel
        // size.
        Icon.SetNativeSize();
        Icon.transform.localScale = new Vector3(1.4f, 1.4f, 1);
        if (coins > 0)
        {
            XMonoSingleton<AudioMgr>.Instance.SoundPlay("getCoin");
            _txCoins.gameObject.SetActive(true);
            _txStatus.gameObject.SetActive(false);
            _txCoins.text = "+ " + coins;
            DataMgr.Instance.CoinCount += coins;
        }
        else if (coins == 0)
        {
            XMonoSingleton<AudioMgr>.Instance.SoundPlay("getCoin");
            _txCoins.gameObject.SetActive(false);
            _txStatus.gameObject.SetActive(true);
            _txStatus.text = "Purcharse Success";
        }
        else if (coins == -1)
        {
            _txCoins.gameObject.SetActive(false);
            _txStatus.gameObject.SetActive(true);
            _txStatus.text = "Purcharse Failed";
        }
        else if (coins == -2)
        {
            XMonoSingleton<AudioMgr>.Instance.SoundPlay("getCoin");
            _txCoins.gameObject.SetActive(false);
            _txStatus.gameObject.SetActive(true);
            _txStatus.text = "Restore Success";
        }

        // Invoke finds Close by its name, so renaming Close stops the automatic close.
        Invoke("Close", 2f);
    }
    public void ShowGetProps(SpinRewardType selecedType, int num)
    {
        EventEnterLayer();
        _txCoins.gameObject.SetActive(true);
        _txStatus.gameObject.SetActive(false);
        _txCoins.text = "+ " + num;
        switch (selecedType)
        {
            case SpinRewardType.UNDO:
                Icon.sprite = Resources.Load<Sprite>("texture/shop_00");
                // Props are added by reading the stored count and writing back the sum, e.g. 2
                // stored plus num 3 stores 5.
                DataMgr.Instance.SetPropsTimes("Prop_Backward", DataMgr.Instance.GetPropsTimes("Prop_Backward") + num);
                break;
            case SpinRewardType.HINT:
                Icon.sprite = Resources.Load<Sprite>("texture/shop_01");
                DataMgr.Instance.SetPropsTimes("Prop_Hint", DataMgr.Instance.GetPropsTimes("Prop_Hint") + num);
                break;
            case SpinRewardType.SOLVE:
                Icon.sprite = Resources.Load<Sprite>("texture/shop_02");
                DataMgr.Instance.SetPropsTimes("Prop_Solve", DataMgr.Instance.GetPropsTimes("Prop_Solve") + num);
                break;
            case SpinRewardType.Power:
                Icon.sprite = Resources.Load<Sprite>("texture/myplant_energy");
                DataMgr.Instance.PowerCount += num;
                break;
            case SpinRewardType.diamond:
                Icon.sprite = Resources.Load<Sprite>("texture/myplant_diamond");
                DataMgr.Instance.DiamondCount += num;
                break;
        }
        Icon.SetNativeSize();
        Icon.transform.localScale = new Vector3(1.4f, 1.4f, 1);
        Invoke("Close", 2f);
    }
    public void Close()
    {
        EventCloseLayer();
    }

    public override void OnPressBack()
    {
        this.Close();
    }
}
