/*
 * Points the sprite at the first given atlas holding spriteName and returns it. With no match or a
 * missing argument it returns null and leaves the sprite untouched.
 */
using UnityEngine;

namespace ObveZa.NGUI {
	public class Sprite {
		public static UISprite GetSprite( UISprite sprite , string spriteName , params UIAtlas[] atlas ) {
			if( string.IsNullOrEmpty( spriteName ) || sprite == null || ObveZa.Basic.Collection.IsNullOrEmpty( atlas ) ) { return null; }

			for( int j = 0 ; j < atlas.Length ; j ++ ) {
				if( atlas[j] == null || atlas[j].GetSprite( spriteName ) == null ) { continue; }

				sprite.atlas = atlas[j];
				sprite.spriteName = spriteName;
				return sprite;
			}
			return null;
		}
	}
}
