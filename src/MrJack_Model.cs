/*
 * Plain data holders with public fields for system configuration, hall rooms, paged hall
 * responses, user profiles, card positions and chosen cards; they hold no logic beyond one
 * constructor default. HallData keeps its payload as an untyped LitJson JsonData, so the reader
 * decides how to interpret it.
 */
using LitJson;

public class MrJack_Model
{
}

public class SystemConfig
{
    public int version;
    public string updateurl;
    public string ruleintroduceurl;
    public int istest;
    public int forceupdate;
    public string updatemessage;
    public string shareurl;
    public string notification;
    public string shareimgurl;
}

public class RoomModel
{
    public string gameid;
    public int gametype;
    public int roomtime;
    public int nownum;
    public int roomid;
    public string roomtitle;
    public int issystem;
    public int roomstatus;
}

public class HallData
{
    public int result;
    public string message;
    public int page;
    public int total;
    public int totalPage;
    public JsonData data;
}
public class UserModel
{
    public string userid;
    public string username;
    public string nickname;
    public string avatarurl;
    public int level;
    public int exp;
    public int total_game_number;
    public int win_game_jack;
    public int lose_game_jack;
    public int win_game_police;
    public int lose_game_police;

    /// <summary>
    /// Only userid gets a starting value, so a fresh profile reads as an empty string rather than
    /// null; every other field keeps its type default.
    /// </summary>
    public UserModel()
    {
        userid = string.Empty;
    }
}
public class CardLocation
{
    public int chess_num;
    public int map_num;
}
public class Choosed_card
{
    public int card;
    public int isjack;
}
