/*
 * Scales coordinates from a 750 by 1334 design layout to the current screen's pixel size.
 */
using UnityEngine;

public class DeviceTools
{
    public static float TransformToDeviceX(int x)
    {
        return (float)(x) / 750f * UnityEngine.Screen.width;
    }

    public static float TransformToDeviceY(int y)
    {
        return (float)(y) / 1334f * UnityEngine.Screen.height;
    }
}
