using UnityEngine;

/// <summary>
/// The positions form a 3x3 grid, read row by row from top-left to bottom-right.
/// </summary>
public enum ScreenPosition
{
	UpperLeft,
	UpperMiddle,
	UpperRight,
	Left,
	Middle,
	Right,
	LowerLeft,
	LowerMiddle,
	LowerRight
};
