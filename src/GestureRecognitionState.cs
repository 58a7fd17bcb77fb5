/// <summary>
/// The state of gesture recognition.
/// </summary>
public enum GestureRecognitionState
{
	Ready,
	Started,
	InProgress,
	Failed,
	Ended,
	Recognized = 4,
}
