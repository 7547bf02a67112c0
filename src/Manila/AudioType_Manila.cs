/*
 * Collects the string keys for Manila's sound effects as public constants. They cover buttons,
 * coins, game start and win, stocks, piece placement, pirate actions, dice, ship movement and
 * results. Each value is its constant name in lowercase. PanelUnableActionHintMessage, for
 * example, passes one of these keys to AudioManager_Manila.PlayExfSound, so a new sound needs a
 * key in this same form.
 */
namespace Manila
{
    public class AudioType_Manila
    {
        public const string Sound_Btn_Back = "sound_btn_back";
        public const string Sound_Btn_Click = "sound_btn_click";
        public const string Sound_Coin_Get = "sound_coin_get";
        public const string Sound_Coin_Spend = "sound_coin_spend";
        public const string Sound_Game_Start = "sound_game_start";
        public const string Sound_Game_Win = "sound_game_win";
        public const string Sound_Get_Stock = "sound_get_stock";
        public const string Sound_Lay_Insurance = "sound_lay_insurance";
        public const string Sound_Lay_Navigator = "sound_lay_navigator";
        public const string Sound_Lay_Pirate = "sound_lay_pirate";
        public const string Sound_Lay_Port = "sound_lay_port";
        public const string Sound_Lay_Ship = "sound_lay_ship";
        public const string Sound_Lay_Wreck = "sound_lay_wreck";
        public const string Sound_Pirate_Board_Ship = "sound_pirate_board_ship";
        public const string Sound_Pirate_Rob_Ship = "sound_pirate_rob_ship";
        public const string Sound_Rock_Dice = "sound_rock_dice";
        public const string Sound_Ship_Arrive = "sound_ship_arrive";
        public const string Sound_Ship_Moving = "sound_ship_moving";
        public const string Sound_Ship_Wreck = "sound_ship_wreck";
        public const string Sound_Calculate_Result = "sound_calculate_result";
        public const string Sound_Start_For_You = "sound_start_for_you";
        public const string Sound_Stock_Rise_Win_Director = "sound_stock_rise_win_director";
        public const string Sound_Win_Director = "sound_win_director";
    }
}
