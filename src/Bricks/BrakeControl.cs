/*
 * Holds a tile's data and its dish. While bound to a player, the tile repositions itself above
 * that player every LateUpdate, which runs after Update has moved the player.
 */
using UnityEngine;

namespace Bricks
{
	/// <summary>
	/// 3D方块：记录方块数据和所在盘子；被玩家拿起时跟随玩家（不作为玩家的子对象）。
	/// </summary>
	public class BrakeControl : MonoBehaviour
	{
		public BrakeBean brakeBean;
		public GameObject dish;					//所在的盘子
		public AlvaraAudioPlayer audioPlayer;	//0-放到布局线 1-放到废弃区

		private GameObject bindPlayer;			//拿着这个方块的玩家
		private int bindIndex;					//在玩家手中叠放的序号

		//跟随玩家，按序号叠放在玩家头顶
		public void BindToPlayer(GameObject player, int index)
		{
			bindPlayer = player;
			bindIndex = index;
			FollowPlayer();
		}

		public void RemoveBind()
		{
			bindPlayer = null;
		}

		private void LateUpdate()
		{
			FollowPlayer();
		}

		private void FollowPlayer()
		{
			if (bindPlayer == null)
			{
				return;
			}
			Vector3 pos = bindPlayer.transform.position;
			// Example: index 2 sits 1 + 2×0.2 = 1.4 units above the player.
			pos.y += 1f + bindIndex * 0.2f;
			transform.position = pos;
		}
	}
}
