/*
 * Loads a sprite from a URL into an Image, using one static URL-to-sprite cache shared by all
 * instances. Each Image's first sprite is remembered per component, so an empty URL or ResetImage
 * can restore it. A cached URL applies at once. Any other URL starts a download, which on success
 * caches the sprite and applies it only if it is still the latest URL requested through this
 * component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// 异步下载网络图片（头像、游戏封面、物品）并显示到 Image 上，下载过的图片缓存在内存里。
/// 调用方隐藏列表时 StopAllCoroutines 停止下载。
/// </summary>
public class AsyncImageDownload : MonoBehaviour
{
    static readonly Dictionary<string, Sprite> cache = new Dictionary<string, Sprite>();
    readonly Dictionary<Image, Sprite> defaultSprites = new Dictionary<Image, Sprite>();

    /// <summary>
    /// 最后一次请求显示的地址
    /// </summary>
    public string url;

    public void SetAsyncImage(string url, Image img)
    {
        if (img == null)
        {
            return;
        }
        if (!defaultSprites.ContainsKey(img))
        {
            defaultSprites[img] = img.sprite;
        }
        this.url = url;
        if (string.IsNullOrEmpty(url))
        {
            ResetImage(img);
            return;
        }
        Sprite sprite;
        if (cache.TryGetValue(url, out sprite))
        {
            img.sprite = sprite;
            return;
        }
        // Unity cannot start coroutines on an inactive object, so a request made while hidden is
        // skipped and the image keeps its current sprite.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(DownloadImage(url, img));
        }
    }

    public void SetAsyncCircleImage(string url, CircleImage img)
    {
        SetAsyncImage(url, img);
    }

    public void SetAsyncRectangleImage(string url, RectangleImage img)
    {
        SetAsyncImage(url, img);
    }

    /// <summary>
    /// 恢复为预制体上的默认图片
    /// </summary>
    public void ResetImage(Image img)
    {
        if (img == null)
        {
            return;
        }
        Sprite sprite;
        if (defaultSprites.TryGetValue(img, out sprite))
        {
            img.sprite = sprite;
        }
    }

    IEnumerator DownloadImage(string url, Image img)
    {
        UnityWebRequest request = UnityWebRequest.Get(url);
        yield return request.SendWebRequest();
        // On failure nothing is cached, so a later request for the same URL downloads again.
        if (request.isNetworkError || request.isHttpError)
        {
            Debug.Log("AsyncImageDownload failed: " + url + " " + request.error);
            yield break;
        }
        // The 2x2 size is only initial; LoadImage resizes the texture to the decoded image.
        Texture2D texture = new Texture2D(2, 2);
        texture.LoadImage(request.downloadHandler.data);
        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        sprite.name = url;
        cache[url] = sprite;
        // 下载期间可能又请求了别的图片，只显示最后一次请求的
        if (img != null && this.url == url)
        {
            img.sprite = sprite;
        }
    }
}
