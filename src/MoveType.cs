/// <summary>
/// Four directions plus MOVE_NONE, numbered clockwise from up starting at 1.
/// </summary>
public enum MoveType{
	MOVE_NONE = 0,
	MOVE_UP = 1,
	MOVE_RIGHT = 2,
	MOVE_DOWN = 3,
	MOVE_LEFT = 4
}
