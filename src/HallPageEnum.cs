/// <summary>
/// 大厅页面
/// </summary>
public enum HallPageEnum
{
    /// <summary>
    /// main is first, so it is the default page.
    /// </summary>
    main,
    achievement,
    rank,
    shop,
    personal
}
