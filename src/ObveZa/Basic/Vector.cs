/*
 * Shared scratch vectors; Transform fills temporaryVector3 before copying it into transforms.
 */
using UnityEngine;

namespace ObveZa.Basic {
	public static class Vector {
	    public static Vector2 temporaryVector2;
	    public static Vector3 temporaryVector3;
	}
}
