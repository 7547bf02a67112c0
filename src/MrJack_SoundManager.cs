/*
 * Sets up a looping background music source and an effect source at Awake, and publishes itself in
 * the static instance. The saved switches are checked on each play call. Muting leaves playback
 * running, so RecoverSound resumes where it was.
 */
using UnityEngine;

/// <summary>
/// 杰克先生的音乐与音效
/// 开关存在 PlayerPrefs 的 "MusicStatus" / "SoundStatus"（"false" 为关）；语音时静音。
/// </summary>
public class MrJack_SoundManager : MonoBehaviour
{
	public static MrJack_SoundManager instance;
	public AudioSource _music;
	public AudioSource _sound;
	/// <summary>
	/// 最近一次播放的音效
	/// </summary>
	public MrJack_SoundType _lastSound;

	void Awake()
	{
		// The last component to wake replaces any earlier instance.
		instance = this;
		// _music and _sound must be assigned before Awake, since it writes to _music at once.
		_music.clip = Resources.Load<AudioClip>("Sounds/Jack/background");
		_music.loop = true;
	}

	public void PlayBackgroundMusic()
	{
		if (PlayerPrefs.GetString("MusicStatus", "defaultValue") != "false" && !_music.isPlaying)
		{
			_music.Play();
		}
	}

	public void StopBackgroundMusic()
	{
		_music.Stop();
	}

	public void PlayExfSound(MrJack_SoundType type)
	{
		if (PlayerPrefs.GetString("SoundStatus", "defaultValue") != "false")
		{
			_lastSound = type;
			// Effect clips are loaded each time from a path built from the enum name.
			_sound.clip = Resources.Load<AudioClip>("Sounds/Jack/" + type);
			_sound.Play();
		}
	}

	public void SilenceSound()
	{
		_music.mute = true;
		_sound.mute = true;
	}

	public void RecoverSound()
	{
		_music.mute = false;
		_sound.mute = false;
	}
}
