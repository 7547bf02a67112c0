using System.Runtime.CompilerServices;
using System.Resources;


/// <summary>
/// 模式
/// </summary>
public enum CCS_RunMode
{
    /// <summary>
    /// 单机模式
    /// </summary>
    Standalone,

    /// <summary>
    /// 连网模式
    /// </summary>
    Net,

    /// <summary>
    /// Watch and AI sit between Net and None, so their numbers follow that order.
    /// </summary>
    Watch,
    AI,
    /// <summary>
    /// 不是模式
    /// </summary>
    None
}

/// <summary>
/// 关卡游戏地图中建筑类型。包括街道和村庄
/// </summary>
public enum MapUnitKind
{
    /// <summary>
    /// -1 marks an empty cell; the members after it start from 0.
    /// </summary>
    SpaceArea = -1,

    /// <summary>
    /// 街道
    /// </summary>
    Street,
    /// <summary>
    /// 井
    /// </summary>
    Well,
    /// <summary>
    /// 路灯
    /// </summary>
    LightHolder,
    /// <summary>
    /// 房屋
    /// </summary>
    Architecture,
    /// <summary>
    /// 警察岗
    /// </summary>
    PoliceBoardHolder,
    /// <summary>
    /// 插旗子
    /// </summary>
    EscapeRoute
}

/// <summary>
/// 游戏类型
/// </summary>
public enum GameType
{
    /// <summary>
    /// 城堡
    /// </summary>
    Carcassonne = 1,

    /// <summary>
    /// 马尼拉
    /// </summary>
    Manila = 2,

    /// <summary>
    /// 石头
    /// </summary>
    Stones = 3,

    /// <summary>
    /// 开罗
    /// </summary>
    Bricks = 4,

    /// <summary>
    /// 夏洛克
    /// </summary>
    MrJack = 5,

    /// <summary>
    /// 璇玑城
    /// </summary>
    Duel = 6,

    /// <summary>
    /// None follows Duel and so takes the value 7.
    /// </summary>
    None
}

/// <summary>
/// 出牌类型
/// </summary>
public enum CMD
{
    /// <summary>
    /// 系统分配角色
    /// </summary>
    system_allocation_role = 0,
    /// <summary>
    /// jack选牌
    /// </summary>
    jack_choose_card = 1,
    /// <summary>
    /// 亮牌
    /// </summary>
    showJackCard = 2,
    /// <summary>
    /// 系统分配出牌权
    /// </summary>
    system_allocation_card = 3,
    /// <summary>
    /// jack选择第一张牌
    /// </summary>
    jack_choose_firstcard = 4,
    /// <summary>
    /// jack选择第二张牌
    /// </summary>
    jack_choose_secondcard = 5,
    /// <summary>
    /// 侦探选择第一张牌
    /// </summary>
    detective_choose_firstcard = 6,
    /// <summary>
    /// 侦探选择第二张牌
    /// </summary>
    detective_choose_secondcard = 7,
    /// <summary>
    /// 选择无辜的人
    /// </summary>
    holmes_choose_innocent = 8
}

/// <summary>
/// 光和旗子的颜色
/// </summary>
public enum FlagColor
{
    /// <summary>
    /// Blue
    /// </summary>
    Blue,
    /// <summary>
    /// Purple
    /// </summary>
    Purple,
    /// <summary>
    /// Red
    /// </summary>
    Red,
    /// <summary>
    /// Yellow
    /// </summary>
    Yellow,
    /// <summary>
    /// Green
    /// </summary>
    Green,
    /// <summary>
    /// None
    /// </summary>
    None,
}

/// <summary>
/// 关卡选择界面页面类型
/// </summary>
public enum MainPage
{
    /// <summary>
    /// 百科
    /// </summary>
    Encyclopedia,
    /// <summary>
    /// 资讯
    /// </summary>
    Info,
    /// <summary>
    /// 对战
    /// </summary>
    Fight,
    /// <summary>
    /// 帮会
    /// </summary>
    Gang,
    /// <summary>
    /// 个人
    /// </summary>
    Personal
}

/// <summary>
/// 棋子名称
/// </summary>
public enum ChessUnitKind
{
    /// <summary>
    /// Values 1 to 8 are used here; named characters start at 11, leaving 9 and 10 free.
    /// </summary>
    light1 = 1,
    light2 = 2,
    light3 = 3,
    light4 = 4,
    light5 = 5,
    light6 = 6,
    cap0 = 7,
    cap1 = 8,

    // -------------------------------------------------通用参数------------------------
    /// <summary>
    /// 福尔摩斯
    /// </summary>
    Sherlock_Holmes = 11,
    /// <summary>
    /// 华生
    /// </summary>
    John_H_Watson = 12,
    /// <summary>
    /// 古德来下士
    /// </summary>
    Sergeant_Goodley = 13,
    /// <summary>
    /// 史蒂芬
    /// </summary>
    John_Smith = 14,
    /// <summary>
    /// 莱斯特雷德警官
    /// </summary>
    Inspector_Lestrade = 15,
    /// <summary>
    /// 克里德夫人
    /// </summary>
    Miss_Stealthy = 16,
    /// <summary>
    /// 威廉爵士
    /// </summary>
    Sir_William_Gull = 17,
    /// <summary>
    /// 杰里米贝特
    /// </summary>
    Jeremy_Bert = 18,
    /// <summary>
    /// 警方A
    /// </summary>
    PoliceBoardA = 19,
    /// <summary>
    /// 警方B
    /// </summary>
    PoliceBoardB = 20,
    /// <summary>
    /// 警方空白
    /// </summary>
    PoliceBoardEmpty = 21,

}

/// <summary>
/// 梦魇难度级别
/// </summary>
public enum GameDifficulty
{
    /// <summary>
    /// 其他默认显示
    /// </summary>
    Other = 0,
    /// <summary>
    /// 梦魇
    /// </summary>
    Maoxian = 1,
    /// <summary>
    /// 新手
    /// </summary>
    Easy = 2,
    /// <summary>
    /// 玩家
    /// </summary>
    Middle = 3,
    /// <summary>
    /// 高手
    /// </summary>
    Hard = 4
}

/// <summary>
/// 旗子类型
/// </summary>
public enum FlagPosType
{
    /// <summary>
    /// 神殿
    /// </summary>
    Temple = 1,
    /// <summary>
    /// 草地
    /// </summary>
    Grass = 2,
    /// <summary>
    /// 道路
    /// </summary>
    Road = 3,
    /// <summary>
    /// 王城
    /// </summary>
    City = 4,
}

/// <summary>
/// 旗子类型
/// </summary>
public enum FlagType
{
    /// <summary>
    /// 神殿
    /// </summary>
    Temple = 1,
    /// <summary>
    /// 草地
    /// </summary>
    Grass = 2,
    /// <summary>
    /// 道路
    /// </summary>
    Road = 3,
    /// <summary>
    /// 王城
    /// </summary>
    City = 4,
}
