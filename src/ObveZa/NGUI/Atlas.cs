/*
 * Returns the first given atlas holding the named sprite, so earlier atlases win, or null when
 * none does.
 */
using UnityEngine;

namespace ObveZa.NGUI {
	public class Atlas {
		public static UIAtlas GetAtlas( string spriteName , params UIAtlas[] atlas ) {
			if( ObveZa.Basic.Collection.IsNullOrEmpty( atlas ) ) { return null; }

			for( int j = 0 ; j < atlas.Length ; j ++ ) {
				if( atlas[j] == null || atlas[j].GetSprite( spriteName ) == null ) { continue; }
				return atlas[j];
			}
			return null;
		}
	}
}
