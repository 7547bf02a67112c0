using UnityEngine;

/// <summary>
/// 杰克先生的音乐与音效
/// </summary>
public class MrJack_SoundManager : MonoBehaviour
{
	public static MrJack_SoundManager instance;

	void Awake()
	{
		instance = this;
	}

	public void PlayBackgroundMusic()
	{
	}

	public void StopBackgroundMusic()
	{
	}

	public void PlayExfSound(MrJack_SoundType type)
	{
	}

	public void SilenceSound()
	{
	}

	public void RecoverSound()
	{
	}
}
