using UnityEngine;

/// <summary>
/// The phase of a <see cref="ContinuousGestureRecognizer"/>.
/// </summary>
public enum ContinuousGesturePhase
{
	None,
	Started,
	Updated,
	Ended
}
