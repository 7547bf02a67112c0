/*
 * Dispatches network messages for the two-player card game to a registered
 * INetRecvMsgDuelCallback. Each JSON body is parsed, and fields are read by name. While
 * Duel_AnimationManager reports an animation playing, several codes are passed to it with a step
 * marker and the whole message instead of reaching the callback. One message can be stored and
 * re-dispatched through the parameterless RecvMessageInGame. GetReplayMessageDelayTime returns a
 * fixed pause per code for replays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using LitJson;


public class NetRecvMsgDuel {

    /// <summary>
    /// RecvMessageInGame calls this without a null check, so it must be set before any message
    /// arrives.
    /// </summary>
    public INetRecvMsgDuelCallback recvMessageCallback = null;
    /// <summary>
    /// Set by SetDelayRecvMessage; null means RecvMessageInGame() has nothing to dispatch.
    /// </summary>
    private MessageBaseBean latestMessage = null;	//服务器那边发来的最新消息，不管是对方还是自己

    public NetRecvMsgDuel ()
    {

    }

    public void setNetRecvMessageCallback (INetRecvMsgDuelCallback recvMessageCallback)
    {
        this.recvMessageCallback = recvMessageCallback;
    }

    public void SetDelayRecvMessage(MessageBaseBean msg)
    {
        latestMessage = msg;
    }

    public MessageBaseBean GetLatestMessage()
    {
        return latestMessage;
    }

    /// <summary>
    /// Re-dispatches the stored message if there is one. The message is not cleared, so calling
    /// this twice dispatches it twice.
    /// </summary>
    public void RecvMessageInGame()
    {
        if (latestMessage != null)
        {
            RecvMessageInGame(latestMessage);
        }
    }


    /// <summary>
    /// Until Duel_Game.gameScenceFine is true, only the data-sync code gets through, so a full
    /// state restore can arrive before the scene is ready while all other messages are dropped.
    /// </summary>
    public void RecvMessageInGame(MessageBaseBean msg)
    {
        if (!Duel_Game.gameScenceFine)
        {
			if(msg.code != MsgCode_Duel.CODE_DATA_SYN)
            return;
        }
		JsonData data = null;
        int iOpCode = msg.code;
        switch (iOpCode)
        {
            case MsgCode_Duel.CODE_INIT_GAME_DATA:
                data = JsonMapper.ToObject(msg.body);
                recvMessageCallback.OnRecvInitGameData((int)data["playerId"], JsonMapper.ToObject<int[]>(data["wonders"].ToJson()),
                    JsonMapper.ToObject<int[]>(data["develops"].ToJson()), (int)data["turn"]);
                break;

            case MsgCode_Duel.CODE_SELECT_WONDERCARD_COMPLETE:
                data = JsonMapper.ToObject(msg.body);
                recvMessageCallback.OnRecvSelectWonderCardComplete((int)data["playerId"], (int)data["turn"], (int)data["confirmId"],
                                                        JsonMapper.ToObject<int[]>(data["cardNo"].ToJson())); 
                break;

            case MsgCode_Duel.CODE_GAME_START:
                data = JsonMapper.ToObject(msg.body);
                recvMessageCallback.OnRecvGameStart((int)data["playerId"], (int)data["eraAge"], (int)data["conflictIndicator"],
                                                    JsonMapper.ToObject<int[]>(data["eraData"].ToJson()));
                break;

            case MsgCode_Duel.CODE_NEWERA_GAME_START:
                // While an animation is playing, the message goes to the animation manager under
                // the new-era step and is not parsed here.
                if (Duel_AnimationManager.Instance.IsPlaying())
                {
                    Duel_AnimationManager.Instance.SetNetStep(Duel_AnimationManager.DuelAnimationStep.StepNewEra, msg);
                    return;
                }
                data = JsonMapper.ToObject(msg.body);
                recvMessageCallback.OnRecvNewEraGameStart((int)data["playerId"], (int)data["eraAge"],
							(int)data["startType"], JsonMapper.ToObject<int[]>(data["cards"].ToJson()));
                break;

            case MsgCode_Duel.CODE_CONFIRM_DEVELOP_SELECTED:
                data = JsonMapper.ToObject(msg.body);
                recvMessageCallback.OnRecvSelectedDevelopCardComplete((int)data["playerId"], (int)data["develop"]);
                break;

			case MsgCode_Duel.CODE_CONFIRM_NEWEAR_PLAYER_COMPLETE: // new era start for the first action
				data = JsonMapper.ToObject(msg.body);
				recvMessageCallback.OnRecvNewEraPlayerStartAction((int)data["playerId"]);
				break;

            // Completion is reported to the callback first. For a DEVELOP follow-up, the develop
            // selection is then held under the build-or-discard step if an animation is still
            // playing.
            case MsgCode_Duel.CODE_BUILD_ABANDON_ERACARD_COMPLETE:
                Duel_AnimationManager.Instance.StartToDelayMessage();
                data = JsonMapper.ToObject(msg.body);
                recvMessageCallback.OnRecvBuildAbandonCardComplete((int)data["playerId"], (int)data["eraCard"]);
                if ((int)data["action"]["actionType"] == DuelData.DUEL_ACTION.DEVELOP)
                {
                    if (Duel_AnimationManager.Instance.IsPlaying())
                    {
                        Duel_AnimationManager.Instance.SetNetStep(Duel_AnimationManager.DuelAnimationStep.StepBuildOrDiscard, msg);
                        return;
                    }
                    recvMessageCallback.OnRecvSelectedDevelopCardStart((int)data["playerId"],
                                                                       JsonMapper.ToObject<int[]>(data["action"]["develop"].ToJson()),
                    (int)data["action"]["from"]
                                                                   
                                                                  );
                }
                break;

            case MsgCode_Duel.CODE_ABANDON_OPPO_ERACARD_COMPLETE:
                data = JsonMapper.ToObject(msg.body);
                Duel_AnimationManager.Instance.StartToDelayMessage();
                recvMessageCallback.OnRecvAbandonOppoHandCardComplete((int)data["playerId"], (int)data["rivalId"], (int)data["cardNo"], (int)data["abandonType"]);
                break;

            // The completed selection is always reported before the follow-up action is examined.
            case MsgCode_Duel.CODE_SELECT_CARD_COMPLETE:
                data = JsonMapper.ToObject(msg.body);
                Duel_AnimationManager.Instance.StartToDelayMessage();
                recvMessageCallback.OnRecvSelectedCardComplete((int)data["playerId"], (int)data["eraCard"], (int)data["wonderCard"],
														(int)data["actionType"]);
                // DISCARD starts removal of opponent cards, DEVELOP starts develop selection and
                // BUILDING starts the abandon choice. Each is deferred to its own animation step
                // while an animation plays, and any other type has no follow-up.
                int actionType = (int)data["action"]["actionType"];
                switch (actionType)
                {
                    case DuelData.DUEL_ACTION.DISCARD:
                        if (Duel_AnimationManager.Instance.IsPlaying())
                        {
                            Duel_AnimationManager.Instance.SetNetStep(Duel_AnimationManager.DuelAnimationStep.StepSelectCard, msg);
                            return;
                        }
                        recvMessageCallback.OnRecvAbandonOppoHandCardStart((int)data["playerId"], (int)data["action"]["rivalId"],
                                                                           JsonMapper.ToObject<int[]>(data["action"]["rivalCards"].ToJson()),
                                                                           (int)data["action"]["abandonType"]);
                        break;
                    case DuelData.DUEL_ACTION.DEVELOP:
                        if (Duel_AnimationManager.Instance.IsPlaying())
                        {
                            Duel_AnimationManager.Instance.SetNetStep(Duel_AnimationManager.DuelAnimationStep.StepBuildOrDiscard, msg);
                            return;
                        }
                        recvMessageCallback.OnRecvSelectedDevelopCardStart((int)data["playerId"],
                                                                           JsonMapper.ToObject<int[]>(data["action"]["develop"].ToJson()),
                                                                           (int)data["action"]["from"]
                                                                          );
                        break;
                    case DuelData.DUEL_ACTION.BUILDING:
                        if (Duel_AnimationManager.Instance.IsPlaying())
                        {
                            Duel_AnimationManager.Instance.SetNetStep(Duel_AnimationManager.DuelAnimationStep.StepDiscardAndSelectNextCardAciton, msg);
                            return;
                        }
                        recvMessageCallback.OnRecvBuildAbandonCardStart((int)data["playerId"], JsonMapper.ToObject<int[]>(data["action"]["abandonEra"].ToJson()));
                        break;
                    default:
                        break;
                }
                break;

            // A turn change waits for a running animation in the same way, so the next player is
            // not announced mid-animation.
            case MsgCode_Duel.CODE_TURN_PLAYER_ACTION:
                if (Duel_AnimationManager.Instance.IsPlaying())
                {
                    Duel_AnimationManager.Instance.SetNetStep(Duel_AnimationManager.DuelAnimationStep.StepGameTurn, msg);
                    return;
                }
                data = JsonMapper.ToObject(msg.body);
                recvMessageCallback.OnRecvGameTurnPlayer((int)data["playerId"]);
                break;

            // Game over is also deferred while an animation plays; otherwise the whole body is
            // mapped into Duel_GameOverData by field name.
            case MsgCode_Duel.CODE_GAME_OVER:
                if (Duel_AnimationManager.Instance.IsPlaying())
                {
                    Duel_AnimationManager.Instance.SetNetStep(Duel_AnimationManager.DuelAnimationStep.StepGameOver, msg);
                    return;
                }
                data = JsonMapper.ToObject(msg.body);
                recvMessageCallback.OnRecvGameOver(JsonMapper.ToObject<Duel_GameOverData>(data.ToJson()));
                break;
            case MsgCode_Duel.CODE_DATA_SYN:
                data = JsonMapper.ToObject(msg.body);
                // The sync body is mapped as a whole into Duel_GameRestoreData; this is the only
                // code accepted before the scene is ready.
                recvMessageCallback.OnRecvGameDataSyn(JsonMapper.ToObject<Duel_GameRestoreData>(data.ToJson()));
			    break;
			case MsgCode_Duel.CODE_ERROR_MSG:
				data = JsonMapper.ToObject(msg.body);
				// JsonData is checked as an IDictionary so that an error body without playerId is
				// ignored instead of being indexed.
				if (((IDictionary)data).Contains("playerId"))
					recvMessageCallback.OnRecvErrorMessage((int)data["playerId"]);
				break;
        }
    }
	

    /// <summary>
    /// Unlike the game handlers, this checks for a missing callback before use.
    /// </summary>
    public void RecvFlushRoomPlayers()
    {
        if (recvMessageCallback != null)
        {
            recvMessageCallback.OnRecvFlushRoomPlayers();
        }
    }

    /// <summary>
    /// Maps a recorded message string to the seconds to wait before playing the next step of a
    /// replay. Setup and confirm codes get 3 s, build/abandon completion 4 s, and game start, turn
    /// change and card selection with a known action 7 s. A new era gets 10 s and game over 15 s.
    /// Null, empty or unlisted codes get 0. For example, a turn message returns 7.0.
    /// </summary>
    public float GetReplayMessageDelayTime(string msg)
    {
        float delay = 0.0f;
        if (msg == null || msg.Length <= 0)
            return delay;

        MessageBaseBean messageData = JsonMapper.ToObject<MessageBaseBean>(msg);
        JsonData data = JsonMapper.ToObject(messageData.body);
        int code = messageData.code;
        switch (code)
        {
            case MsgCode_Duel.CODE_INIT_GAME_DATA:
                delay = 3.0f;
                break;

            case MsgCode_Duel.CODE_SELECT_WONDERCARD_COMPLETE:
                delay = 3.0f;
                break;

            case MsgCode_Duel.CODE_GAME_START:
                delay = 7.0f;
                break;

            case MsgCode_Duel.CODE_NEWERA_GAME_START:
                delay = 10.0f;
                break;

            case MsgCode_Duel.CODE_CONFIRM_DEVELOP_SELECTED:
                delay = 3.0f;
                break;

			case MsgCode_Duel.CODE_CONFIRM_NEWEAR_PLAYER_COMPLETE:
				delay = 3.0f;
				break;

            case MsgCode_Duel.CODE_BUILD_ABANDON_ERACARD_COMPLETE:
                delay = 4.0f;
                break;

            case MsgCode_Duel.CODE_ABANDON_OPPO_ERACARD_COMPLETE:
                delay = 3f;
                break;

            case MsgCode_Duel.CODE_SELECT_CARD_COMPLETE:
                // A selection whose action type is not one of the three known follow-ups gets no
                // pause.
                switch ((int)data["action"]["actionType"])
                {
                    case DuelData.DUEL_ACTION.DISCARD:
                    case DuelData.DUEL_ACTION.DEVELOP:
                    case DuelData.DUEL_ACTION.BUILDING:
                        delay = 7f;
                        break;
                    default:
                        delay = 0f;
                        break;
                }
                break;

            case MsgCode_Duel.CODE_TURN_PLAYER_ACTION:
                delay = 7.0f;
                break;

            case MsgCode_Duel.CODE_GAME_OVER:
                delay = 15.0f;
                break;
        }
        return delay;
    }
}
