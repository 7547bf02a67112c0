/*
 * Holds the client-side state of the signed-in user in UserData, with the current room and its
 * members, shop goods, rankings, records, chat, achievements, content feeds and settings, and
 * defines the plain data classes that fill its lists. The UserData constructor allocates the
 * lists, then calls ResetData to restore profile defaults and empty most of them. Most Update
 * methods are upserts: they scan a list for a matching key, replace or patch the match, and
 * otherwise append. Get methods do the same linear scan and return null, an empty string or -1 on
 * a miss. Room-member departure depends on the name of the active Unity scene. Ads and record
 * players are ordered by their own order fields.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine.SceneManagement;

/// <summary>
/// Single mutable store shared by callers, with public fields and no locking, so all reads and
/// writes go straight to the same lists.
/// </summary>
public class UserData
{
	#region 个人数据

	public string nickname;
    public int userid;
    public string title;
    public string iconurl;
    public string phonenum;
    public int gold;
    public int diamond;
	public int meili;
	public int level;
    public int exp;
    public int total_game_number;
    public int win_game_num;
    public int lose_game_num;
    public int leave_game_num;
    public int buyRecordDiamondCost;

    /// <summary>
    /// ResetData sets this to 1. GetCurUserGameData uses it to pick the matching entry from
    /// gamedataList.
    /// </summary>
    public int gameid;
    public string gameIcon;
    public bool bIsPlaying;
    public bool bIsGameEnd;
    public bool bIsGameOpen;
    /// <summary>
    /// ResetData refills this with exactly six empty strings, so indexes 0 through 5 exist after
    /// every reset.
    /// </summary>
    public List<string> gameRuleUrlList;

    public List<string> wearedUrlList;
    public List<UserGameData> gamedataList;
    public List<GoodsData> shopGoods;
    public List<GoodsData> myGoodsDataList;

    #endregion

    #region 房间数据

    /// <summary>
    /// ResetData changes only roomid on this object. UpdateRoomData swaps in a whole new instance.
    /// </summary>
    public RoomData curRoomData;
    public int recoverSpeakUserID;
    /// <summary>
    /// ResetData sets this to -1 and callRoomMemberCoolDownTime to 0.
    /// </summary>
    public float callRoomMemberRealTime;
    public float callRoomMemberCoolDownTime;
    public List<RoomItemData> roomItemDataList;
    /// <summary>
    /// Entries are keyed by userid. UpdateRoomMemberData keeps one entry per userid as long as it
    /// is the only way entries are added.
    /// </summary>
    public List<RoomMemberData> roomMemberDataList;

    #endregion

    #region gift

    public List<GiftItemData> giftItemDataList;
    public List<ChargeInfoData> chargeInfoDataList;

    #endregion

    #region 排行榜数据

    public List<RankItemData> meiliRankItemDataList;     //魅力值排行
    public List<RankItemData> scoreRankItemDataList;     //积分排行
    public List<RankItemData> battleInfoRankItemDataList;   //战绩排行

    #endregion

    #region ---------------------战绩汇总数据---------------------

    public List<RecordItemData> recordItemDataList;// 战绩列表

    #endregion

    #region 回放数据

    public List<string> replayNetMsgList;

    #endregion

    #region 聊天数据

    public List<ChatItemData> chatItemDataList;

    #endregion

    #region 成就

    public List<AchievementItemData> achievementItemDataList;

    #endregion

    #region 头衔

    public List<TitleItemData> titleItemDataList;

    #endregion

    #region Setting

    /// <summary>
    /// ResetData never touches these four settings, so they survive a reset.
    /// </summary>
    public bool pushSetting;
    public bool audioSwitcher;
    public bool musicSwitcher;
    public bool rtmpSpeaking = false;

    #endregion

    #region ----------------游戏百科,对局游戏,游戏资讯,广告列表----------------
    /// <summary>
    /// The encyclopedia, info, fight, ad, search, gang-friend and recent-user collections are
    /// allocated in the constructor but not cleared by ResetData.
    /// </summary>
    public List<GameItemData> encyclopediaList;

	public JsonData encyclopediaJsonData;

    public List<InfoItemData> infoList;

	public JsonData infoJsonData;

    public List<GameItemData> fightList;

	public JsonData fightJsonData;

    /// <summary>
    /// Backing field for adList. The constructor assigns it directly, so the setter's sorting does
    /// not run for the initial empty list.
    /// </summary>
    private List<AdItemData> mAdList;

    public List<AdItemData> adList
    {
        get
        {
            return mAdList;
        }
        // Sorts the incoming list in place by adOrder, then renumbers it 1..n and stores that same
        // list object. Example: orders 5, 2, 9 sort to 2, 5, 9 and become 1, 2, 3. Ties may land
        // in either order because List.Sort is unstable. Assigning null throws on value.Sort.
        set
        {
            value.Sort(SortAds);
            for (int index = 0; index < value.Count; index++)
            {
                value[index].adOrder = index + 1;
            }
            mAdList = value;
        }
    }

	#endregion

	#region 游戏搜索

	public List<GameItemData> searchGameList;
	public List<InfoItemData> searchInfoList;

	#endregion

	#region 游戏描述

	/// <summary>
	/// Starts as an empty GameItemData, not null.
	/// </summary>
	public GameItemData DescribeData;

	#endregion

	#region 帮会SDK


	/// <summary>
	/// ResetData sets this back to false.
	/// </summary>
	public bool isGangSDKInit = false;

	#endregion

	#region 帮会好友

	public List<XPGangFriendBean> gangFriendList;

	#endregion

	#region 最近游过的人

	public List<XPRecentOnlineUserBean> recentOnlineUsersList;

	#endregion

	#region PushData

	/// <summary>
	/// The constructor does not allocate this, so it stays null until assigned.
	/// </summary>
	public PushData pushData;

	#endregion

	/// <summary>
	/// 构造函数
	/// </summary>
	public UserData()
    {
        curRoomData = new RoomData();
        gameRuleUrlList = new List<string>();
        wearedUrlList = new List<string>();
        gamedataList = new List<UserGameData>();
        shopGoods = new List<GoodsData>();
        myGoodsDataList = new List<GoodsData>();

        roomItemDataList = new List<RoomItemData>();
        roomMemberDataList = new List<RoomMemberData>();
        giftItemDataList = new List<GiftItemData>();
        chargeInfoDataList = new List<ChargeInfoData>();

        meiliRankItemDataList = new List<RankItemData>();
        scoreRankItemDataList = new List<RankItemData>();
        battleInfoRankItemDataList = new List<RankItemData>();
        recordItemDataList = new List<RecordItemData>();
        replayNetMsgList = new List<string>();
        chatItemDataList = new List<ChatItemData>();
        achievementItemDataList = new List<AchievementItemData>();
        titleItemDataList = new List<TitleItemData>();

        encyclopediaList = new List<GameItemData> ();
        fightList = new List<GameItemData> ();
        infoList = new List<InfoItemData> (); 
        encyclopediaJsonData = new JsonData ();
        fightJsonData = new JsonData();
        infoJsonData = new JsonData ();
        mAdList = new List<AdItemData>();

		searchGameList = new List<GameItemData>();
		searchInfoList = new List<InfoItemData>();

		DescribeData = new GameItemData ();

		gangFriendList = new List<XPGangFriendBean> ();

		recentOnlineUsersList = new List<XPRecentOnlineUserBean> ();

        // Must run after every allocation above, because ResetData calls Clear on the lists and
        // writes curRoomData.roomid. Running it earlier would dereference null.
        ResetData();
    }

    /// <summary>
    /// Ascending comparison on adOrder, used as the Comparison passed to List.Sort in the adList
    /// setter.
    /// </summary>
    public static int SortAds(AdItemData a, AdItemData b)
    {
        return a.adOrder.CompareTo(b.adOrder);
    }

    /// <summary>
    /// Returns profile, game, room, goods, ranking, record, chat, achievement and title state to
    /// defaults. userid becomes -1, so GetCurRoomMemberData only matches a member whose userid is
    /// -1. Lists are emptied in place, so references other code holds to them stay valid.
    /// </summary>
    public void ResetData()
    {
		userid = -1;
		nickname = string.Empty;
		iconurl = string.Empty;
		phonenum = string.Empty;
		title = string.Empty;
        gold = 0;
        diamond = 0;
		meili = 0;
		level = 0;
        exp = 0;
        total_game_number = 0;
        win_game_num = 0;
        lose_game_num = 0;
        leave_game_num = 0;
        buyRecordDiamondCost = 0;

        gamedataList.Clear();
        wearedUrlList.Clear();
        shopGoods.Clear();
        myGoodsDataList.Clear();
		isGangSDKInit = false;

		// The default game id after a reset is 1, not 0.
		gameid = 1;
		gameIcon = string.Empty;
        bIsPlaying = false;
        bIsGameEnd = false;
        bIsGameOpen = false;

        // Only roomid is cleared. The rest of curRoomData, such as host, port and password, keeps
        // its previous values.
        curRoomData.roomid = -1;
        recoverSpeakUserID = -1;
        callRoomMemberRealTime = -1;
        callRoomMemberCoolDownTime = 0;

        wearedUrlList.Clear();
        gamedataList.Clear();
        shopGoods.Clear();
        myGoodsDataList.Clear();

        roomItemDataList.Clear();
        roomMemberDataList.Clear();
        giftItemDataList.Clear();
        chargeInfoDataList.Clear();
        meiliRankItemDataList.Clear();
        scoreRankItemDataList.Clear();
        battleInfoRankItemDataList.Clear();
        recordItemDataList.Clear();
        replayNetMsgList.Clear();

        chatItemDataList.Clear();
        achievementItemDataList.Clear();
        titleItemDataList.Clear();

        // Cleared and then padded with six empty strings, so callers can index slots 0 to 5
        // without a bounds check.
        gameRuleUrlList.Clear();
        for(int i = 0, count = 6; i < count; i++)
        {
            gameRuleUrlList.Add(string.Empty);
        }
    }



	#region 房间数据

	/// <summary>
	/// Upsert by roomid. On a match it copies title, nowNum, maxNum, timeOut and status into the
	/// existing object and keeps that instance, so gameMode and password are left unchanged. On no
	/// match it appends the argument object itself.
	/// </summary>
	public void UpdateRoomItemDataInRoomList(RoomItemData roomItemData)
	{
		for(int i = 0; i < roomItemDataList.Count; i++)
		{
			if (roomItemDataList[i].roomid == roomItemData.roomid)
			{
				roomItemDataList[i].title = roomItemData.title;
				roomItemDataList[i].nowNum = roomItemData.nowNum;
				roomItemDataList[i].maxNum = roomItemData.maxNum;
                roomItemDataList[i].timeOut = roomItemData.timeOut;
                roomItemDataList[i].status = roomItemData.status;
				return;
			}
		}
		roomItemDataList.Add(roomItemData);
	}

	/// <summary>
	/// Replaces the reference outright. A later ResetData then writes roomid -1 into this new
	/// object, not the old one.
	/// </summary>
	public void UpdateRoomData(RoomData roomData)
	{
		curRoomData = roomData;
	}

	/// <summary>
	/// Returns the first entry with that roomid, or null when none matches, including on an empty
	/// list.
	/// </summary>
	public RoomItemData GetRoomItemDataByID(int roomID)
	{
		for(int i = 0; i < roomItemDataList.Count; i++)
		{
			if (roomItemDataList[i].roomid == roomID)
			{
				return roomItemDataList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Upsert by userid that replaces the whole entry at its existing position, so an index from
	/// GetIndexOfRoomMemberDataByUserID stays valid across updates.
	/// </summary>
	public void UpdateRoomMemberData(RoomMemberData roomMemberData)
	{
		for(int i = 0; i < roomMemberDataList.Count; i++)
		{
			if (roomMemberDataList[i].userid == roomMemberData.userid)
			{
				roomMemberDataList[i] = roomMemberData;
				return;
			}
		}
		roomMemberDataList.Add(roomMemberData);
	}

	/// <summary>
	/// When the active scene is named "Carcassonne", the member is kept and flagged offLine, so
	/// their slot stays in the list. In any other scene the entry is removed and later indexes
	/// shift down by one. An unknown userID does nothing.
	/// </summary>
	public void UpdateRoomMemberLeave(int userID)
	{
		for(int i = 0; i < roomMemberDataList.Count; i++)
		{
			if (roomMemberDataList[i].userid == userID)
			{
				if(SceneManager.GetActiveScene().name == "Carcassonne")
				{
					roomMemberDataList[i].offLine = true;
				}
				else
				{
					roomMemberDataList.RemoveAt(i);
				}
				return;
			}
		}
	}

	/// <summary>
	/// Walks backwards so RemoveAt does not skip an element. Going forward with offline entries at
	/// 1 and 2, removing 1 would shift 2 into slot 1 while i moves on to 2.
	/// </summary>
	public void ClearOffLineRoomMember()
	{
		for(int i = roomMemberDataList.Count - 1; i >= 0; i--)
		{
			if(roomMemberDataList[i].offLine)
			{
				roomMemberDataList.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// Sets readyStatus to false on every member without removing any.
	/// </summary>
	public void ResetRoomMemberReadyStatus()
	{
		for(int i = 0; i < roomMemberDataList.Count; i++)
		{
			roomMemberDataList[i].readyStatus = false;
		}
	}

	/// <summary>
	/// Returns an empty string, not null, when the user is not in the room list.
	/// </summary>
	public string GetNickNameByUserid(int userID)
	{
		for(int i = 0; i < roomMemberDataList.Count; i++)
		{
			if(roomMemberDataList[i].userid == userID)
			{
				return roomMemberDataList[i].nickName;
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Same lookup as GetNickNameByUserid but returns iconUrl, with an empty string on a miss.
	/// </summary>
	public string GetAvatarUrlByUserid(int userID)
	{
		for(int i = 0; i < roomMemberDataList.Count; i++)
		{
			if(roomMemberDataList[i].userid == userID)
			{
				return roomMemberDataList[i].iconUrl;
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// 获取指定用户在房间成员列表中的索引
	/// </summary>
	/// <returns>The index of the member, or -1.</returns>
	/// <param name="userID">User ID.</param>
	public int GetIndexOfRoomMemberDataByUserID(int userID)
	{
		for(int i = 0; i < roomMemberDataList.Count; i++)
		{
			if(roomMemberDataList[i].userid == userID)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Returns the member object itself, so changes the caller makes show up in roomMemberDataList.
	/// Returns null on a miss.
	/// </summary>
	public RoomMemberData GetRoomMemberDataByUserID(int userID)
	{
		for(int i = 0; i < roomMemberDataList.Count; i++)
		{
			if(roomMemberDataList[i].userid == userID)
			{
				return roomMemberDataList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Looks up the signed-in user's own userid. Returns null before that user appears in
	/// roomMemberDataList or after ResetData.
	/// </summary>
	public RoomMemberData GetCurRoomMemberData()
	{
		return GetRoomMemberDataByUserID(userid);
	}

    #endregion

    #region 榜单数据

    /// <summary>
    /// 更新榜单数据
    /// </summary>
    /// <param name="rankItemData">Rank item data.</param>
    /// <param name="rankItemDataList">Rank item data list.</param>
    public void UpdateRankItemData(RankItemData rankItemData, List<RankItemData> rankItemDataList)
    {
        for (int i = 0; i < rankItemDataList.Count; i++)
        {
            if (rankItemDataList[i].userid == rankItemData.userid)
            {
                rankItemDataList[i] = rankItemData;
                return;
            }
        }
        rankItemDataList.Add(rankItemData);
    }

    #endregion

    #region 游戏成绩统计

    /// <summary>
    /// Returns the stats entry whose gameid equals the current gameid field, or null when the user
    /// has none for that game.
    /// </summary>
    public UserGameData GetCurUserGameData()
    {
        for (int i = 0; i < gamedataList.Count; i++)
        {
            if (gamedataList[i].gameid == gameid)
            {
                return gamedataList[i];
            }
        }
        return null;
    }

    #endregion

    #region 商品数据

    /// <summary>
    /// Upsert into shopGoods keyed by id. A match is replaced whole; otherwise the item is
    /// appended.
    /// </summary>
    public void UpdateGoodsData(GoodsData newGoodsData)
    {
        for (int i = 0; i < shopGoods.Count; i++)
        {
            if (shopGoods[i].id == newGoodsData.id)
            {
                shopGoods[i] = newGoodsData;
                return;
            }
        }
        shopGoods.Add(newGoodsData);
    }

    /// <summary>
    /// Same upsert as UpdateGoodsData but on the user's own goods list.
    /// </summary>
    public void UpdateMyGoodsData(GoodsData newGoodsData)
    {
        for (int i = 0; i < myGoodsDataList.Count; i++)
        {
            if (myGoodsDataList[i].id == newGoodsData.id)
            {
                myGoodsDataList[i] = newGoodsData;
                return;
            }
        }
        myGoodsDataList.Add(newGoodsData);
    }

    /// <summary>
    /// Returns the first owned item with that id, or null.
    /// </summary>
    public GoodsData GetMyGoodsDataByid(int id)
    {
        for (int i = 0; i < myGoodsDataList.Count; i++)
        {
            if (myGoodsDataList[i].id == id)
            {
                return myGoodsDataList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Clears isweared on every owned item. wearedUrlList is not changed here.
    /// </summary>
    public void ResetAllMyGoodsDataWearedStatus()
    {
        for (int i = 0; i < myGoodsDataList.Count; i++)
        {
            myGoodsDataList[i].isweared = false;
        }
    }

    #endregion

	#region 游戏百科

	/// <summary>
	/// Upsert into encyclopediaList keyed by GameItemData.id, replacing the whole entry on a match.
	/// </summary>
	public void UpdateGameItemData(GameItemData gameItemData)
	{
		for (int i = 0; i < encyclopediaList.Count; i++)
		{
			if (encyclopediaList[i].id == gameItemData.id)
			{
				encyclopediaList[i] = gameItemData;
				return;
			}
		}
		encyclopediaList.Add (gameItemData);
	}

	#endregion

	#region 对局数据

	/// <summary>
	/// Same id-keyed upsert as UpdateGameItemData, applied to fightList.
	/// </summary>
	public void UpdateFightGameItemData(GameItemData gameItemData)
	{
		for (int i = 0; i < fightList.Count; i++)
		{
			if (fightList[i].id == gameItemData.id)
			{
				fightList[i] = gameItemData;
				return;
			}
		}
		fightList.Add (gameItemData);
	}

	#endregion

	#region 游戏资讯

	/// <summary>
	/// Upsert into infoList keyed by InfoItemData.id.
	/// </summary>
	public void UpdateInfoItemData(InfoItemData infoItemData)
	{
		for (int i = 0; i < infoList.Count; i++)
		{
			if (infoList[i].id == infoItemData.id)
			{
				infoList[i] = infoItemData;
				return;
			}
		}
		infoList.Add (infoItemData);
	}

	#endregion

	#region Gift

	/// <summary>
	/// Upsert into giftItemDataList keyed by gift id.
	/// </summary>
	public void UpdateGiftItemData(GiftItemData giftItemData)
	{
		for (int i = 0; i < giftItemDataList.Count; i++)
		{
			if (giftItemDataList[i].id == giftItemData.id)
			{
				giftItemDataList[i] = giftItemData;
				return;
			}
		}
		giftItemDataList.Add (giftItemData);
	}

	/// <summary>
	/// Upsert into chargeInfoDataList keyed by charge id.
	/// </summary>
	public void UpdateChargeInfoData(ChargeInfoData chargeInfoData)
	{
		for (int i = 0; i < chargeInfoDataList.Count; i++)
		{
			if (chargeInfoDataList[i].id == chargeInfoData.id)
			{
				chargeInfoDataList[i] = chargeInfoData;
				return;
			}
		}
		chargeInfoDataList.Add (chargeInfoData);
	}
	#endregion

	#region GangFriend

	/// <summary>
	/// Matches on the nested bean.friendid, so both the stored entries and the argument need a
	/// non-null bean.
	/// </summary>
	public void UpdateGangFriendData(XPGangFriendBean gangFriendBean)
	{
		for (int i =0; i < gangFriendList.Count; i++)
		{
			if (gangFriendList [i].bean.friendid == gangFriendBean.bean.friendid) 
			{
				gangFriendList [i] = gangFriendBean;
				return;
			}
		}
		gangFriendList.Add (gangFriendBean);
	}

	#endregion

	#region RecentOnlineUsers

	/// <summary>
	/// Matches on the nested bean.userid and replaces the whole entry on a match; otherwise
	/// appends.
	/// </summary>
	public void UpdateRecentOnlineUsersData(XPRecentOnlineUserBean recentOnlineUserBean)
	{
		for (int i = 0; i < recentOnlineUsersList.Count; i++)
		{
			if (recentOnlineUsersList [i].bean.userid == recentOnlineUserBean.bean.userid) 
			{
				recentOnlineUsersList [i] = recentOnlineUserBean;
				return;
			}
		}
		recentOnlineUsersList.Add (recentOnlineUserBean);
	}
	#endregion

	#region 成就数据

	/// <summary>
	/// The id argument is compared with series, not with achievementid, so the first achievement in
	/// that series is returned, or null.
	/// </summary>
	public AchievementItemData GetAchievementItemDataByid(int id)
    {
        for (int i = 0; i < achievementItemDataList.Count; i++)
        {
            if (achievementItemDataList[i].series == id)
            {
                return achievementItemDataList[i];
            }
        }
        return null;
    }

    #endregion
}

/// <summary>
/// 系统数据
/// </summary>
public class SystemConfigData
{
	public int version;
	public string trumpetServer;
	public int trumpetPort;
	public int changeNickNameCost;
	public int changeIconCost;
	public int createRoomNoPwdCost;
	public int createRoomPwdCost;
	public int sendTrumpetCost;
    public int kickUserCost;
    public int stoneExGoldRate;
	public bool isOpenGame;
	public string notification;
	public UpdateInfo updateInfo;
	public string officialWebsite;
    public int shareRewardGold;
}

public class UpdateInfo
{
	public string version;
	public string updateinfo;
	public string downloadurl;
	/// <summary>
	/// Stored as an int as received, not as a bool.
	/// </summary>
	public int ismust;
	public double size;
	public long createtime;
}

/// <summary>
/// 成就数据
/// </summary>
public class AchievementItemData
{
    public int gameid;
    public int achievementid;
    public string name;
    public string description;
    public string icon;
    public int gold;
    public int stone;
    public int meili;
    public string skin;
    public string honor;
    public int honorid;
    public int asknum;
    /// <summary>
    /// Lookup key used by GetAchievementItemDataByid.
    /// </summary>
    public int series;
    public int nownum;
    public bool isaward;
    public bool isfinished;
}

/// <summary>
/// 头衔数据
/// </summary>
public class TitleItemData
{
    public string title;
    public int id;
}

/// <summary>
/// 游戏数据
/// </summary>
public class UserGameData
{
	public int gameid;
	public int userid;
	public string gamename;
	public string gameiconurl;
	public int score;
	public int exp;
	public int level;
	public int totalbout;
	public int winbout;
	public int losebout;
	public int escapebout;
	public int standings;
	public bool unlocked;
}

/// <summary>
/// 个人商品数据
/// </summary>
public class GoodsData
{
	public int id;
	public int classid;
	public string goodsname;
	public string goodsdec;
	public int goodstype;
	public string iconurl;
	public string userurl;
	public string gameurl;
	public int goldnum;
    public int diamondNum;
	public int sex;
	public bool canbuy;
	public bool issingle;
	public int keepdays;
	public int goodsnum;
	/// <summary>
	/// Set back to false for every owned item by ResetAllMyGoodsDataWearedStatus.
	/// </summary>
	public bool isweared;
}

/// <summary>
/// 房间概览数据
/// </summary>
public class RoomItemData
{
	/// <summary>
	/// Key used by UpdateRoomItemDataInRoomList and GetRoomItemDataByID.
	/// </summary>
	public int roomid;									//房间ID
	public int nowNum;
	public int maxNum;
	public int gameMode;
    public int timeOut;
	public int status;
	public string title = string.Empty;				//title
	/// <summary>
	/// Not copied by UpdateRoomItemDataInRoomList, so an existing entry keeps its first password.
	/// </summary>
	public string password = string.Empty;				//password
}

/// <summary>
/// 从服务器接收的房间具体数据
/// </summary>
public class RoomData
{
	public int gameid;									//游戏ID
	/// <summary>
	/// ResetData writes -1 here on the current room object.
	/// </summary>
	public int roomid;									//房间ID
	public int nowNum;
	public int maxNum;
	public int gameMode;
    public int timeOut;
	public int status;
	public int port;
	public string title = string.Empty;				//title
	public string chatid = string.Empty;				//chatid
	public string host = string.Empty;				//主机ip
	public string domain = string.Empty;				//主机域名
	public string nickName = string.Empty;				//主机名字
	public string chatService = string.Empty;			//聊天服务器ip
	public string password = string.Empty;				//password
	public string rtmpServer = string.Empty; 			//实时语音服务ip
}

/// <summary>
/// 房间的玩家数据
/// </summary>
public class RoomMemberData
{
	public string nickName;								//用户名字
	public int userid;                                  //用户ID
	public string iconUrl;								//头像Url
    public List<string> skinUrlList;                    //皮肤Url
	public int seatNum;									//座位号
	public int level;									//等级
	public bool readyStatus;							//准备状态
	/// <summary>
	/// Set by UpdateRoomMemberLeave in the Carcassonne scene. ClearOffLineRoomMember removes
	/// flagged entries.
	/// </summary>
	public bool offLine;								//是否离线
    public UserGameData userGameData;
    public string title = string.Empty;
    /// <summary>
    /// Allocates skinUrlList, so it is non-null unless reassigned.
    /// </summary>
    public RoomMemberData()
    {
        skinUrlList = new List<string>();
    }
}

/// <summary>
/// 房间围观者数据
/// </summary>
public class RoomLookerData
{
	public int userid;									//用户ID
	public string iconurl;								//头像Url
	public string nickname;								//用户名字
}

/// <summary>
/// 游戏玩家数据
/// </summary>
public class RankItemData
{
	public int userid;
	public string nickname;
	public string iconUrl;
	public int value;
}

/// <summary>
/// 玩家数据
/// </summary>
public class RecordPlayerData
{
	public int userid;
	public string nickname;
	/// <summary>
	/// Sort key for RecordItemData.SortList, in ascending order.
	/// </summary>
	public int sortnum;
	public int gold;
	public int exp;
	public int score;
	public int standings;
	public bool isescape;
	public bool iswin;
}

/// <summary>
/// 战绩汇总
/// </summary>
public class RecordItemData
{
	public long dateTime;								//时间
	public int recordID;                                //战绩ID
    public string recordUrl;                            //战绩链接
    public bool isOwn;
	public List<RecordPlayerData> recordPlayerList;

	/// <summary>
	/// Allocates recordPlayerList so SortList can run on a fresh record.
	/// </summary>
	public RecordItemData ()
	{
		recordPlayerList = new List<RecordPlayerData>();
	}

	/// <summary>
	/// Sorts recordPlayerList in place by ascending sortnum. Players with equal sortnum may swap
	/// because List.Sort is unstable.
	/// </summary>
	public void SortList()
	{
		recordPlayerList.Sort (Compare);
	}

	private static int Compare(RecordPlayerData a, RecordPlayerData b)
	{
		return a.sortnum.CompareTo (b.sortnum);
	}
}

/// <summary>
/// 聊天数据
/// </summary>
public class ChatItemData
{
	public string userName;
	public string content;
}

/// <summary>
/// 游戏百科、对局游戏
/// </summary>
public class GameItemData
{
	public int gameRanking;	//游戏排行

	public int recommendStatus;	//用户是否赞踩; 0: 未赞踩 1：赞 2：踩

	public int recommendNum;	//赞数

	public int unRecommendNum;	//踩数

	public string gameNameEn;	//英文游戏名称
    public string gameDescription;	//游戏描述
    public string gameVideoUrl;  //游戏视频
    public string gameRuleUrl;   //游戏规则图片
    /// <summary>
    /// Key used by the encyclopedia and fight upserts, not gameLaunchId.
    /// </summary>
    public int id;	//上传时的流水号
	public int gameLaunchId;	//游戏唯一标识
	public string gameNameCh;	//游戏名称
	public int gameMinPlayer;	//游戏最少人数
	public int gameOptimumPlayer;	//游戏适宜人数
	public int gameMaxPlayer;	//游戏最大人数
	public int gameMinDuration;	//游戏最小时长,单位:分钟
	public int gameMaxDuration;	//游戏最大时长,单位:分钟
	public double gameGrade;	//游戏评分,游戏推荐指数
	public int gameDifficultyIndex;	//游戏难度指数
	public int commentNum;	//评论数量
	public string gameIcon;	//游戏图标
	public string gameCover;	//游戏封面

    /// <summary>
    /// Maps difficulty indexes 1 to 4 to fixed labels. Any other value, including an unset 0,
    /// returns the fallback label.
    /// </summary>
    public string GameDifficultyCH
    {
        get
        {
            switch (gameDifficultyIndex)
            {
                case 1:
                    return "毛线";
                case 2:
                    return "轻度策略";
                case 3:
                    return "中度策略";
                case 4:
                    return "重度策略";
                default:
                    return "未知";
            }
        }
    }

	public string gameIntro;	//游戏简介
    public int gameOnlineNum;
    public int gameBelongType;
    public bool unLocked;
}

/// <summary>
/// 游戏资讯、游戏动态、玩法进阶
/// </summary>
public sealed class InfoItemData
{
	/// <summary>
	/// Key used by UpdateInfoItemData.
	/// </summary>
	public int id;	//编号

	public string infoTitle;	//标题

	public string infoTitleImageUrl;	//标题缩略图
    
	public string infoUrl;	//资讯URL

	public int infoOwnerId;	//撰写人ID

	public string infoOwner;	//给谁撰写资讯

	public string infoCreateDate;	//创建时间

    public int commentNum;  //评论数量

	public int infoType;	//资讯类型 0:游戏资讯 1:游戏动态 2:玩法进阶

    public int gameid;
}

/// <summary>
/// 广告数据
/// </summary>
public sealed class AdItemData
{
    public int id;	//编号

    public string adContent;  //广告配文

    public string adUrl;	//资讯URL

    public string adImageUrl;	//标题缩略图
    
    /// <summary>
    /// The adList setter overwrites this with the 1-based position after sorting.
    /// </summary>
    public int adOrder;     //显示顺序

    public int adType; //0:方形 1：条形
}

/// <summary>
/// 礼物数据
/// </summary>
public class GiftItemData
{
	/// <summary>
	/// Key used by UpdateGiftItemData.
	/// </summary>
	public int id;
	public string title;
	public string info;
	public string iconUrl;
	public int meili;
	public int diamond;
	public int gold;
}

/// <summary>
/// 收到礼物的数据
/// </summary>
public class ReceiveGiftData
{
	public int userid;
	public int targetuserid;
	public int giftid;
}

/// <summary>
/// 充值信息
/// </summary>
public class ChargeInfoData
{
	/// <summary>
	/// Key used by UpdateChargeInfoData.
	/// </summary>
	public int id;
	public string title;
	public string iconUrl;
	public int costMoney;
	public int diamondNum;
}

/// <summary>
/// PushData
/// </summary>
public class PushData
{
	/// <summary>
	/// Every field, ids included, is held as a string.
	/// </summary>
	public string inviteid;
	public string alert;
	public string fromid;
	public string fromnick;
	public string gameid;
	public string gamename;
	public string invitetype;
	public string roomid;
	public string roomname;
	public string password;
	public string pushtype;
	public string url;
	public string title;
	public string urldesc;
	public string reportTxt;
	public string content;
}

/// <summary>
/// 游戏解锁价格数据
/// </summary>
public class GameUnlockCostData
{
	public string discountcontent;
	public string discountexpire;
	public string discountstart;
	public int gameid;
	public double golddiscount;
	public int goldprice;
	public double stonediscount;
	public int stoneprice;
}

/// <summary>
/// 解锁指定游戏返回的结果数据
/// </summary>
public class BuyGameResultData
{
	public int gameid;
	public string gamename;
	public int butype;
	public int stoneprice;
	public int goldprice;
	public double stonediscount;
	public double golddiscount;
	public int stonecost;
	public int goldcost;
	public int stone;
	public int gold;
}

/// <summary>
/// 他人个人数据
/// </summary>
public class PersonalData
{
	public string nickname;
	public string iconurl;
	public int gold;
	public int stone;
	public int meili;
	/// <summary>
	/// These are arrays rather than lists, unlike the matching collections on UserData.
	/// </summary>
	public UserGameData[] gamedatas;
	public GoodsData[] goods;
}

/// <summary>
/// 举报数据
/// </summary>
public class ReportCacheData
{
	public int gameid;
	public string infourl;
}
