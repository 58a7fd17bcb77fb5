using UnityEngine;

/// <summary>
/// The phase of a <see cref="FingerHoverEvent"/>.
/// </summary>
public enum FingerHoverPhase
{
	None,
	Enter,
	Exit
}
