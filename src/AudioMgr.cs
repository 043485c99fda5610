using UnityEngine;

/// <summary>
/// Plays the game's sounds: each name is a clip path under Resources, played once through this
/// object's AudioSource. The music and shake settings (1 = on) are read when it is enabled.
/// </summary>
public class AudioMgr : XMonoSingleton<AudioMgr>
{
    public bool isMute;
    public bool _isOpenShake;
    protected AudioSource _audioSource;

    void OnEnable()
    {
        isMute = DataMgr.Instance.GetMusic("music", 1) == 0;
        _isOpenShake = DataMgr.Instance.GetShake("shake", 1) == 1;
        if (_audioSource == null)
        {
            _audioSource = gameObject.AddComponent<AudioSource>();
        }
    }

    public void SoundPlay(string name)
    {
        SoundPlay(name, 1f);
    }

    public void SoundPlay(string name, float volume)
    {
        if (isMute)
        {
            return;
        }
        _audioSource.PlayOneShot(Resources.Load<AudioClip>(name), volume);
    }
}
