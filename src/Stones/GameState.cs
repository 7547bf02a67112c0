namespace Stones
{
	//游戏状态
	public enum GameState
	{
		Idle,			//未开始
		Wait,			//等待其他玩家或动画
		SelfTurn,		//轮到自己：拿宝石或选卡
		/// <summary>
		/// Only the local player enters this state. Robots return stones automatically.
		/// </summary>
		ReturnStones,	//宝石超过10个，退回多余的
		ChooseNoble,	//选择来访的贵族
		End				//游戏结束
	}
}
