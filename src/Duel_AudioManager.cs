/*
 * Plays the duel's sounds through one persistent GameObject with three AudioSources. One source
 * plays music and long sounds, each replacing the last; the other two overlay one-shot game and
 * button effects. Every call loads its clip by name from Resources under Sounds/Duel/ and stores
 * that name in lastSound. The Instance getter creates the object on first use and keeps it across
 * scene loads.
 */
using UnityEngine;

/// <summary>
/// 机械枭雄的背景音乐、游戏音效和按钮音效 (声音名称见 Duel_AudioName)，单例，跨场景保留
/// </summary>
public class Duel_AudioManager : MonoBehaviour
{
    private static Duel_AudioManager instance = null;

    private AudioSource longSource;       // 背景音乐和较长的声音
    private AudioSource gameSource;       // 游戏音效
    private AudioSource operateSource;    // 按钮音效

    public string lastSound;              // 最近播放的声音

    public static Duel_AudioManager Instance
    {
        get
        {
            // Awake runs inside AddComponent, so instance and the three sources are already set
            // before this getter returns.
            if (instance == null)
            {
                GameObject obj = new GameObject("Duel_AudioManager");
                DontDestroyOnLoad(obj);
                instance = obj.AddComponent<Duel_AudioManager>();
            }
            return instance;
        }
    }

    private void Awake()
    {
        instance = this;
        longSource = gameObject.AddComponent<AudioSource>();
        gameSource = gameObject.AddComponent<AudioSource>();
        operateSource = gameObject.AddComponent<AudioSource>();
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    private AudioClip LoadClip(string name)
    {
        // The name is recorded before loading, so lastSound names the request even when no clip is
        // found.
        lastSound = name;
        return Resources.Load<AudioClip>("Sounds/Duel/" + name);
    }

    public void PlayLongSound(string name)
    {
        AudioClip clip = LoadClip(name);
        if (clip != null && longSource != null)
        {
            longSource.clip = clip;
            longSource.Play();
        }
    }

    public void PlayGameSound(string name)
    {
        AudioClip clip = LoadClip(name);
        if (clip != null && gameSource != null)
        {
            gameSource.PlayOneShot(clip);
        }
    }

    public void PlayOperateSound(string name)
    {
        AudioClip clip = LoadClip(name);
        if (clip != null && operateSource != null)
        {
            operateSource.PlayOneShot(clip);
        }
    }

    public void StopAllSound()
    {
        if (longSource != null)
            longSource.Stop();
        if (gameSource != null)
            gameSource.Stop();
        if (operateSource != null)
            operateSource.Stop();
    }
}
