/*
 * A lazily created singleton holding the settings for the next match; because it is a plain class
 * with a static instance, its values persist across scene loads.
 */
namespace Bricks
{
	/// <summary>
	/// 进入双城之战场景前写入的设置（大厅、房间、新手指导、回放写入，场景读取）。
	/// </summary>
	public class GameSettingControl
	{
		private static GameSettingControl instance;

		public static GameSettingControl Instance()
		{
			if (instance == null)
			{
				instance = new GameSettingControl();
			}
			return instance;
		}

		public GameMode mode = GameMode.Single;	//游戏模式
		public int playerNum = 2;				//玩家人数 2-4（新手指导不设置，为两人）
		public int timeout = 30;				//每次执行的时间（秒）
		public string title;					//房间标题
	}
}
