using UnityEngine;

namespace ObveZa.MonoBehaviour.Profiler {
	/// <summary>
	/// String delegate.
	/// </summary>
	internal delegate string DrawScreen();
}
