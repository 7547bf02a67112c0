/// <summary>
/// Which side a player takes: undecided, Jack or detective.
/// </summary>
public enum RoleKind
{
	Undefine,
	Jack,
	Detective,
}
