/// <summary>
/// 网络消息命令
/// </summary>
public enum NET_MSG
{
    /// <summary>
    /// 登录到账户
    /// </summary>
    LoginService = 0, 
    /// <summary>
    /// 注册账户
    /// </summary>
    RegisterService = 1, 
    /// <summary>
    /// Numbered to match the server opcodes; adding or moving a member changes the wire value.
    /// </summary>
    GetHallListService = 2, 
    /// <summary>
    /// 是否能进入房间
    /// </summary>
    CanJoinService = 3, 
    /// <summary>
    /// 新建房间
    /// </summary>
    CreateRoom = 4, 
    /// <summary>
    /// 获取用户信息
    /// </summary>
    GetUserInfoService = 5, 
    /// <summary>
    /// 快速加入游戏
    /// </summary>
    QuickJoin = 6, 
    /// <summary>
    /// 更新账户密码
    /// </summary>
    UpdatePasswordService = 7, 
    /// <summary>
    /// 更新账户密码（使用手机方式）
    /// </summary>
    UpdatePasswordWithPhone = 8, 
    /// <summary>
    /// 更新个人信息
    /// </summary>
    UpdateUserinfo = 9, 
    /// <summary>
    /// 绑定手机号码
    /// </summary>
    BindPhoneServiceRequest = 10,
    /// <summary>
    /// 获取当前系统配置
    /// </summary>
    GetCurrentSystemConfig = 11
}
