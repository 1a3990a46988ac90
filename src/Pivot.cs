/// <summary>
/// Where an object sits inside its map cell.
/// </summary>
public enum Pivot
{
	TopLeft,
	Top,
	TopRight,
	Left,
	Center,
	Right,
	BottomLeft,
	Bottom,
	BottomRight,
}
