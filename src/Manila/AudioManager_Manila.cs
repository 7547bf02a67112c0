/*
 * Keeps one audio object for Manila with two AudioSources: a looping one for background music and
 * one for one-shot effects. Both load clips by name from Resources under Sounds/Manila. Instance
 * builds the object on first use and marks it to survive scene loads. Awake registers the
 * component and adds the sources. OnDestroy clears the static reference, so the next Instance
 * access builds a fresh object.
 */
using UnityEngine;

namespace Manila
{
    /// <summary>
    /// 马尼拉音效和背景音乐，单例，跨场景保留(游戏结束时由 PanelGameOver 销毁)
    /// </summary>
    public class AudioManager_Manila : MonoBehaviour
    {
        public static AudioManager_Manila instance;

        private AudioSource musicSource;
        private AudioSource soundSource;

        public static AudioManager_Manila Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject obj = new GameObject("AudioManager_Manila");
                    // Marked before AddComponent. Awake runs inside AddComponent and sets instance
                    // itself.
                    DontDestroyOnLoad(obj);
                    instance = obj.AddComponent<AudioManager_Manila>();
                }
                return instance;
            }
        }

        private void Awake()
        {
            // Assigning here also registers a component that was added some other way than through
            // Instance.
            instance = this;
            musicSource = gameObject.AddComponent<AudioSource>();
            musicSource.loop = true;
            soundSource = gameObject.AddComponent<AudioSource>();
        }

        private void OnDestroy()
        {
            // Only clears the reference when it still points at this object, so destroying a stale
            // copy leaves the live one registered.
            if (instance == this)
            {
                instance = null;
            }
        }

        /// <summary>
        /// 播放音效(AudioType_Manila)
        /// </summary>
        public void PlayExfSound(string name)
        {
            AudioClip clip = Resources.Load<AudioClip>("Sounds/Manila/" + name);
            if (clip != null && soundSource != null)
            {
                // PlayOneShot lets several effects overlap on the same source without replacing
                // its clip.
                soundSource.PlayOneShot(clip);
            }
        }

        public void PlayBackgroundMusic()
        {
            if (musicSource == null)
            {
                return;
            }
            musicSource.clip = Resources.Load<AudioClip>("Sounds/Manila/" + BgAudioType_Manila.Sound_Background);
            musicSource.Play();
        }

        public void StopBackgroundMusic()
        {
            if (musicSource != null)
            {
                musicSource.Stop();
            }
        }

        public void PauseBackgroundMusic()
        {
            if (musicSource != null)
            {
                musicSource.Pause();
            }
        }

        public void UnPauseBackgroundMusic()
        {
            if (musicSource != null)
            {
                musicSource.UnPause();
            }
        }
    }
}
