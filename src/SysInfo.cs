/*
 * Sets the screen orientation while remembering the previous one; SetLastScreenOrientation
 * restores it, and because restoring records the current value, repeated calls swap between two
 * orientations.
 */
using UnityEngine;

/// <summary>
/// 屏幕方向切换，记住上一次的方向以便恢复
/// </summary>
public static class SysInfo
{
    private static ScreenOrientation curOrientation = ScreenOrientation.Portrait;
    private static ScreenOrientation lastOrientation = ScreenOrientation.Portrait;

    public static void SetScreenOrientation(ScreenOrientation orientation)
    {
        lastOrientation = curOrientation;
        curOrientation = orientation;
        Screen.orientation = orientation;
    }

    public static void SetLastScreenOrientation()
    {
        SetScreenOrientation(lastOrientation);
    }
}
