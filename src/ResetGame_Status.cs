/// <summary>
/// 断线重连时游戏所处的阶段（服务器 gameinfo 的 status）
/// </summary>
public enum ResetGame_Status
{
	ServerUnknown,
	ChooseJackCard,
	ChoosePlayerCard,
	ChooseSkillOrMoveWindow,
	ChooseSkillThing,
	MoveSearchRoute,
	HolmesChooseInnocent,
	WatsonChooseSkill,
	GoodleyChooseRole,
	WaitForEnd,
}
