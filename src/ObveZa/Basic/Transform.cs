/*
 * Extension methods that change all or one component of a transform's local scale or position.
 * Each builds the new vector in the shared Vector.temporaryVector3 and then assigns it.
 */
namespace ObveZa.Basic {
	public static class Transform {
		public static void SetScale( this UnityEngine.Transform transform , float x , float y , float z ) {
			// Vector3 is a struct, so this assignment copies the shared temporary, which is free
			// to reuse once the method returns.
			Vector.temporaryVector3.Set( x , y , z );
			transform.localScale = Vector.temporaryVector3;
		}

		public static void SetScaleX( this UnityEngine.Transform transform , float x ) {
			// The other two components are read back from the current scale, so only x changes.
			SetScale( transform , x , transform.localScale.y , transform.localScale.z );
		}

		public static void SetScaleY( this UnityEngine.Transform transform , float y ) {
			SetScale( transform , transform.localScale.x , y , transform.localScale.z );
		}

		public static void SetLocalPositionX( this UnityEngine.Transform transform , float x ) {
			Vector.temporaryVector3.Set( x , transform.localPosition.y , transform.localPosition.z );
			transform.localPosition = Vector.temporaryVector3;
		}

		public static void SetLocalPositionY( this UnityEngine.Transform transform , float y ) {
			Vector.temporaryVector3.Set( transform.localPosition.x , y , transform.localPosition.z );
			transform.localPosition = Vector.temporaryVector3;
		}
	}
}
