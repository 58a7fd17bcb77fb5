using UnityEngine;

/// <summary>
/// Determines when a gesture is eligible to be reset after a gesture was recognized (i.e. completed with success).
/// </summary>
public enum GestureResetMode
{
	Default,
	NextFrame,
	EndOfTouchSequence,
}
