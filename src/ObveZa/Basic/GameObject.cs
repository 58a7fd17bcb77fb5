/*
 * Wraps Unity's object instantiation and destruction under this namespace's own GameObject name.
 */
namespace ObveZa.Basic {
	public static class GameObject {
		//.. 同じ親の下に、同じローカル位置・回転・スケールで複製する。
		public static UnityEngine.GameObject Clone( UnityEngine.GameObject gameObject ) {
			UnityEngine.GameObject clone = UnityEngine.Object.Instantiate( gameObject ) as UnityEngine.GameObject;
			// The parent is set first so that the local position, rotation and scale copied next
			// are relative to the same parent as the source's.
			clone.transform.parent = gameObject.transform.parent;
			clone.transform.localPosition = gameObject.transform.localPosition;
			clone.transform.localRotation = gameObject.transform.localRotation;
			clone.transform.localScale = gameObject.transform.localScale;
			return clone;
		}

		public static void Destroy( UnityEngine.GameObject gameObject ) {
			UnityEngine.Object.Destroy( gameObject );
		}
	}
}
