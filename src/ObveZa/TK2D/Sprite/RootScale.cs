/*
 * On Awake, also in edit mode, normalizes the sprite's scale by its untrimmedBoundsData[1] size,
 * once its collection, textures and bounds data exist.
 */
using UnityEngine;

namespace ObveZa.TK2D.Sprite {
	[ExecuteInEditMode]
	public class RootScale : UnityEngine.MonoBehaviour {
		public bool isRisize;
		public tk2dBaseSprite sprite;

		void Awake() {
			if( sprite == null ) { sprite = gameObject.GetComponent<tk2dBaseSprite>(); }
			AdjustScale( sprite );
		}

		private void AdjustScale( tk2dBaseSprite sprite ) {
			if( sprite == null ) { return; }
			if( sprite.Collection == null ) { return; }
			if( ObveZa.Basic.Collection.IsNullOrEmpty( sprite.Collection.textures ) ) { return; }
			if( sprite.CurrentSprite == null ) { return; }
			if( sprite.CurrentSprite.untrimmedBoundsData == null || sprite.CurrentSprite.untrimmedBoundsData.Length < 2 ) { return; }

			// For bounds data [1] of (64, 32) the sprite scale becomes (1/64, 1/32, 1). With
			// isRisize the transform is then scaled to (64, 32, 1), so the two scales multiply
			// back to 1 on each axis.
			ObveZa.Basic.Vector.temporaryVector3.Set( 1f / sprite.CurrentSprite.untrimmedBoundsData[1].x , 1f / sprite.CurrentSprite.untrimmedBoundsData[1].y , 1f );
			sprite.scale = ObveZa.Basic.Vector.temporaryVector3;

			if( isRisize ) { ObveZa.Basic.Transform.SetScale( sprite.gameObject.transform , sprite.CurrentSprite.untrimmedBoundsData[1].x , sprite.CurrentSprite.untrimmedBoundsData[1].y , 1 ); }
		}
	}
}
