/*
 * Chooses moves for computer players by scoring every dish-and-colour pair with Evaluate, which
 * tries each legal layout line plus the waste area and keeps the best. Tile counts come from the
 * scene layout of the dishes and the public area, and line legality comes from the player's
 * PlayerBean. ComputDishToChoose and ComputLineToPut share Evaluate, so a colour is later put on
 * the same line it was scored for, provided the board has not changed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Bricks
{
	/// <summary>
	/// 单机模式的机器人：按与玩家相同的规则选择盘子、颜色和布局线。
	/// 每个选择按“放到最合适的布局线后的得失”估值：放上的方块多、填满一条线为好，落到废弃区为差。
	/// </summary>
	public class AIControl
	{
		private static AIControl instance;

		public static AIControl Instance()
		{
			if (instance == null)
			{
				instance = new AIControl();
			}
			return instance;
		}

		//选择盘子和颜色：返回的 dish 为非空的盘子或公共区，choiceTiling 为其中的颜色
		public ChooseResultBean ComputDishToChoose(GameObject player, List<GameObject> dishs, GameObject deskDish)
		{
			PlayerBean bean = player.GetComponent<PlayerControl>().playerBean;
			ChooseResultBean best = null;
			int bestValue = int.MinValue;
			List<GameObject> all = new List<GameObject>(dishs);
			all.Add(deskDish);
			foreach (GameObject dish in all)
			{
				int[] nums = CountColors(dish, dish == deskDish);
				for (int color = 0; color < nums.Length; color++)
				{
					if (nums[color] == 0)
					{
						continue;
					}
					int line;
					int value = Evaluate(bean, color, nums[color], out line);
					if (dish == deskDish)
					{
						//公共区可能要拿先手标记（扣1分）
						value -= 1;
					}
					if (value > bestValue)
					{
						bestValue = value;
						// Ties keep the first candidate, so dishes in list order beat the public
						// area at equal value. choiceFrom is IndexOf+1, giving 0 for the public
						// area, which is not in dishs. The result is null when every dish is
						// empty.
						best = new ChooseResultBean() { dish = dish, choiceTiling = color, choiceFrom = dishs.IndexOf(dish) + 1 };
					}
				}
			}
			return best;
		}

		//选择布局线：0-4，没有能放的线时 -1（废弃区）
		public int ComputLineToPut(GameObject player, int color, int count)
		{
			int line;
			Evaluate(player.GetComponent<PlayerControl>().playerBean, color, count, out line);
			return line;
		}

		//盘子中各颜色的方块数
		public static int[] CountColors(GameObject dish, bool isDeskDish)
		{
			int[] nums = new int[5];
			if (isDeskDish)
			{
				Transform inner = dish.transform.GetChild(0).GetChild(0);
				for (int i = 0; i < inner.childCount; i++)
				{
					BrakeControl brake = inner.GetChild(i).GetComponent<BrakeControl>();
					if (brake != null && brake.brakeBean != null)
					{
						// tiling indexes the five counts, so it must be 0-4.
						nums[brake.brakeBean.tiling]++;
					}
				}
			}
			else
			{
				Transform inner = dish.transform.GetChild(0);
				for (int i = 0; i < inner.childCount; i++)
				{
					if (inner.GetChild(i).childCount == 0)
					{
						continue;
					}
					BrakeControl brake = inner.GetChild(i).GetChild(0).GetComponent<BrakeControl>();
					if (brake != null && brake.brakeBean != null)
					{
						nums[brake.brakeBean.tiling]++;
					}
				}
			}
			return nums;
		}

		//布局线规则（与 GameControl.JudgePlayerPutLine 相同）：墙上该行已有这种颜色的不能放；
		//线上已有方块时，已满或颜色不同的不能放
		public static bool CanPutLine(PlayerBean bean, int color, int line)
		{
			int column = (color + line) % 5;
			BrakeBean lineBean = bean.playerData.roundData.linesNum[line];
			if (bean.playerData.collectData.brakeObjects[line, column] != null)
			{
				return false;
			}
			if (lineBean.num > 0 && (lineBean.num == line + 1 || lineBean.tiling != color))
			{
				return false;
			}
			return true;
		}

		//估值：放到最好的线上（或废弃区）的得失，line 返回那条线
		public static int Evaluate(PlayerBean bean, int color, int count, out int line)
		{
			line = -1;
			int bestValue = -3 * count;
			for (int i = 0; i < 5; i++)
			{
				if (!CanPutLine(bean, color, i))
				{
					continue;
				}
				int room = i + 1 - bean.playerData.roundData.linesNum[i].num;
				int placed = Mathf.Min(count, room);
				int over = count - placed;
				int value = placed * 2 - over * 3;
				if (placed == room)
				{
					//填满这条线，本轮结束时上墙得分
					value += 3;
				}
				if (value > bestValue)
				{
					bestValue = value;
					line = i;
				}
			}
			return bestValue;
		}
	}
}
