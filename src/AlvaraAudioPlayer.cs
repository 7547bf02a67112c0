/*
 * Plays one-shot clips on this object's AudioSource, adding a source on first use if none is
 * attached; a null clip is ignored.
 */
using UnityEngine;

/// <summary>
/// 游戏音效播放器：sounds 在编辑器中按序号连接，按系统的音效开关播放。
/// </summary>
public class AlvaraAudioPlayer : MonoBehaviour
{
	public AudioClip[] sounds;

	private AudioSource audioSource;

	public void playSound(AudioClip clip)
	{
		if (clip == null)
		{
			return;
		}
		if (audioSource == null)
		{
			audioSource = GetComponent<AudioSource>();
			if (audioSource == null)
			{
				audioSource = gameObject.AddComponent<AudioSource>();
			}
		}
		audioSource.PlayOneShot(clip);
	}
}
