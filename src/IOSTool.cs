/*
 * Wraps two native functions that are linked into the iOS build as __Internal. One checks whether
 * an app answering a URL scheme is installed, and the other opens that app. The install check also
 * stores each answer in a static table keyed by scheme.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;


public class IOSTool : MonoBehaviour
{
    [DllImport("__Internal", EntryPoint = "_IOS_IsInstallApp")]
    private extern static bool _IOS_IsInstallApp(string packageIOSName);

    [DllImport("__Internal", EntryPoint = "_IOS_OpenApp")]
    private extern static bool _IOS_OpenApp(string packageIOSName);

    /// <summary>
    /// 调用原生iOS判断应用是否安装。
    /// </summary>
    /// <param name="packageIOSName">iOS使用URLScheme判断，所以此处传入URLScheme，参数名为packageIOSName。</param>
    /// <returns></returns>
    public static bool Unity_IOS_IsInstallApp(string packageIOSName)
    {
        bool returnvalue = _IOS_IsInstallApp(packageIOSName);
        // Each call overwrites the entry for its scheme, so the table holds the latest answer for
        // every scheme queried.
        IsInstallAppTable[packageIOSName] = returnvalue;
        return returnvalue;
    }

    /// <summary>
    /// 调用iOS原生方法启动app。
    /// </summary>
    /// <param name="packageIOSName">iOS使用URLScheme启动指定app，此处传入URLScheme，参数名为packageIOSName</param>
    /// <returns></returns>
    public static bool Unity_IOS_OpenApp(String packageIOSName)
    {
        return _IOS_OpenApp(packageIOSName);
    }

    static private Dictionary<string, bool> IsInstallAppTable = new Dictionary<string, bool>();
}
