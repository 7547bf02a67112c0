/*
 * Keeps two XMPP client connections for a Unity game, one for game-room traffic and one for
 * announcements, plus the multi-user chat room that game messages travel through. A single lazily
 * created instance holds the user and config data and the send, receive and announcement helpers.
 * Connecting runs XMPPClientConnect, then ClientConnectCallback and InitClientCallback, then
 * XMPP_JoinRoom. The room's will-join hook sends a web join request and parks a native handle that
 * HandleRoomJoinNative fires later, and a successful join installs the room callbacks and moves to
 * the hall or game scene. When the announcement client already uses the requested host and port it
 * is reused as the game client, so both fields can hold one object and several methods check for
 * that before detaching handlers or disconnecting.
 */
using System;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using XMPP;

public class NetManager
{
    /// <summary>
    /// curRoomData.roomid uses -1 for "no room"; joining and rejoining go ahead only when it is
    /// greater than 0.
    /// </summary>
    public UserData userData;
    public SystemConfigData systemConfigData;

    public float lastSendRealTime = 0;

    //游戏专用客户端
    public XMPP.XMPPClient client;
    /// <summary>
    /// Set only by InitRoomCallback or InitWatchRoomCallback once a join succeeds, and set back to
    /// null by RequestLeaveRoom; while it is set, XMPP_JoinRoom rejoins this object instead of
    /// building a new room.
    /// </summary>
    public XMPPRoom room = null;
    
    //喇叭专用客户端
    public XMPP.XMPPClient notificationClient;
    
    private static NetManager instance = null;
    
    /// <summary>
    /// One-shot handle kept from roomWillJoinCallback until HandleRoomJoinNative calls it and
    /// clears it.
    /// </summary>
    private XMPPRoom.RoomJoinHandle roomJoinNativeHandle;
    
    public NetSendMessage netSendMsg;
    public NetRecvMessage netRecvMsg;
    public NetLouder netLouder;

    /// <summary>
    /// Chooses which callback set XMPP_JoinRoom attaches and which request ResendRequest sends;
    /// RequestLeaveRoom resets it to false.
    /// </summary>
    public bool watchMode = false;
    public bool jumpMode = false;
    /// <summary>
    /// Set to true whenever a recover or watch request is actually sent; nothing in this class
    /// clears it.
    /// </summary>
    public bool isInRecoverStatus = false;
    public bool enterRecordMode = false;

    public bool joinRoomMode = false;
    public delegate void SendRecoverRequestCallback();
    public delegate void SendWatchRequestCallback();
    
    /// <summary>
    /// Stored by InitRecoverRequest and InitWatchRequest; while they are null, ResendRequest sends
    /// nothing.
    /// </summary>
    private SendRecoverRequestCallback _sendRecoverRequest;
    private SendWatchRequestCallback _sendWatchRequest;

    /// <summary>
    /// The first call builds the instance together with its data and helper objects, and every
    /// later call returns that same object, so Instance() inside the methods refers to this.
    /// </summary>
    public static NetManager Instance()
    {
        if (instance == null)
        {
            instance = new NetManager();
            instance.userData = new UserData();
            instance.systemConfigData = new SystemConfigData();
            instance.netSendMsg = new NetSendMessage();
            instance.netRecvMsg = new NetRecvMessage();
            instance.netLouder = new NetLouder();
        }

        return instance;
    }

    public void InitGameNetHandler()
    {
        Debug.Log("InitGameNetHandler");
        instance.netSendMsg.Init();
        instance.netRecvMsg.Init();
    }

    public void InitRecoverRequest(SendRecoverRequestCallback func)
    {
        _sendRecoverRequest = func;
    }

    public void InitWatchRequest(SendWatchRequestCallback func)
    {
        _sendWatchRequest = func;
    }

    /// <summary>
    /// There are three paths. A matching announcement client is reused, an already connected game
    /// client on the same endpoint is reused, and otherwise a new client is built. Example: the
    /// announcement client is connected to the requested host and port and a different game client
    /// exists, so the old game client loses its callbacks, is disconnected and nulled, and the
    /// callback receives the announcement client; ClientConnectCallback then makes client point to
    /// it.
    /// </summary>
    public void XMPPClientConnect(string host, int port, XMPPClient.XMPPClientConnectCallback xmppClientConnectCallback)
    {
        Debug.Log("XMPPConnect");
        if (String.IsNullOrEmpty(host) == true)
        {
            CommonFunc.ShowMessage("游戏服务器地址错误，无法连接");
            Debug.Log("Game host is null or empty");
            return;
        }

        // Shown before any path runs; it is closed by ClientConnectFailedCallback on failure or by
        // the join callbacks on success.
        CommonFunc.ShowLoadingDlg(LoadingDlg.ShowType.eJoinRoom);

        //检查喇叭客户端是否符合要求
        if (notificationClient != null)
        {
            // Reuse needs both host and port to match; the connection state only decides between
            // invoking the callback now and connecting first.
            if (notificationClient.config.host == host
                && notificationClient.config.port == port)
            {
                Debug.Log(">>> XMPPClientConnect <<< same XMPPClient, reuse client ");
                if (notificationClient.connectType == XMPPClient.ConnectType.Connected)
                {
                    // The separate game client is no longer wanted once the shared one is used, so
                    // its callbacks are cleared before it is disconnected and its own disconnect
                    // does not reach this class's handlers.
                    if (notificationClient != client && client != null)
                    {
                        //cliean callback
                        ClearClientCallback(client);
                        if (client.connectType == XMPPClient.ConnectType.Connected)
                        {
                            client.disConnect();
                        }

                        client = null;
                    }

                    xmppClientConnectCallback.Invoke(notificationClient);
                }
                else
                {
                    // Handlers are added with += so the announcement handlers already on the
                    // shared client stay attached.
                    client = notificationClient;
                    client.connectCallback += xmppClientConnectCallback;
                    client.disConnectCallback += ClientConnectFailedCallback;
                    notificationClient.connect();
                }
                return;
            }
        }

        //检查client是否符合要求
        if (client != null)
        {
            // A game client is kept only when it is connected and on the same endpoint; any other
            // state drops it, even a client that is still connecting.
            if (client.connectType == XMPPClient.ConnectType.Connected
                && client.config.host == host
                && client.config.port == port)
            {
                Debug.Log(">>> XMPPClientConnect <<< diff XMPPClient, reuse client ");

                xmppClientConnectCallback.Invoke(client);
                return;
            }

            ClearClientCallback(client);
            if (client.connectType == XMPPClient.ConnectType.Connected)
            {
                client.disConnect();
                Debug.Log(">>> client.disConnect()");
            }
            client = null;
        }

        // 不符合要求的情况下，新建一个client
        XMPPClient.Config config = new XMPPClient.Config
        {
            host = host,//服务器ip
            port = port,//端口
            username = "user_" + userData.userid, //登录服务器的id
            password = "YOUR_XMPP_PASSWORD",//密码，与网页端自动创建用户时的默认密码一致
            resource = "unity",//标识符//请不要修改 unity
        };
        XMPPClient gameClient = new XMPPClient(config);
        // only enable it for debugging
        gameClient.debug = false;
        // Assigned with = so the fresh client carries only these two handlers; the client field is
        // set later, when the connect callback passes the client to InitClientCallback.
        gameClient.connectCallback = xmppClientConnectCallback;
        gameClient.disConnectCallback = ClientConnectFailedCallback;
        gameClient.connect();
    }

    /// <summary>
    /// Reuses the announcement client only when it is connected to the same host and port;
    /// otherwise it tears the old one down and builds a new one. The new client is not stored here,
    /// because NotificationConnectCallback stores it once the connection succeeds.
    /// </summary>
    public void XMPPNotificationClientConnect(string host, int port, XMPPClient.XMPPClientConnectCallback xmppClientConnectCallback)
    {
        if (String.IsNullOrEmpty(host) == true)
        {
            CommonFunc.ShowMessage("喇叭服务器地址错误，无法连接");
            Debug.Log("Notification host is null or empty");
            return;
        }

        if (notificationClient != null)
        {
            if (notificationClient.connectType == XMPPClient.ConnectType.Connected)
            {
                if (notificationClient.config.host == host)
                {
                    if (notificationClient.config.port == port)
                    {
                        Debug.Log(">>> XMPPClientConnect <<< diff XMPPClient, reuse client ");
                        xmppClientConnectCallback.Invoke(notificationClient);
                        return;
                    }
                }
            }
            Debug.Log(">>> client = null");
            // Callbacks are cleared before the disconnect so that tearing down the old client does
            // not run this class's disconnect handlers.
            ClearClientCallback(notificationClient);
            if (notificationClient.connectType == XMPPClient.ConnectType.Connected)
            {
                notificationClient.disConnect();
            }

            notificationClient = null;
        }

        // Called without a show type, unlike the eJoinRoom dialog on the game path.
        CommonFunc.ShowLoadingDlg();
        
        XMPPClient.Config config = new XMPPClient.Config
        {
            host = host,//服务器ip
            port = port,//端口
            username = "user_" + userData.userid, //登录服务器的id
            password = "YOUR_XMPP_PASSWORD",//密码，与网页端自动创建用户时的默认密码一致
            resource = "unity",//标识符//请不要修改 unity
        };
        XMPPClient newNotificationClient = new XMPPClient(config);
        // only enable it for debugging
        newNotificationClient.debug = false;
        newNotificationClient.connectCallback = xmppClientConnectCallback;
        newNotificationClient.connect();
    }

    /// <summary>
    /// Serves as the disconnect handler only while a first game connection is pending; it just
    /// closes the join-room loading dialog.
    /// </summary>
    private void ClientConnectFailedCallback(XMPPClient c, XMPPClient.DisConnType type)
    {
        CommonFunc.CloseLoadingDlg(LoadingDlg.ShowType.eJoinRoom);
        Debug.Log("ClientConnectFailedCallback");
    }

    public void XMPPConnect(string host, int port)
    {
        XMPPClientConnect(host, port, ClientConnectCallback);
    }
    
    /// <summary>
    /// Makes the connected client the game client and joins the room recorded in curRoomData when
    /// its roomid is positive.
    /// </summary>
    private void ClientConnectCallback(XMPPClient c)
    {
        Debug.Log("<color=#00ff00ff>[Net]>>> 游戏client链接成功 <<<</color>");

        InitClientCallback(c);
        RoomData roomData = userData.curRoomData;
        if (roomData.roomid > 0)
        {
            XMPP_JoinRoom(roomData.roomid);
            Instance().userData.curRoomData.roomid = roomData.roomid;
        }
        else
        {
            Debug.LogWarning("查找不到当前进入的房间");
        }
    }

    /// <summary>
    /// A shared announcement client keeps its own disconnect and reconnecting handlers. Here each
    /// game handler is removed before it is added, so repeated calls never stack duplicates, and
    /// the first-connect handlers are dropped. A separate client has all four delegates replaced
    /// with =.
    /// </summary>
    public void InitClientCallback(XMPPClient c)
    {
        client = c;
        if (notificationClient == client)
        {
            client.receivedMessageCallback -= receivedMessageCallback;
            client.connectCallback -= ClientConnectAgainCallback;
            client.disConnectCallback -= disConnectCallback;
            
            client.connectCallback -= ClientConnectCallback;
            client.disConnectCallback -= ClientConnectFailedCallback;
            
            client.connectCallback += ClientConnectAgainCallback;
            client.receivedMessageCallback += receivedMessageCallback;
            Debug.Log("InitClientCallback : Same client");
        }
        else
        {
            client.connectCallback = ClientConnectAgainCallback;
            client.disConnectCallback = disConnectCallback;
            client.reConnectingCallback = reConnectingCallback;
            client.receivedMessageCallback = receivedMessageCallback;
            Debug.Log("InitClientCallback : Different client");
        }
    }
    
    /// <summary>
    /// Setting the delegates to null drops every subscriber, including any added outside this
    /// class.
    /// </summary>
    private void ClearClientCallback(XMPPClient c)
    {
        c.disConnectCallback = null;
        c.reConnectingCallback = null;
        c.receivedMessageCallback = null;
        c.connectCallback = null;
    }

    /// <summary>
    /// Runs after a reconnect and rebinds the game handlers. In the Hall with the room panel open
    /// it leaves the room and reloads the Hall. In Login, or in the Hall with no room panel,
    /// nothing more happens. In any other scene it rejoins the current room.
    /// </summary>
    private void ClientConnectAgainCallback(XMPPClient pclient)
    {
        Debug.Log("<color=#00ff00ff>[Net]>>> ClientConnectAgainCallback <<<</color>");

        //从大厅中掉线的情况
        CommonFunc.CloseLoadingDlg(LoadingDlg.ShowType.eNone);
        InitClientCallback(pclient);
        string sceneName = SceneManager.GetActiveScene().name;
        if (sceneName == "Hall" && GameObject.Find("Canvas/Room") != null)
        {
            RequestLeaveRoom();
            SceneManager.LoadScene("Hall");
        }
        else if (sceneName != "Login" && sceneName != "Hall")
        {
            //进行游戏中掉线的情况
            //重进房间后跳转回游戏
            RoomData roomData = userData.curRoomData;
            if (roomData.roomid > 0)
            {
                Debug.Log("<color=#ff0000ff>[Net]>>> ClientConnectAgainCallback 重新进房间 <<<</color>");

                // The flag tells the non-watch join callbacks to call RecoverGame once the rejoin
                // succeeds; they reset it to false.
                userData.bIsPlaying = true;
                userData.curRoomData.roomid = roomData.roomid;
                XMPP_JoinRoom(roomData.roomid);
            }
            else
            {
                Debug.LogWarning("查找不到当前进入的房间");
            }
        }
    }

    /// <summary>
    /// The room state is always reset first, whatever the disconnect type. The dialogs are skipped
    /// for a user-initiated disconnect or when the application is no longer playing.
    /// </summary>
    private void disConnectCallback(XMPPClient c, XMPPClient.DisConnType type)
    {
        Debug.LogFormat("disConnectCallback : {0}", type.ToString());

        Instance().RequestLeaveRoom();

        // 服务器还开着的情况下
        if (Application.isPlaying)
        {
            // 用户断开
            if (type == XMPPClient.DisConnType.UserDisConnect)
            {
                Debug.Log(">>> UserDisConnect ");
                return;
            }
            else if (type == XMPPClient.DisConnType.ConflictDisConnect)
            {
                CommonFunc.ShowOnlyEnsureDlg();
                Debug.Log("disConnectCallback");
            }
            else
            {
                CommonFunc.ShowEnsureDlg();
            }
        }
    }

    private void reConnectingCallback(XMPPClient c)
    {
        Debug.Log("reConnectingCallback");
        CommonFunc.ShowMessage("连接断开, 正在重连...", 2);
        CommonFunc.ShowLoadingDlg();
    }

    /// <summary>
    /// Left empty, so direct chat messages on the game client are ignored; game traffic arrives
    /// through the room's roomReceivedMessageCallback.
    /// </summary>
    private void receivedMessageCallback(XMPPClient c, string message, string username, XMPPClient.MessageType type)
    {
    }

    //游戏关键时刻，检查client
    public void CheckClient()
    {
        //先检查client为null地情况
        if (client == null)
        {
            Debug.Log("<color=#00ff00ff>[Net]>>> CheckClient/client == null <<<</color>");

            RoomData roomData = Instance().userData.curRoomData;
            // For example, an empty host or a port of 0 leaves the client null and does nothing.
            if(String.IsNullOrEmpty(roomData.host) || roomData.port <= 0) return;
            XMPPClientConnect(roomData.host, roomData.port, ClientConnectAgainCallback);
        }
        //已有client的情况下，确保client存在且是连接着的
        else
        {
            //喇叭专用的client是不处理的
            if(notificationClient == client) return;

            //正在重连的情况下不处理
            if (client.connectType == XMPPClient.ConnectType.Reconnecting)
            {
                Debug.Log("CheckClient [client.isReconnecting]");
                return;
            }

            //不是以上两种情况，检查是不是未连接状态
            if (client.connectType != XMPPClient.ConnectType.Connected)
            {
                Debug.Log("<color=#00ff00ff>[Net]>>> CheckClient/!client.isconnected <<<</color>");
                client.connect();
            }
        }
    }

    /// <summary>
    /// Does nothing unless the game client is connected and curRoomData.roomid is positive; the
    /// room name and password come from curRoomData.
    /// </summary>
    private void XMPP_JoinRoom(int roomid)
    {
        if (client == null || client.connectType != XMPPClient.ConnectType.Connected)
        {
            return;
        }

        RoomData roomData = Instance().userData.curRoomData;
        if (roomData.roomid <= 0)
        {
            return;
        }
        // Rejoining an existing room object fires the rejoin callbacks that InitRoomCallback or
        // InitWatchRoomCallback installed, not the first-join ones set below.
        if (room != null)
        {
            room.join(client);
            return;
        }

        // The numeric chat id becomes the room name and is paired with the chat service; the new
        // room is stored only after a successful join.
        string chatid = roomData.chatid.ToString();
        XMPPRoom.Config roomConfig = new XMPPRoom.Config(chatid, roomData.chatService);
        roomConfig.nickname = roomData.nickName;
        roomConfig.password = roomData.password;
        XMPPRoom aRoom = new XMPPRoom(roomConfig);

        // Watch mode sets no kick callback, and its join handlers go straight to the game scene
        // without the hall steps.
        if (watchMode == false)
        {
            aRoom.joinCallback = roomJoinCallback;
            aRoom.beKickCallback = roomBeKickCallback;
            aRoom.roomWillJoinCallback = roomWillJoinCallback;
            aRoom.joinFailCallback = roomJoinFailCallback;   
        }
        else
        {
            aRoom.joinCallback = WatchRoomJoinCallback;
            aRoom.roomWillJoinCallback = roomWillJoinCallback;
            aRoom.joinFailCallback = WatchRoomJoinFailCallback;   
        }

        aRoom.join(client);
    }

    private void SendRecoverRequest()
    {
        if (_sendRecoverRequest != null)
        {
            isInRecoverStatus = true;
            _sendRecoverRequest.Invoke();
        }
    }

    /// <summary>
    /// InitRoomCallback replaces joinCallback, so later joins of this same room object take the
    /// reRoomJoinCallback path.
    /// </summary>
    private void roomJoinCallback(XMPPRoom r, protocol.x.muc.Affiliation affiliation, protocol.x.muc.Role role)
    {
        Debug.LogFormat("roomJoinCallback");
        // 关掉等待的界面
        CommonFunc.CloseLoadingDlg(LoadingDlg.ShowType.eJoinRoom);
        InitRoomCallback(r);

        HandleRoomJoinGameProcedure();
    }

    private void HandleRoomJoinGameProcedure()
    {
        // MrJack robot rooms and AI duels only send a ready request and skip
        // the hall and scene handling below.
        if(Instance().userData.gameid == (int)GameType.MrJack && MrJack_GameDefaultManager.Instance.isRobotRoom) {
            WebSendMessage.Instance().SendReadyService(Instance().userData.curRoomData.roomid);
            return;
        }

        if(Instance().userData.gameid == (int)GameType.Duel && Duel_Game.runMode == Duel_RunMode.AI) {
            WebSendMessage.Instance().SendReadyService(Instance().userData.curRoomData.roomid);
            return;
        }
        

        // The Hall dialog is told about the room only when the Hall canvas exists in the current
        // scene.
        GameObject go = GameObject.Find("Canvas/Hall");
        if (go != null)
        {
            HallDlg dlg = go.GetComponent<HallDlg>();
            dlg.EnterRoom();
        }

        if (userData.bIsPlaying)
        {
            userData.bIsPlaying = false;
            // 跳转场景到游戏
            RecoverGame();
        }
    }

    /// <summary>
    /// The scene name is the GameType enum name of gameid; for example, the value of GameType.Duel
    /// gives "Duel". The receive reset and the room-status check are handed to SwitchScene as its
    /// before-load and complete actions.
    /// </summary>
    public void RecoverGame()
    {
        SwitchScene.nextSceneName = ((GameType)Instance().userData.gameid).ToString();
        SwitchScene.beforeLoadAction = Instance().netRecvMsg.ResetBeforeLoadGameScene;
        SwitchScene.completeAction = Instance().netSendMsg.Send_CheckRoomStatus;
        SceneManager.LoadScene("Switch");
    }

    /// <summary>
    /// A kick resets all room state and sends the player back to the Login scene.
    /// </summary>
    private void roomBeKickCallback(XMPPRoom r, string reason)
    {
        Debug.Log("roomBeKickCallback");

        RequestLeaveRoom();
        SceneManager.LoadScene("Login");
    }

    //this will be call before we send to server to verify again because we must resend our communicate password
    //first we send jointRoom to server, if server response suc, we give it to native to accept room;
    private void roomWillJoinCallback(XMPPRoom r, XMPPRoom.RoomJoinHandle roomJoinHandle)
    {
        // The native handle is stored here rather than used, so the room join waits until
        // HandleRoomJoinNative is called after the web join request is answered.
        Debug.Log("roomWillJoinCallback");
        // 给网页它能重试加入房间一次的操作
        WebManager.Instance().reJoinRoomByNative = true;
        roomJoinNativeHandle = roomJoinHandle;
        WebSendMessage.Instance()
            .SendJoinRoomService(Instance().userData.curRoomData.roomid, Instance().userData.curRoomData.password);
    }

    /// <summary>
    /// Passes the current room field to the stored handle, then clears the handle so that a second
    /// call does nothing.
    /// </summary>
    public void HandleRoomJoinNative()
    {
        if (roomJoinNativeHandle != null)
        {
            roomJoinNativeHandle(room);
            roomJoinNativeHandle = null;
        }   
    }
        

    /// <summary>
    /// Setting roomid to -1 makes later XMPP_JoinRoom calls and reconnect rejoins skip this room.
    /// </summary>
    private void roomJoinFailCallback(XMPPRoom r, protocol.client.ErrorType type, protocol.client.ErrorCode code)
    {
        CommonFunc.CloseLoadingDlg(LoadingDlg.ShowType.eJoinRoom);
        userData.curRoomData.roomid = -1;
        CommonFunc.ShowMessage("加入房间失败");
    }

    /// <summary>
    /// Reacts only when the room panel is open in the Hall scene; it resets the room state and
    /// reloads the Hall.
    /// </summary>
    private void RoomLeaveCallback(XMPPRoom r)
    {
        Debug.Log("RoomLeaveCallback");
        string sceneName = SceneManager.GetActiveScene().name;
        if (sceneName == "Hall" && GameObject.Find("Canvas/Room") != null)
        {
            Debug.Log("<color=#ff0000ff>[Net]>>> RoomLeaveCallback <<<</color>");
            RequestLeaveRoom();
            SceneManager.LoadScene("Hall");
        }
    }

    //design to be private, only use anymore when rejoin roomJoin callback
    private void InitRoomCallback(XMPPRoom r)
    {
        room = r;
        room.receivedMessageCallback = roomReceivedMessageCallback;
        room.joinCallback = reRoomJoinCallback;
        room.leaveCallback = RoomLeaveCallback;
    }

    private void roomReceivedMessageCallback(XMPPRoom r, string nickname, string message)
    {
        netRecvMsg.RecvMessageInGame(message);
    }

    /// <summary>
    /// Unlike roomJoinCallback, this does not close the loading dialog or send the ready requests;
    /// it only updates the Hall or resumes the game.
    /// </summary>
    private void reRoomJoinCallback(XMPPRoom r, protocol.x.muc.Affiliation affiliation, protocol.x.muc.Role role)
    {
        Debug.Log("reRoomJoinCallback");
        string sceneName = SceneManager.GetActiveScene().name;
        // 回到大厅后重进房间
        if (sceneName == "Hall")
        {
            GameObject go = GameObject.Find("Canvas/Hall");
            if (go != null)
            {
                HallDlg dlg = go.GetComponent<HallDlg>();
                dlg.EnterRoom();
            }
        }

        // 游戏中掉线的情况
        if (userData.bIsPlaying)
        {
            userData.bIsPlaying = false;
            // 跳转场景到游戏
            RecoverGame();
        }
    }

    /// <summary>
    /// Messages are dropped without notice while no room is joined; after each send the user's
    /// suspension status is checked.
    /// </summary>
    public void SendMsgByRoom(string strMsg)
    {
        if (room == null) return;
        room.sendMessage(strMsg);
        WebSendMessage.Instance().CheckUserSuspended();
    }

    /// <summary>
    /// The local state is reset even when no room is held. The callbacks are detached before
    /// leave() so that leaving does not run RoomLeaveCallback, which would call this method again
    /// and reload the Hall.
    /// </summary>
    public void RequestLeaveRoom()
    {
        Debug.Log(">>>>> room leave <<<<<");
        watchMode = false;
        userData.bIsPlaying = false;
        userData.curRoomData.roomid = -1;
        userData.roomMemberDataList.Clear();
        userData.chatItemDataList.Clear();

        if (room == null) return;

        room.joinCallback = null;
        room.joinFailCallback = null;
        room.receivedMessageCallback = null;
        room.leaveCallback = null;
        room.leave();
        room = null;
    }

    /// <summary>
    /// A successful watch join closes the dialog, installs the watch room callbacks and loads the
    /// game scene straight away.
    /// </summary>
    private void WatchRoomJoinCallback(XMPPRoom r, protocol.x.muc.Affiliation affiliation, protocol.x.muc.Role role)
    {
        // 关掉等待的界面
        CommonFunc.CloseLoadingDlg(LoadingDlg.ShowType.eJoinRoom);

        //加入房间成功的情况下
        InitWatchRoomCallback(r);

        //直接跳转场景到游戏
        RecoverWatchGame();
    }

    /// <summary>
    /// Sets the same SwitchScene hooks as RecoverGame, so watching and playing load the game scene
    /// the same way.
    /// </summary>
    public void RecoverWatchGame()
    {
        SwitchScene.nextSceneName = ((GameType)Instance().userData.gameid).ToString();
        SwitchScene.beforeLoadAction = Instance().netRecvMsg.ResetBeforeLoadGameScene;
        SwitchScene.completeAction = Instance().netSendMsg.Send_CheckRoomStatus;
        SceneManager.LoadScene("Switch");
    }

    private void SendWatchRequest()
    {
        if (_sendWatchRequest != null)
        {
            isInRecoverStatus = true;
            _sendWatchRequest.Invoke();
        }
    }

    public void InitWatchRoomCallback(XMPPRoom r)
    {
        room = r;
        room.receivedMessageCallback = roomReceivedMessageCallback;
        room.joinCallback = reWatchRoomJoinCallback;
        room.leaveCallback = WatchRoomLeaveCallback;
    }

    /// <summary>
    /// Does the same as roomJoinFailCallback: setting roomid to -1 stops any further rejoin of this
    /// room.
    /// </summary>
    private void WatchRoomJoinFailCallback(XMPPRoom r, protocol.client.ErrorType error, protocol.client.ErrorCode code)
    {
        // 关掉等待的界面
        CommonFunc.CloseLoadingDlg(LoadingDlg.ShowType.eJoinRoom);
        userData.curRoomData.roomid = -1;
        CommonFunc.ShowMessage("加入房间失败");
    }

    private void WatchRoomLeaveCallback(XMPPRoom r)
    {
        Debug.Log("WatchRoomLeaveCallback");
    }

    private void reWatchRoomJoinCallback(XMPPRoom r, protocol.x.muc.Affiliation affiliation, protocol.x.muc.Role role)
    {
        Debug.LogFormat("reWatchRoomJoinCallback");

        // 跳转场景到游戏
        RecoverWatchGame();
    }


    /// <summary>
    /// Shows the same dialogs as disConnectCallback but keeps the room state, because an
    /// announcement drop alone does not leave the room.
    /// </summary>
    private void BoardGameDisConnectCallback(XMPPClient c, XMPPClient.DisConnType type)
    {
        // 服务器还开着的情况下
        if (Application.isPlaying)
        {
            // 用户断开
            if (type == XMPPClient.DisConnType.UserDisConnect)
            {
                Debug.Log(">>> Notification UserDisConnect");
                return;
            }
            else if (type == XMPPClient.DisConnType.ConflictDisConnect)
            {
                CommonFunc.ShowOnlyEnsureDlg();
                Debug.Log("disConnectCallback");
            }
            else
            {
                CommonFunc.ShowEnsureDlg();
            }
        }
    }

    /// <summary>
    /// Each announcement message is passed whole to the announcement helper.
    /// </summary>
    private void BoardReceivedMessageCallback(XMPPClient client1, string message, string username,
        XMPPClient.MessageType type)
    {
        netLouder.ReceiveLouder(message);
    }

    private void BoaraGameClientConnectFailedCallback(XMPPClient client1, XMPPClient.DisConnType disConnType)
    {
        CommonFunc.CloseLoadingDlg();
        CommonFunc.ShowMessage("连接失败~！", 1.5f);
    }

    /// <summary>
    /// Stores the client and swaps the first-connect handler for the reconnect one. Each handler is
    /// removed before it is added, so calling this again never doubles any handler.
    /// </summary>
    public void NotificationConnectCallback(XMPPClient pclient)
    {
        notificationClient = pclient;
        pclient.connectCallback -= NotificationConnectCallback;
        pclient.connectCallback += NotificationConnectAgainCallback;
        pclient.disConnectCallback -= BoardGameDisConnectCallback;
        pclient.disConnectCallback += BoardGameDisConnectCallback;
        pclient.reConnectingCallback -= reConnectingCallback;
        pclient.reConnectingCallback += reConnectingCallback;
        pclient.receivedMessageCallback -= BoardReceivedMessageCallback;
        pclient.receivedMessageCallback += BoardReceivedMessageCallback;
        Debug.Log("<color=#00ff00ff>[Net]>>> 喇叭client链接成功 <<<</color>");
    }

    /// <summary>
    /// After a reconnect only the disconnect handler is re-attached; the -= before += keeps a
    /// single copy.
    /// </summary>
    private void NotificationConnectAgainCallback(XMPPClient pclient)
    {
        Debug.Log("<color=#00ff00ff>[Net]>>> NotificationConnectAgainCallback <<<</color>");
        pclient.disConnectCallback -= BoardGameDisConnectCallback;
        pclient.disConnectCallback += BoardGameDisConnectCallback;
    }
        
    //游戏关键时刻，检查notificationClient
    public void CheckNotificationClient()
    {
        //先检查client为null的情况
        if (notificationClient == null)
        {
            Debug.Log("<color=#00ff00ff>[Net]>>> CheckNotificationClient/client == null <<<</color>");
            
            XMPPNotificationClientConnect(systemConfigData.trumpetServer, systemConfigData.trumpetPort, NotificationConnectCallback);
        }
        //已有client的情况下，确保client存在且是连接着的
        else
        {
            //正在重连的情况下不处理
            if (notificationClient.connectType == XMPPClient.ConnectType.Reconnecting)
            {
                Debug.Log("CheckNotificationClient [notificationClient.isReconnecting]");
                return;
            }

            if (notificationClient.connectType == XMPPClient.ConnectType.Connected)
            {
                return;
            }

            //未连接时重连，与游戏共用的client也在这里重连（CheckClient不处理它）
            Debug.Log("<color=#00ff00ff>[Net]>>> CheckNotificationClient/!client.isconnected <<<</color>");
            notificationClient.connect();
        }
    }

    /// <summary>
    /// Picks the watch or recover request from watchMode; nothing is sent if the matching callback
    /// was never set.
    /// </summary>
    public void ResendRequest()
    {
        if (watchMode == true)
        {
            SendWatchRequest();
        }
        else
        {
            SendRecoverRequest();
        }
    }
    
    public void JumpIntoRoom(int gameid, int roomid, string pwd)
    {
        // Order matters: RequestLeaveRoom sets roomid to -1, so the new game id, room id and
        // password have to be written after it.
        RequestLeaveRoom();
        Instance().jumpMode = true;
        Instance().userData.gameid = gameid;
        Instance().userData.curRoomData.roomid = roomid;
        Instance().userData.curRoomData.password = pwd;
        SceneManager.LoadScene("Hall");
    }

    public void ResetAllClient()
    {
        // The room is left first: a shared client clears client below, which would skip it.
        RequestLeaveRoom();
        // The announcement client is torn down first. If it was also the game client, client is
        // nulled here, so the block below is skipped and the object is not disconnected twice.
        if (notificationClient != null)
        {
            ClearClientCallback(notificationClient);
            notificationClient.disConnect();
            if (client == notificationClient)
            {
                client = null;
            }
            
            notificationClient = null;
        }
        if (client != null)
        {
            ClearClientCallback(client);
            client.disConnect();
            client = null;
        }
    }

    /// <summary>
    /// Disconnects both clients but keeps the objects so that they can be reconnected on resume.
    /// </summary>
    public void DisconnectFromPause()
    {
        if (notificationClient != null)
        {
            ClearClientCallback(notificationClient);
            notificationClient.disConnect();
        }
        if (client != null)
        {
            // The room id is saved because RequestLeaveRoom sets it to -1; it is restored only in
            // a game scene, so the rejoin after resume finds the room.
            int roomid = userData.curRoomData.roomid;
            RequestLeaveRoom();
            if (CommonFunc.IsInGameScene())
            {
                userData.curRoomData.roomid = roomid;
            }
            ClearClientCallback(client);
            // A client shared with announcements was already disconnected above.
            if (notificationClient != client)
            {
                client.disConnect();
            }
        }
        // On resume CheckNotificationClient and CheckClient reconnect these same clients, so their first-connect
        // handlers go back on to set up the announcement and game handlers again once the link is up.
        if (notificationClient != null) notificationClient.connectCallback += NotificationConnectCallback;
        if (client != null) client.connectCallback += ClientConnectAgainCallback;
    }
    
    /// <summary>
    /// Returns true when the announcement client is connected, and also for any connection state
    /// not listed below. Each false result first shows a message explaining why.
    /// </summary>
    public bool IsNotificationClientConnected()
    {
        if (notificationClient == null)
        {
            CommonFunc.ShowMessage("游戏服务器正在连接中，请稍候");
            return false;
        }
                
        if (notificationClient.connectType == XMPPClient.ConnectType.Connected)
        {
            return true;
        }

        if (notificationClient.connectType == XMPPClient.ConnectType.Connecting)
        {
            CommonFunc.ShowMessage("游戏服务器正在连接中，请稍候");
            return false;
        }

        if (notificationClient.connectType == XMPPClient.ConnectType.NotConnect)
        {
            CommonFunc.ShowMessage("游戏服务器断开连接，无法开始游戏");
            return false;
        }

        if (notificationClient.connectType == XMPPClient.ConnectType.Reconnecting)
        {
            CommonFunc.ShowMessage("游戏服务器重新连接中，无法开始游戏");
            return false;
        }
        return true;
    }
}
