/// <summary>
/// 设备UI适配工具
/// </summary>
public class Duel_DeviceTools
{
    public Duel_DeviceTools() { }

    /// <summary>
    /// 设备适应X
    /// </summary>
    /// <param name="x"></param>
    /// <returns></returns>
    public static float TransformToDeviceX(float x)
    {
        // Scales from the 750-wide reference screen to the current screen width; e.g. 375 on a
        // 1500-wide screen gives 750.
        return x / 750 * UnityEngine.Screen.width;
    }

    /// <summary>
    /// 设备适应Y
    /// </summary>
    /// <param name="y"></param>
    /// <returns></returns>
    public static float TransformToDeviceY(float y)
    {
        // Height uses the 1334 reference, scaled separately from width, so aspect ratio is not
        // kept.
        return y / 1334 * UnityEngine.Screen.height;
    }
}
