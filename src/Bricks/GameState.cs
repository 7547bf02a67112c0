namespace Bricks
{
	//游戏状态
	public enum GameState
	{
		/// <summary>
		/// First member, so an unset GameState reads as Idle.
		/// </summary>
		Idle,			//空闲（未开始）
		PlayerTurn,		//轮到自己执行
		SelfChoosing,	//自己正在选择方块
		Wait			//等待其他玩家执行或动画完成
	}
}
