using UnityEngine;

/// <summary>
/// The phase of a <see cref="FingerMotionEvent"/>.
/// </summary>
public enum FingerMotionPhase
{
	None,
	Started,
	Updated,
	Ended
}
