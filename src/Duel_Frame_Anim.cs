/*
 * Plays a sprite sequence once on whichever of Image and SpriteRenderer the object has, holding
 * each frame for frameTime seconds, then calls onFinished. The last frame stays shown.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 帧动画：依次显示 frames 中的图片，播放一次后回调
/// </summary>
public class Duel_Frame_Anim : MonoBehaviour
{
	public Sprite[] frames;
	public float frameTime = 0.05f;

	public void play_once(Action onFinished)
	{
		StartCoroutine(PlayOnce(onFinished));
	}

	private IEnumerator PlayOnce(Action onFinished)
	{
		Image image = GetComponent<Image>();
		SpriteRenderer sr = GetComponent<SpriteRenderer>();
		// With no frames the loop is skipped and onFinished runs at once, inside play_once.
		int count = frames == null ? 0 : frames.Length;
		for (int i = 0; i < count; i++)
		{
			if (image != null)
			{
				image.sprite = frames[i];
			}
			if (sr != null)
			{
				sr.sprite = frames[i];
			}
			yield return new WaitForSeconds(frameTime);
		}
		if (onFinished != null)
		{
			onFinished();
		}
	}
}
