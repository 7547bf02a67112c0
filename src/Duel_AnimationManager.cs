/*
 * Holds back one incoming duel message while an animation plays, then replays it once the
 * animation ends. StartToDelayMessage raises the playing flag and SetNetStep stores a step code
 * and its message. FinishToContinueMessage lowers the flag, dispatches the stored message through
 * ContinueNextStep and then clears it. ContinueNextStep parses the message body as JSON and calls
 * the matching method on the duel receive callback. One pending step is kept at a time, so a
 * second SetNetStep before finishing replaces the first.
 */
using System.Linq;
using LitJson;
using UnityEngine;

public class Duel_AnimationManager
{
    /// <summary>
    /// Single shared instance, created on first access to Instance.
    /// </summary>
    private static Duel_AnimationManager instance = null;
    private static readonly object lockHeler = new object();

    /// <summary>
    /// Step codes read by ContinueNextStep; 0 means no pending step.
    /// </summary>
    public const int NextToNewEraGame = 1;
    public const int NextToTurnPlayer = 2;
    public const int NextToSelectDevelop = 3;
    public const int NextToAbandonOppoHandCard = 4;
    public const int NextToBuildAbandonCard = 5;
    public const int NextToGameOver = 6;

    // 动画播放时延迟处理的消息步骤 (与 NextTo* 的值一一对应)
    public static class DuelAnimationStep
    {
        /// <summary>
        /// Alternative names for the NextTo* codes; each has the same value as its counterpart.
        /// </summary>
        public const int StepNewEra = NextToNewEraGame;
        public const int StepGameTurn = NextToTurnPlayer;
        public const int StepBuildOrDiscard = NextToSelectDevelop;
        public const int StepSelectCard = NextToAbandonOppoHandCard;
        public const int StepDiscardAndSelectNextCardAciton = NextToBuildAbandonCard;
        public const int StepGameOver = NextToGameOver;
    }

    /// <summary>
    /// True between StartToDelayMessage and FinishToContinueMessage.
    /// </summary>
    private bool isPlaying;
    private int nextStep;
    private MessageBaseBean nextMessage;
    public static Duel_AnimationManager Instance
    {
        get
        {
            // The outer null check skips locking once the instance exists; the inner check stops
            // two threads that both saw null from each creating one.
            if (instance == null)
            {
                lock (lockHeler)
                {
                    if (instance == null)
                    {
                        instance = new Duel_AnimationManager();
                    }
                }
            }
            return instance;
        }
    }

    public bool IsPlaying()
    {
        return isPlaying;
    }

    public void SetNetStep(int nextStep,MessageBaseBean nextMessage)
    {
        this.nextStep = nextStep;
        this.nextMessage = nextMessage;
    }

    public void StartToDelayMessage()
    {
        isPlaying = true;
    }

    /// <summary>
    /// The flag is cleared before dispatch, so the callback sees no animation playing. The step and
    /// message are reset afterwards, so a second call finds step 0 and does nothing.
    /// </summary>
    public void FinishToContinueMessage()
    {
        isPlaying = false;
        ContinueNextStep(nextStep);
        this.nextStep = 0;
        this.nextMessage = null;
    }

    /// <summary>
    /// The parameter picks the branch, but the message always comes from the stored field. Step 0
    /// or no stored message returns without any call.
    /// </summary>
    public void ContinueNextStep(int nextStep)
    {
        if(nextStep == 0 || nextMessage == null)
        {
            return;
        }
        INetRecvMsgDuelCallback callback = NetManager.Instance().netRecvMsg.duel.recvMessageCallback;
        // Fields are read by key from the body. Arrays are turned back into JSON with ToJson and
        // then mapped to int[].
        JsonData data = JsonMapper.ToObject(nextMessage.body); 
        switch (nextStep)
        {
            case NextToNewEraGame:
                callback.OnRecvNewEraGameStart((int)data["playerId"], (int)data["eraAge"], (int)data["startType"], JsonMapper.ToObject<int[]>(data["cards"].ToJson()));
                break;
            case NextToTurnPlayer:
                callback.OnRecvGameTurnPlayer((int)data["playerId"]);
                break;
            case NextToSelectDevelop:
                callback.OnRecvSelectedDevelopCardStart((int)data["playerId"], JsonMapper.ToObject<int[]>(data["action"]["develop"].ToJson()), (int)data["action"]["from"]);
                break;
            case NextToAbandonOppoHandCard:
                callback.OnRecvAbandonOppoHandCardStart((int)data["playerId"], 
                    (int)data["action"]["rivalId"], JsonMapper.ToObject<int[]>(data["action"]["rivalCards"].ToJson()), (int)data["action"]["abandonType"]);
                break;
            case NextToBuildAbandonCard:
                callback.OnRecvBuildAbandonCardStart((int)data["playerId"], JsonMapper.ToObject<int[]>(data["action"]["abandonEra"].ToJson()));
                break;
            case NextToGameOver:
                // The game-over step maps the whole body to Duel_GameOverData instead of reading
                // single keys.
                callback.OnRecvGameOver(JsonMapper.ToObject<Duel_GameOverData>(data.ToJson()));
                break;
            // Unknown step codes are ignored.
            default:
                break;
        }       

    }
}
