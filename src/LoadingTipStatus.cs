using UnityEngine;

/// <summary>
/// 加载提示状态
/// </summary>
public enum LoadingTipStatus
{
    /// <summary>
    /// None is first, so it is the default value.
    /// </summary>
    None,
    WaitRelease,
    WaitLoad,
    Loaded
}
