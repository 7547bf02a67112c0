/*
 * Holds one player's data, current action and idle pose, and forwards clicks on the 3D player to
 * clickCallBack.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Bricks
{
	/// <summary>
	/// 3D玩家：玩家数据、本次动作、待机位置与朝向、昵称对象和动画（整数参数 PlayerState：
	/// 0 待机/俯身，1 出现/行走，2 到达，3 返回）。
	/// </summary>
	public class PlayerControl : MonoBehaviour, IPointerClickHandler
	{
		public PlayerBean playerBean = new PlayerBean();
		public UserActionBean actionBean = new UserActionBean();
		public GameObject nickName;			//昵称：child0 底图（child0 离线标记，child1 发言标记），child1 昵称文字
		public Vector3 position_Idle;		//待机位置
		public Quaternion rotate_Idle;		//待机朝向
		public Transform transform_Aim;		//放方块前站的位置
		public Animator animator;
		public bool isNextStart;			//拿到了下一轮先手的标记
		public bool isJustGetNextStartFlag;	//本次动作刚拿到先手标记
		public int addScore;				//待显示的分数变化
		public Action<PlayerControl> clickCallBack;

		private void Awake()
		{
			//每个实例各自的数据（克隆时不共用预制体上的对象）
			playerBean = new PlayerBean();
			actionBean = new UserActionBean();
			animator = GetComponent<Animator>();
			// rotate_Idle takes the rotation the object has when it wakes.
			rotate_Idle = transform.rotation;
		}

		//在原对象上清除本次动作（调用者可能持有这个对象的引用）
		public void ResetActionBean()
		{
			// Null dish and -1 colour and line match the defaults a new UserActionBean starts
			// with.
			actionBean.dish = null;
			actionBean.brakeColor = -1;
			actionBean.putLine = -1;
			actionBean.dishBrakeBeans.Clear();
			actionBean.dishBrakes.Clear();
			actionBean.brakes_put.Clear();
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (clickCallBack != null)
			{
				clickCallBack(this);
			}
		}
	}
}
