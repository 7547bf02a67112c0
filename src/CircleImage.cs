using UnityEngine.UI;

/// <summary>
/// 圆形头像图片：按圆形裁切显示的 Image（电脑版本不绘制，只保存图片）。
/// </summary>
public class CircleImage : Image
{
}
