/*
 * Shows the section-passed panel. SetContentParent borrows a section item's transform, moves it
 * into ContentParent and remembers its old parent and position, and the close path puts it back.
 * Animator events drive the flow: when the enter animation finishes, the animator is switched off,
 * and closing waits for that before it fires the "out" trigger. The end of the "out" animation
 * restores the item and hides this panel. SetContentParent must run before any close, because the
 * restore uses the transform and parent it saves. In episode 1 no buttons are shown, and the panel
 * closes itself when EventAnimEndEpisode1 fires.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CompleteUI : MonoBehaviour
{
    public LyCoins LyCoins;
    public ShowCoinEffect CoinEffect;
    public GameObject ShareButton;
    public GameObject CloseButton;
    public Transform ContentParent;
    public TxShadow PassText;
    public AutoRemove _effect;

    private Animator _animator;
    private Transform _originParent;
    private Transform _contentTran;
    private Vector3 _originLocalPos;
    private SectionsItem sectionItem;
    private bool isGotReward = false;
    private bool isClickBtn = false;
    private int episodeNum;

    void Start()
    {
        _animator = GetComponent<Animator>();
    }

    public void OnClickClose()
    {
        // Blocks repeated clicks; only SetContentParent clears the flag again.
        if (isClickBtn) return;
        isClickBtn = true;
        StartCoroutine(OnCloseUI());
    }

    private IEnumerator WaitFinishAnim(Action nextAction)
    {
        // Polls each frame until the current state on layer 0 has played to its end (normalized
        // time 1), then runs the follow-up action.
        yield return new WaitUntil(() => _animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1);
        nextAction();
    }

    private IEnumerator OnCloseUI()
    {
        // Waits until the animator has been switched off, by EnterAnimFinish or the episode 1
        // event, so a close during the enter animation lets that animation finish before the out
        // trigger is set.
        yield return new WaitUntil(() => _animator.enabled == false);
        _animator.enabled = true;
        _animator.SetTrigger("out");
    }

    private void CloseAnimFinish()
    {
        _contentTran.SetParent(_originParent);
        _contentTran.localPosition = _originLocalPos;
        _contentTran.localScale = Vector3.one;
        // Shows again the pass mark that SetContentParent hid while the item sat in this panel.
        _contentTran.GetComponent<ItemSection>()._pass.gameObject.SetActive(true);
        // Moves the effect, which Set_Effect placed under the crown image, back under this panel.
        _effect.transform.SetParent(this.transform);
        _effect.transform.localPosition = Vector3.zero;
        gameObject.SetActive(false);
    }

    private void EnterAnimFinish()
    {
        _animator.enabled = false;
    }

    public void EventCloseAnimEnd()
    {
        StartCoroutine(WaitFinishAnim(CloseAnimFinish));
    }

    public void EventAnimEndEpisode1()
    {
        if (episodeNum == 1)
        {
            _animator.enabled = false;
            OnClickClose();
        }
    }

    public void EventEnterAnimEnd()
    {
        StartCoroutine(WaitFinishAnim(EnterAnimFinish));
    }

    public void SetContentParent(Transform cont, int episode)
    {
        this.gameObject.SetActive(true);
        _contentTran = cont;
        _originLocalPos = cont.localPosition;
        _originParent = cont.parent;
        _contentTran.GetComponent<ItemSection>()._pass.gameObject.SetActive(false);
        ContentParent.localScale = Vector3.one;
        _contentTran.SetParent(ContentParent);
        _contentTran.localPosition = new Vector3(0, 515, 0);

        _contentTran.GetComponent<ItemSection>()._imgStatus.GetComponent<CrownAnimEnd>().Set_Effect(_effect);

        isGotReward = false;
        isClickBtn = false;

        // Picks the second-to-last unlocked section, for example index 1 when three sections are
        // unlocked.
        sectionItem = DataMgr.Instance.GetSectionsItem(DataMgr.Instance.GetUnlockSectionCount() - 2);
        PassText.text = sectionItem.Description1;
        episodeNum = episode;
        if (episode == 1)
        {
            ShareButton.SetActive(false);
            CloseButton.SetActive(false);
        }
        else
        {
            ShareButton.SetActive(false);
            CloseButton.SetActive(true);
        }
    }

    public void PlayShake() //震动
    {
        if (XMonoSingleton<AudioMgr>.Instance._isOpenShake)
        {
            EldaRaSDK.UTVibrate(TVibParam.SUCCESS);
        }
    }

    public void OnClickShare()
    {
        XMonoSingleton<AudioMgr>.Instance.SoundPlay("btn");
        string message = "我在款游戏里获得了 " + sectionItem.NAME + " 段位, 你敢来挑战吗! https://apps.example/app/game";
        EldaRaSDK.OPShare(null, message, "", "");
    }

    private void ShowCoinEffect()
    {
        CoinEffect.ShowEffect(LyCoins.Icon.transform, Game.Instance.GameUI.CoinPos.position, 0.4f);
    }

    public void OnShareDone(int type, string msg)
    {
    }
}
