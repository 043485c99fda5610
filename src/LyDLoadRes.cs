/*
 * Loading screen that fills a bar over two seconds with DOTween, then hands off either straight to
 * the first level for a new player or to the main menu, and hides itself. The SDK's age icon is
 * switched on before the bar runs and off when it ends.
 */
using UnityEngine.UI;

using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LyDLoadRes : XLayer
{
    public Image LoadingBar;
    public LyGame GameUI;
    public LyMain MainUI;
    private void Start()
    {
        // On iPhone, until the privacy prompt has been accepted, the bar runs only after it
        // completes; once accepted, the bar runs at once as elsewhere.
        if (Application.platform == RuntimePlatform.IPhonePlayer && PlayerPrefs.GetInt("PrivacyPolicy", 0) == 0)
        {
                EldaRaSDK.GetInstance().SetPrivacyPolicy(true, () =>
                {
                    EldaRaSDK.GetInstance().UnityAgeAppropriateIcon(true);
                    // Tweens fillAmount from its current value to 1 over 2 seconds; FinishLoading
                    // runs only when the tween completes.
                    DOTween.To(
                           () => LoadingBar.fillAmount, // getter
                           x => LoadingBar.fillAmount = x,
                           1f, 2f).SetEase(Ease.InOutCirc)
                       .OnComplete(FinishLoading);
                });
        }
        else
        {
             EldaRaSDK.GetInstance().UnityAgeAppropriateIcon(true);
            DOTween.To(
                                            () => LoadingBar.fillAmount, // getter
                                            x => LoadingBar.fillAmount = x,
                                            1f, 2f).SetEase(Ease.InOutCirc)
                                        .OnComplete(FinishLoading);
        }
    }

    private void FinishLoading()
    {  
        EldaRaSDK.GetInstance().UnityAgeAppropriateIcon(false);
        EldaRaSDK.GetInstance().UnityOpenAntiaddiction();
        // An unlocked-levels index of 0 starts level 1 in the game layer directly, with the main
        // layer hidden and moved to x 2048.
        if (DataMgr.Instance.GetUnLockLevelsIndex() == 0)
        {
            MainUI.gameObject.SetActive(false);
            MainUI.transform.localPosition = new Vector3(2048,0,0);
            DataMgr.Instance.ReSetCurrentLevel(1);
            GameUI.EventEnterLayer();
        }
        else
        {
            MainUI.gameObject.SetActive(true);
        }

        this.gameObject.SetActive(false);
    }
}
