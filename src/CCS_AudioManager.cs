/*
 * Plays looping background music and one-shot sound effects from two AudioSource components on one
 * object. Each clip is loaded from Resources by the name of the enum value, and callers reach the
 * manager through a static instance that is created on first use.
 */
using UnityEngine;

/// <summary>
/// 卡卡颂的音乐与音效
/// </summary>
public class CCS_AudioManager : MonoBehaviour
{
    private static CCS_AudioManager instance;
    private AudioSource bgSource;
    private AudioSource exfSource;

    public static CCS_AudioManager Instance()
    {
        if (instance == null)
        {
            // AddComponent runs Awake at once, so the instance and both sources are set before
            // this returns.
            instance = new GameObject("CCS_AudioManager").AddComponent<CCS_AudioManager>();
        }
        return instance;
    }

    void Awake()
    {
        instance = this;
        bgSource = gameObject.AddComponent<AudioSource>();
        bgSource.loop = true;
        exfSource = gameObject.AddComponent<AudioSource>();
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public void PlayExfSound(AudioType type)
    {
        // The clip path is the enum name, so AudioType.put_tile loads Audio/put_tile. PlayOneShot
        // lets effects overlap without touching the music source.
        exfSource.PlayOneShot(Resources.Load<AudioClip>("Audio/" + type));
    }

    public void PlayBackgroundMusic(BgAudioType type)
    {
        bgSource.clip = Resources.Load<AudioClip>("Audio/" + type);
        bgSource.Play();
    }

    public void StopBackgroundMusic()
    {
        bgSource.Stop();
    }

    public void PauseBackgroundMusic()
    {
        bgSource.Pause();
    }

    public void UnPauseBackgroundMusic()
    {
        bgSource.UnPause();
    }
}
