/*
 * Shows one collection slot. Set takes a release state, picks the label text and colour from it,
 * and swaps the sprite. A click then opens the full view of whatever sprite is shown. Because of
 * ExecuteInEditMode, Start also runs in the editor, and it fills in an unset sprite or collider
 * from the same object.
 */
using UnityEngine;
using ObveZa.NGUI;

namespace ObveZa.Scene.CollectionList
{
	[ ExecuteInEditMode ] public class CollectionIcon : UnityEngine.MonoBehaviour
	{
		public int							id;
		public CollectionManager.ReleaseStateus	state;
		public UISprite						sprite;
		public BoxCollider					collider;
		public CollectionScreenView			screenView;
		public UILabel						comment;

		/// <summary>
		/// Indexed by the release state cast to int, so its order must follow ReleaseStateus. None
		/// gives an empty label and keeps the current colour.
		/// </summary>
		private static readonly string[] Comment = { string.Empty, "未達成", "クリア!!" };

		void Start()
		{
			if ( sprite == null )
			{
				sprite = gameObject.GetComponent<UISprite>();
			}

			if ( collider == null )
			{
				collider = gameObject.GetComponent<BoxCollider>();	
			}
		}

		public void Set( string key, string def, CollectionManager.ReleaseStateus status, params UIAtlas[] atlas )
		{
			comment.text = Comment[ ( int ) status ];
			switch ( status )
			{
				case CollectionManager.ReleaseStateus.None:
					break;

				case CollectionManager.ReleaseStateus.Appearance:
					comment.color = new Color( 0.75f, 0.75f, 0.75f, 1.0f );
					break;

				case CollectionManager.ReleaseStateus.Clear:
					comment.color = Color.yellow;
					break;
			}

			// An empty key shows the default sprite with the collider off, so a locked slot takes
			// no clicks. GetSprite's result replaces the field, which OnClick later reads.
			if ( string.IsNullOrEmpty( key ) )
			{
				sprite		= ObveZa.NGUI.Sprite.GetSprite( sprite, def, atlas );
				collider.enabled	= false;
			}
			else
			{
				sprite				= ObveZa.NGUI.Sprite.GetSprite( sprite, key, atlas );
				sprite.MakePixelPerfect();
				collider.enabled	= true;
			}
		}

		void OnClick()
		{
			if ( screenView == null )
			{
				return;
			}

			screenView.Open( sprite.spriteName );
		}
	}
}
