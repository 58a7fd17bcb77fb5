/*
 * On Start, also in edit mode, copies the target's local x and y scale into the sliced sprite's
 * dimensions when isRisize is set, with sprite and target defaulting to this object. A scale of
 * (3, 2, 1) gives dimensions (3, 2).
 */
using UnityEngine;

namespace ObveZa.TK2D.Sprite {
	[ExecuteInEditMode]
	public class DimentionScale : UnityEngine.MonoBehaviour {
		public bool isRisize;
		public tk2dSlicedSprite sprite;
		public GameObject target;

		void Start() {
			if( sprite == null ) { sprite = gameObject.GetComponent<tk2dSlicedSprite>(); }
			if( target == null ) { target = gameObject; }
			AdjustScale( sprite , target );
		}

		private void AdjustScale( tk2dSlicedSprite sprite , GameObject gameObject ) {
			if( !isRisize ) { return; }
			if( sprite == null ) { return; }
			if( gameObject == null ) { return; }

			ObveZa.Basic.Vector.temporaryVector2.Set( gameObject.transform.localScale.x , gameObject.transform.localScale.y );
			sprite.dimensions = ObveZa.Basic.Vector.temporaryVector2;
		}
	}
}
