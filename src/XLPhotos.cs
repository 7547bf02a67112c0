/*
 * Opens the native photo picker and turns its reply into XLPhoto objects for a caller-supplied
 * delegate. Every public overload funnels into the five-argument showPhotoPicker, which stores the
 * delegate in a static field and passes a static handler to the native library. The handler reads
 * a result code and, on success, parses a JSON array of objects, making one XLPhoto per origin or
 * path key it finds. Only one delegate is kept, so a new picker call replaces the previous call's
 * delegate.
 */
using System.Runtime.InteropServices;
using System.Collections.Generic;
using UnityEngine;
using AOT;
using XLJson;

/// <summary>
/// 请求访问苹果相册图片，模拟谷歌接口代码
/// </summary>
public class XLPhotos
{
    /// <summary>
    /// Native library name that DllImport loads the picker from.
    /// </summary>
    const string LIBRARY_NAME = "xl_photos";

    /// <summary>
    /// Native entry point; it shares its name with the public overloads but takes the native-side
    /// delegate type, which keeps the signatures distinct.
    /// </summary>
    [DllImport(LIBRARY_NAME, CallingConvention = CallingConvention.Cdecl)]
    static extern void showPhotoPicker(XLPhotoNitaveCallback callback, int maxSelectedCount, int gifEnable, int cropWidth, int cropHeight);
    /// <summary>
    /// Delegate from the most recent picker call; the native handler reads it.
    /// </summary>
    static XLPhotoCallback xlPhotoCallback;

    /// <summary>
    /// 相片选择回调
    /// </summary>
    /// <param name="photos">选择的相片</param>
    /// <param name="result">结果 <see cref="Result"/></param>
    public delegate void XLPhotoCallback(List<XLPhoto> photos, Result result);

    /// <summary>
    /// One picked image; as built by the handler, either originBase64 or path is set, and
    /// thumbBase64 is never filled.
    /// </summary>
    public class XLPhoto
    {
        /// <summary>
        /// 缩略图 base64
        /// </summary>
        public string thumbBase64;

        /// <summary>
        /// 原图 base64
        /// </summary>
        public string originBase64;

        /// <summary>
        /// 图片文件路径
        /// </summary>
        public string path;
    }

    /// <summary>
    /// 图片选择结果
    /// </summary>
    public enum Result
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success,

        /// <summary>
        /// 取消
        /// </summary>
        Cancel,

        /// <summary>
        /// 权限拒绝
        /// </summary>
        PermissionDenied,

        /// <summary>
        /// 限制访问相册
        /// </summary>
        Restricted
    }

    /// <summary>
    /// Native reply shape: photos is a JSON string and result is a code from 0 to 3.
    /// </summary>
    private delegate void XLPhotoNitaveCallback(string photos, int result);

    /// <summary>
    /// The attribute lets this static method be passed to native code as a callback under AOT
    /// compilation.
    /// </summary>
    [MonoPInvokeCallback(typeof(XLPhotoNitaveCallback))]
    private static void HandleXLPhotoNitaveCallback(string photos, int result)
    {
        // With no stored delegate, the reply is dropped.
        if (xlPhotoCallback != null)
        {
            // Non-success results still receive this list, left empty.
            List<XLPhoto> resultPhotos = new List<XLPhoto>();
            switch (result)
            {
                // Code 0 is success, and only this branch parses photos.
                case 0:
                    // Expects a JSON array whose elements are objects; each element is cast to a
                    // string-keyed dictionary.
                    List<object> jsphotos = (List<object>)Json.Deserialize(photos);
                    foreach (object obj in jsphotos)
                    {
                        var dict = (Dictionary<string, object>)obj;
                        // An element with both keys yields two XLPhoto objects, one holding the
                        // base64 and one holding the path; for example, two elements each with
                        // origin and path give four entries.
                        if (dict.ContainsKey("origin"))
                        {
                            string originBase64 = (string)dict["origin"];
                            XLPhoto xLPhoto = new XLPhoto();
                            xLPhoto.originBase64 = originBase64;
                            resultPhotos.Add(xLPhoto);
                        }
                        if (dict.ContainsKey("path"))
                        {
                            string path = (string)dict["path"];
                            XLPhoto xLPhoto = new XLPhoto();
                            xLPhoto.path = path;
                            resultPhotos.Add(xLPhoto);
                        }
                    }
                    xlPhotoCallback.Invoke(resultPhotos, Result.Success);
                    break;
                case 1:
                    xlPhotoCallback.Invoke(resultPhotos, Result.Cancel);
                    break;
                case 2:
                    xlPhotoCallback.Invoke(resultPhotos, Result.PermissionDenied);
                    break;
                // Codes outside 0 to 3 match no case, so the delegate is not called.
                case 3:
                    xlPhotoCallback.Invoke(resultPhotos, Result.Restricted);
                    break;
            }
        }
    }

    /// <summary>
    /// 打开相册选择图片
    /// </summary>
    /// <param name="callback">回调， <see cref="XLPhotoCallback"/></param>
    /// <param name="maxCount">最大图片选择数</param>
    /// <param name="gifEnable">选择图片时，是否选择显示gif图片</param>
    /// <param name="cropWidth">图片裁剪宽度, 为0时不启用裁剪功能</param>
    /// <param name="cropHeight">图片裁剪高度, 为0时不启用裁剪功能</param>
    public static void showPhotoPicker(XLPhotoCallback callback, int maxCount, int gifEnable, int cropWidth, int cropHeight)
    {
        Debug.Log("showPhotoPicker");
        // The delegate is stored before the picker opens so the handler can find it.
        xlPhotoCallback = callback;
        // Overload resolution picks the private extern here because the handler is an
        // XLPhotoNitaveCallback.
        showPhotoPicker(HandleXLPhotoNitaveCallback, maxCount, gifEnable, cropWidth, cropHeight);
    }

    /// <summary>
    /// 打开相册选择图片
    /// </summary>
    /// <param name="callback">回调， <see cref="XLPhotoCallback"/></param>
    /// <param name="maxCount">最大图片选择数</param>
    /// <param name="cropWidth">图片裁剪宽度, 为0时不启用裁剪功能</param>
    /// <param name="cropHeight">图片裁剪高度, 为0时不启用裁剪功能</param>
    public static void showPhotoPicker(XLPhotoCallback callback, int maxCount, int cropWidth, int cropHeight)
    {
        // GIF display off (0), cropping as given.
        showPhotoPicker(callback, maxCount, 0, cropWidth, cropHeight);
    }

    /// <summary>
    /// 打开相册选择图片
    /// </summary>
    /// <param name="callback">回调， <see cref="XLPhotoCallback"/></param>
    /// <param name="maxCount">最大图片选择数</param>
    /// <param name="gifEnable">选择图片时，是否选择显示gif图片</param>
    public static void showPhotoPicker(XLPhotoCallback callback, int maxCount, int gifEnable)
    {
        // Zero crop width and height turn cropping off, per the parameter docs.
        showPhotoPicker(callback, maxCount, gifEnable,0,0);
    }

    /// <summary>
    /// 打开相册选择图片
    /// </summary>
    /// <param name="callback">回调， <see cref="XLPhotoCallback"/></param>
    /// <param name="maxCount">最大图片选择数</param>
    public static void showPhotoPicker(XLPhotoCallback callback, int maxCount)
    {
        // No GIFs and no cropping.
        showPhotoPicker(callback, maxCount, 0, 0, 0);
    }

    /// <summary>
    /// 打开相册选择图片
    /// </summary>
    /// <param name="callback">回调， <see cref="XLPhotoCallback"/></param>
    public static void showPhotoPicker(XLPhotoCallback callback)
    {
        // Defaults to picking one image with no GIFs and no cropping.
        showPhotoPicker(callback, 1,0,0,0);
    }
}
