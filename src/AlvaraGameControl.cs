/*
 * Shared base for game controllers: camera fitting, toasts, touch-layer drag tracking and a
 * one-at-a-time queue for server messages. A message flows HoldAMessage → HandleNextMessage → the
 * subclass's ReceiveAMessage. The queue stays blocked until the subclass calls
 * InvokeCompleteMessage, which releases the next message at once or after a delay.
 * ResetMessagesHolder bumps holderVersion, so delayed completions or replay steps scheduled
 * earlier do nothing when they wake. In History mode an empty queue makes the base ask the replay
 * dialog for the next record.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 石头计划与双城之战共用的游戏控制基类：保存编辑器连接的公共对象，提供提示、摄像机适配、
/// 触摸层的拖动/点击，以及服务器消息的排队（同一时间只处理一条，处理完成后再处理下一条）。
/// 子类自己声明 Awake/Start/Update/OnDestroy，所以这里不依赖任何 Unity 消息。
/// </summary>
public abstract class AlvaraGameControl : MonoBehaviour
{
	public GameMode mode;					//当前游戏模式
	public Camera MainCamera;				//主摄像机
	public GameObject layer_activeShow;		//动态提示（加分文字等）所在层
	public GameObject layer_touch;			//全屏触摸层：查看某家时接收拖动与点击
	public GameObject guideView;			//新手指导界面
	public ReplayDlg replayDlg;				//回放界面（仅回放模式）

	protected string[] guideDatas;			//新手指导用的局面数据
	protected int guideIndex;				//新手指导的阶段
	protected int guideStep;				//新手指导阶段内的步骤
	protected bool isReady;					//游戏是否已准备好（收到开局或套接数据）
	protected bool hasDrag;					//本次按下后是否拖动过

	//消息队列
	private Queue<string> messagesHolder = new Queue<string>();
	private bool isHandling;				//是否有消息正在处理
	private bool isCompleting;				//当前消息已结束，正在等待延时后处理下一条
	private int holderVersion;				//清空队列时加一，使之前的延时作废
	private float lastReplayTime;			//回放时上一次请求下一条记录的时间

	//提示
	public void ShowToast(string text)
	{
		CommonFunc.ShowMessage(text, 1.5f);
	}

	//按设计分辨率适配摄像机视野：屏幕比设计的更窄时放大视野，保证横向内容完整
	protected void FitMainCameraFieldViewToScreen(int designWidth, int designHeight, float designValue)
	{
		if (MainCamera == null || Screen.width <= 0 || Screen.height <= 0)
		{
			return;
		}
		float designAspect = (float)designWidth / designHeight;
		float aspect = (float)Screen.width / Screen.height;
		// Example: a 1920x1080 design (1.78) on a 4:3 screen (1.33) gives a scale of 1.33, so a
		// design value of 60 becomes 80. Screens as wide as the design or wider keep the design
		// value.
		float scale = aspect < designAspect ? designAspect / aspect : 1f;
		MainCamera.fieldOfView = designValue * scale;
	}

	//收到一条消息：没有正在处理的消息时立即处理，否则排队
	protected void HoldAMessage(string message)
	{
		messagesHolder.Enqueue(message);
		if (!isHandling)
		{
			HandleNextMessage();
		}
	}

	//清空排队的消息，并结束正在处理的消息，下一条消息立即处理
	protected void ResetMessagesHolder()
	{
		messagesHolder.Clear();
		isHandling = false;
		isCompleting = false;
		holderVersion++;
	}

	//当前消息处理完成，处理下一条
	protected void InvokeCompleteMessage()
	{
		InvokeCompleteMessage(0f);
	}

	//当前消息处理完成，delay 秒后处理下一条（不用 DOTween，因为 DOTween.KillAll 会使队列停住）
	protected void InvokeCompleteMessage(float delay)
	{
		// Completing when nothing is being handled, or completing again while a delayed completion
		// is pending, is ignored, so one message can never release two queued ones.
		if (!isHandling || isCompleting)
		{
			return;
		}
		isCompleting = true;
		if (delay > 0f)
		{
			StartCoroutine(CompleteMessageLater(delay, holderVersion));
		}
		else
		{
			CompleteMessage();
		}
	}

	private IEnumerator CompleteMessageLater(float delay, int version)
	{
		yield return new WaitForSeconds(delay);
		// If a reset happened since this coroutine started, holderVersion has changed and this
		// stale completion is dropped.
		if (version == holderVersion)
		{
			CompleteMessage();
		}
	}

	private void CompleteMessage()
	{
		isCompleting = false;
		isHandling = false;
		if (messagesHolder.Count > 0)
		{
			HandleNextMessage();
		}
		else if (mode == GameMode.History && replayDlg != null)
		{
			//回放时由游戏驱动播放下一条记录：距上一条至少 GetHistoryDuration 秒，且不在本次调用中
			//（回放界面在发出一条记录之后才前进，同步调用会重复发出同一条）
			StartCoroutine(PlayNextReplayMessage(holderVersion));
		}
	}

	private IEnumerator PlayNextReplayMessage(int version)
	{
		// Example: last request at 10s, duration 2.5 and now 11s give a 1.5s wait; if that time
		// has already passed, one frame is still yielded.
		float wait = lastReplayTime + GetHistoryDuration() - Time.time;
		if (wait > 0f)
		{
			yield return new WaitForSeconds(wait);
		}
		else
		{
			yield return null;
		}
		// A record is requested only if nothing was reset or queued in the meantime; a message
		// that arrived first takes over and this request is skipped.
		if (version == holderVersion && !isHandling && messagesHolder.Count == 0)
		{
			lastReplayTime = Time.time;
			replayDlg.PlayReplayMsgByGame(GetHistoryDuration());
		}
	}

	private void HandleNextMessage()
	{
		isHandling = true;
		ReceiveAMessage(messagesHolder.Dequeue());
	}

	//处理一条消息，子类重写并先调用基类
	public virtual void ReceiveAMessage(string message)
	{
		// Also set here, so a message handed directly to a subclass outside the queue still blocks
		// queued messages until it is completed.
		isHandling = true;
	}

	//回放时两条消息之间的间隔
	public virtual float GetHistoryDuration()
	{
		return 2.5f;
	}

	//触摸层按下：开始新的一次触摸
	public virtual void Touch_Down(BaseEventData eventData)
	{
		hasDrag = false;
	}

	//触摸层拖动
	public virtual void Touch_Drag(BaseEventData eventData)
	{
		hasDrag = true;
	}

	//触摸层点击（子类在调用基类之后读取 hasDrag）
	public virtual void Touch_Click(BaseEventData eventData)
	{
	}
}
