/// <summary>
/// 可执行与撤销的命令
/// </summary>
public interface ICommand
{
    /// <summary>
    /// Undo is expected to reverse what Execute did.
    /// </summary>
    void Execute();
    void Undo();
}
