public static class PivotHelper
{
	/// <summary>
	/// Fraction of the cell width from its left edge: 0 left, 0.5 centre, 1 right.
	/// </summary>
	public static float GetAnchorX(Pivot pivot)
	{
		switch (pivot)
		{
			case Pivot.TopLeft:
			case Pivot.Left:
			case Pivot.BottomLeft:
				return 0f;
			case Pivot.TopRight:
			case Pivot.Right:
			case Pivot.BottomRight:
				return 1f;
			default:
				return 0.5f;
		}
	}

	/// <summary>
	/// Fraction of the cell height from its bottom edge: 0 bottom, 0.5 centre, 1 top.
	/// </summary>
	public static float GetAnchorY(Pivot pivot)
	{
		switch (pivot)
		{
			case Pivot.TopLeft:
			case Pivot.Top:
			case Pivot.TopRight:
				return 1f;
			case Pivot.BottomLeft:
			case Pivot.Bottom:
			case Pivot.BottomRight:
				return 0f;
			default:
				return 0.5f;
		}
	}
}
