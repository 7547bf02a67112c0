using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace WrodCloud.Scirpt.UI.View
{
    /// <summary>
    /// 更换头像：手机上从相册选图（XLPhotos），电脑版本在头像窗口（UIRootManager.prefabAvatarChange，
    /// 窗口上也挂本组件）里输入图片地址。ModifyIconService 成功后刷新个人页头像。
    /// </summary>
    public class ChangeAvatar : MonoBehaviour
    {
        protected void ChangeAvatarRequest()
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
            {
                XLPhotos.showPhotoPicker(OnPhotoPicked, 1, 0, 256, 256);
                return;
            }
            // DestroyImmediate removes any earlier window at once, so the new one is the only
            // child named AvatarChange.
            Transform parent = UIRootManager.Instance.transPopWindow;
            Transform old = parent.Find("AvatarChange");
            if (old != null)
            {
                DestroyImmediate(old.gameObject);
            }
            GameObject go = Instantiate(UIRootManager.Instance.prefabAvatarChange);
            go.name = "AvatarChange";
            go.transform.SetParent(parent, false);
        }

        void OnPhotoPicked(List<XLPhotos.XLPhoto> photos, XLPhotos.Result result)
        {
            // A cancelled or failed pick, no photo, or an empty path sends nothing.
            if (result != XLPhotos.Result.Success || photos.Count == 0 || string.IsNullOrEmpty(photos[0].path))
            {
                return;
            }
            SendModifyIcon("file://" + photos[0].path);
        }

        static void SendModifyIcon(string iconurl)
        {
            // When the configuration has not been loaded the cost is 0, so any nonnegative gold
            // passes the check.
            int cost = NetManager.Instance().systemConfigData != null ? NetManager.Instance().systemConfigData.changeIconCost : 0;
            if (NetManager.Instance().userData.gold < cost)
            {
                CommonFunc.ShowMessage("金币不足", 0f, null);
                return;
            }
            WebSendMessage.Instance().SendModifyIconService(iconurl);
        }

        /// <summary>
        /// 头像窗口的确定按钮
        /// </summary>
        public void OnClick_ConfirmAvatar()
        {
            string iconurl = transform.Find("ImageBG/InputField").GetComponent<InputField>().text.Trim();
            if (iconurl.Length == 0)
            {
                CommonFunc.ShowMessage("头像地址不能为空", 0f, null);
                return;
            }
            SendModifyIcon(iconurl);
            // The window closes only after a nonempty address; an empty one keeps it open with a
            // tip.
            Destroy(gameObject);
        }

        public void OnClick_CloseAvatar()
        {
            Destroy(gameObject);
        }
    }
}
