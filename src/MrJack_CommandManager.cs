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
		_commands.Push(command);
	}

	public bool IsUndoAvailable()
	{
		return _commands.Count > 0;
	}

	public void Undo()
	{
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
