/*
 * Pays out power once a second at a rate taken from DataMgr. UpdateUI sets the rate to the plant
 * level's energy speed plus CurPlantLvExeValue. Update fills the bar over one second and then
 * passes the rate to LyPlant.UpdatePowerCount. OnDisable copies the rate to UIManager.CreatSpeed.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreatePower : MonoBehaviour
{
    public LyPlant LyPlant;
    public Text CurCreateNum;
    public Text CreateSpeedText;
    public Image CountdownBar;
    int _creatSpeed;
    float _grandTotal = 0;

    public void UpdateUI()
    {
        gameObject.SetActive(true);
        _creatSpeed = DataMgr.Instance.GetPlantVarData(DataMgr.Instance.PlantLevel, PlantDataType.energySpeed) + DataMgr.Instance.CurPlantLvExeValue;
        CreateSpeedText.text = _creatSpeed.ToString();
        CurCreateNum.text = CreateSpeedText.text;
    }

    private void Update()
    {
        _grandTotal += Time.deltaTime;
        CountdownBar.fillAmount = _grandTotal / 1;
        if (_grandTotal >= 1)
        {
            // Reset to zero rather than subtracting one, so any overshoot is lost: 1.02 s becomes
            // 0.
            _grandTotal = 0;
            LyPlant.UpdatePowerCount(_creatSpeed);
        }
    }

    private void OnDisable()
    {
        UIManager.Instance.CreatSpeed = _creatSpeed;
    }
}
