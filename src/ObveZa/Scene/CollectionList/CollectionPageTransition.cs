/*
 * A page button. A click runs the pageTransition callback that CollectionManager assigns. On and
 * Off tint the sprites white or gray, enable or disable the collider, and record the result in
 * isToggle, which the manager reads before switching a button on.
 */
using UnityEngine;
using System;

using System.Collections.Generic;

using ObveZa.Basic;

namespace ObveZa.Scene.CollectionList
{
	[ ExecuteInEditMode ] public class CollectionPageTransition : UnityEngine.MonoBehaviour
	{
		public	List<UISprite>	sprite;
		public	Action			pageTransition;
		public	BoxCollider		collider;
		public	bool			isToggle;

		void Start()
		{
			if ( collider == null )
			{
				collider = gameObject.GetComponent<BoxCollider>();
			}
		}

		void OnClick()
		{
			if ( pageTransition == null )
			{
				return;
			}
			pageTransition();
		}

		public void On()
		{
			if ( !ObveZa.Basic.Collection.IsNullOrEmpty<UISprite>( sprite ) )
			{
				for ( int i = 0 ; i < sprite.Count ; ++i )
				{
					if ( sprite[i] == null )
					{
						continue;
					}
					sprite[i].color = Color.white;
				}
			}

			collider.enabled	= true;
			isToggle			= true;
		}

		public void Off()
		{
			if ( !ObveZa.Basic.Collection.IsNullOrEmpty<UISprite>( sprite ) )
			{
				for ( int i = 0 ; i < sprite.Count ; ++i )
				{
					if ( sprite[i] == null )
					{
						continue;
					}
					sprite[i].color = Color.gray;
				}
			}

			// With the collider off, the button gets no clicks, so the callback cannot run past
			// the first or last page.
			collider.enabled	= false;
			isToggle			= false;
		}
	}
}
