/*
 * Exposes a single static, mutable Vector3 slot that any caller can overwrite.
 */
using UnityEngine;

namespace ObveZa.Basic {
	public static class Bounds {
	    public static Vector3 temporaryBounds;
	}
}
