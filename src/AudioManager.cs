/*
 * Lazily creates one AudioManager on a new object that survives scene loads, and plays the button
 * click through it. Awake runs inside AddComponent, so the AudioSource exists before Instance
 * returns. The clip is loaded from Resources on every click and is skipped if missing.
 */
using UnityEngine;

/// <summary>
/// 大厅音效：按钮点击声
/// </summary>
public class AudioManager : MonoBehaviour
{
    private static AudioManager instance = null;
    private AudioSource audioSource;

    public static AudioManager Instance()
    {
        if (instance == null)
        {
            GameObject go = new GameObject("AudioManager");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<AudioManager>();
        }
        return instance;
    }

    void Awake()
    {
        audioSource = gameObject.AddComponent<AudioSource>();
    }

    public void PlayBtnClick()
    {
        if (audioSource == null)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
        }
        AudioClip clip = Resources.Load<AudioClip>("Audio/btn_click");
        if (clip != null)
        {
            audioSource.PlayOneShot(clip);
        }
    }
}
