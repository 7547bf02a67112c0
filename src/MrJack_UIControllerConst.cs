using UnityEngine;

/// <summary>
/// Message keys, phone-number patterns, saved-setting keys and rich-text labels shared by the
/// client UI; values must match the strings the other side sends and reads.
/// </summary>
public class MrJack_UIControllerConst
{
	//是否打印网络延迟信息
	public static readonly bool DEBUG_PING = false;
	//是否打印帧率
	public static readonly bool DEBUG_FPS = false;
	/// <summary>
	/// 加入房间
	/// </summary>
	public const string Join_room = "join_room";
	/// <summary>
	/// 离开房间
	/// </summary>
	public const string Leave_room = "leave_room";
	/// <summary>
	/// Key sent when the local player marks ready; paired with Ready_status for the reported state.
	/// </summary>
	public const string Player_ready = "player_ready";
	/// <summary>
	/// 准备状态
	/// </summary>
	public const string Ready_status = "readystatus";
	/// <summary>
	/// 开始游戏
	/// </summary>
	public const string Start_game = "startgame";
	/// <summary>
	/// 分配角色
	/// </summary>
	public const string Allocation_role = "allocation_role";
	/// <summary>
	/// 本地玩家分配的角色		
	/// </summary>
	public const string Role_kind = "role_kind";
	/// <summary>
	/// 分配给杰克的一对角色卡牌
	/// </summary>
	public const string Jack_cards = "jack_cards";
	/// <summary>
	/// 其他玩家分配的一对角色卡牌
	/// </summary>
	public const string System_allocation_card = "system_allocation_card";
	/// <summary>
	/// 杰克选中的一对角色卡牌
	/// </summary>
	public const string Jack_choose_card = "jack_choose_card";
	/// <summary>
	/// 玩家选中的一对角色卡牌
	/// </summary>
	public const string Player_choosed_card = "player_choosed_card";
	/// <summary>
	/// 地图玩家棋子角色移动后结束自己回合
	/// </summary>
	public const string EndRound = "end_round";
	/// <summary>
	/// 当地图玩家棋子有移动时，其他玩家地图棋子移动
	/// </summary>
	public const string Move_chess = "move_chess";
	/// <summary>
	/// 守夜人华森搜索地图棋子角色
	/// </summary>
	public const string Search_route = "search_route";
	/// <summary>
	/// 夏洛克-福尔摩斯夜晚时期开始，展开暴露列表
	/// </summary>
	public const string Holmes_show_innocent_list = "holmes_show_innocent_list";
	/// <summary>
	/// 夏洛克-福尔摩斯选择的清白的棋子
	/// </summary>
	public const string Holmes_choose_innocent = "holmes_choose_innocent";
	/// <summary>
	/// 侠盗史黛西交换神探福尔摩斯和魔术师古尔的位置
	/// </summary>
	public const string Gull_exchange = "gull_exchange";
	/// <summary>
	/// 警官古德列选择移动角色的技能，当神探、警官、侠盗或魔术师取消移动时其他地图玩家上面的迷雾消失
	/// </summary>
	public const string Cancel_move = "cancel_move";
	/// <summary>
	/// 警官古德列选中棋子交换位置
	/// </summary>
	public const string Goodlay_call_chess = "goodlay_call_chess";
	/// <summary>
	/// 修灯工约翰、守夜人华森和井盖工吉米修灯或提灯
	/// </summary>
	public const string Light_goodlay_call = "light_goodlay_call";
	/// <summary>
	/// 守夜人华生旋转暴露的棋子
	/// </summary>
	public const string John_H_Waston_rotate = "john_H_Waston_rotate";
	/// <summary>
	/// 华生魔术师气球的旋转角度
	/// </summary>
	public const string John_H_Waston_angle_index = "john_H_Waston_angle_index";
	/// <summary>
	/// 游戏结束
	/// </summary>
	public const string Game_end = "game_end";
	/// <summary>
	/// 华生发现杰克后暴露的棋子
	/// </summary>
	public const string Search_route_result = "search_route_result";
	/// <summary>
	/// 修改密码
	/// </summary>
	public const string Change_password = "change_password";
	/// <summary>
	/// 主机设置技能使用先后顺序
	/// </summary>
	public const string Is_skill_first = "is_skill_first";
	/// <summary>
	/// 房间计时
	/// </summary>
	public const string roomtimer = "roomtimer";
	/// <summary>
	/// 找到杰克
	/// </summary>
	public const string Catch_jack = "catch_jack";
	/// <summary>
	/// 放弃找杰克
	/// </summary>
	public const string Player_give_up = "player_give_up";
	/// <summary>
	/// 嫌疑人列表
	/// </summary>
	public const string Suspect_list = "suspect_list";
	/// <summary>
	/// 当玩家操作时是否禁用UI
	/// </summary>
	public const string Canoperate = "canoperate";
	/// <summary>
	/// 杰克暴露
	/// </summary>
	public const string Jack_expose = "jack_expose";
	/// <summary>
	/// 推送包含线索等信息
	/// </summary>
	public const string Gameinfo = "gameinfo";
	/// <summary>
	/// 请求用户信息
	/// </summary>
	public const string Request_userinfo = "request_userinfo";
	/// <summary>
	/// 请求游戏相关信息
	/// </summary>
	public const string Request_gameinfo = "request_gameinfo";

	//正则表达式
	public const string Yidong_phone_num = @"^[1]{1}(([3]{1}[4-9]{1})|([4]{1}[7]{1})|([5]{1}[012789]{1})|([8]{1}[23478]{1})|([9]{1}[89]{1}))[0-9]{8}$";
	/// <summary>
	/// Each carrier pattern requires exactly 11 digits: a leading 1, a two-digit prefix from the
	/// listed set, then 8 digits, anchored at both ends.
	/// </summary>
	public const string Liantong_phone_num = @"^[1]{1}(([3]{1}[0-2]{1})|([4]{1}[5]{1})|([5]{1}[56]{1})|([6]{1}[6]{1})|([7]{1}[6]{1})|([8]{1}[56]{1}))[0-9]{8}$";
	public const string Dianxin_phone_num = @"^[1]{1}(([3]{1}[3]{1})|([5]{1}[3]{1})|([7]{1}[7]{1})|([8]{1}[019]{1}))[0-9]{8}$";
	/// <summary>
	/// Anchored at both ends: a 1 and ten more digits, 11 in all.
	/// </summary>
	public const string Phone_num = @"^[1]{1}[0-9]{10}$";

	/// <summary>
	/// Key names for locally saved login and version settings; changing them loses previously
	/// stored values.
	/// </summary>
	public const string defaultValue = "defaultValue";

	public const string Login_user_name = "login_user_name";
	public const string Login_password = "login_password";
	public const string Logintype = "logintype";
	public const string versionCode = "versionCode";
	/// <summary>
	/// Rich-text labels with hex RGBA colours; they need a UI Text with rich text enabled to render
	/// as colour.
	/// </summary>
	public const string Jack_richtxt = "<color=#3fe2b8ff>杰克</color>";
	public const string Police_richtxt = "<color=#3096f5ff>警探</color>";
	public const string StartText = "<color=#2edb4fff>游戏中</color>";
	public const string No_StartText = "<color=#ff0000ff>未开始</color>";
	public const string DefaultPassword = "123456";


	/// <summary>
	/// Reuse identifier for list row cells; must match the identifier the list view registers.
	/// </summary>
	public const string RowCellReuseIdentifier = "RowCellReuseIdentifier";
}
