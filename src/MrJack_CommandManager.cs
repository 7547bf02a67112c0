/*
 * Keeps executed commands on a stack so that the most recent one is undone first. A move command
 * does nothing when executed. Undoing it only sends a room message with the piece, start cell and
 * end cell.
 */
using System.Collections.Generic;

/// <summary>
/// 可撤销命令的记录
/// </summary>
public class MrJack_CommandManager
{
	private Stack<ICommand> _commands = new Stack<ICommand>();

	public void ExecuteCommand(ICommand command)
	{
		command.Execute();
		// The push happens after Execute returns, so a command whose Execute throws is never
		// offered for undo.
		_commands.Push(command);
	}

	public bool IsUndoAvailable()
	{
		return _commands.Count > 0;
	}

	public void Undo()
	{
		// Undo on an empty stack does nothing, and IsUndoAvailable is false then.
		if (_commands.Count > 0)
		{
			_commands.Pop().Undo();
		}
	}

	public void Clear()
	{
		_commands.Clear();
	}
}

/// <summary>
/// 角色的一次移动：移动已由 move_chess 同步完成，撤销时发 cancel_move 让双方把棋子放回原处
/// </summary>
public class MrJack_MoveCommand : ICommand
{
	private int _chess, _start, _end;

	public MrJack_MoveCommand(int chess, int start, int end)
	{
		_chess = chess;
		_start = start;
		_end = end;
	}

	public void Execute()
	{
	}

	public void Undo()
	{
		LitJson.JsonData data = new LitJson.JsonData();
		data["action"] = "cancel_move";
		data["move_chess"] = _chess;
		data["start_num"] = _start;
		data["end_num"] = _end;
		NetManager.Instance().netSendMsg.mrJack.SendRoomMessage(data);
	}
}
