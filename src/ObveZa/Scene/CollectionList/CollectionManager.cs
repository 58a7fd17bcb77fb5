/*
 * Runs the collection screen, paging through characters six at a time. For each page it reads each
 * character's release state from PreviewLabs.PlayerPrefs and hands it to the icons. The two page
 * buttons call back into it to change page. States are saved through the static
 * UpdateCollectionData and read by LoadCollectionData, under keys made of a prefix plus a
 * character number.
 */
using System.Collections.Generic;
using ObveZa.Android.Analytics;
using ObveZa.Scene.Main;

using UnityEngine;
using ObveZa.Basic;

namespace ObveZa.Scene.CollectionList
{
	public class CollectionManager : UnityEngine.MonoBehaviour
	{
		public enum Mode
		{
			None,
			PageMove,
		}

		public enum ReleaseStateus
		{
			None,
			Appearance,
			Clear,
		}

		public const int	MaxCharacter		= 21;
		public const int	MaxPage				= 4;
		public const int	PageImageCount		= 6;
		public const string	BaseSpriteName		= "dragon_";
		public const string	DefaultSpriteName	= "dragon_0_1";

		public Mode		mode;
		public int		page;

		public List<CollectionIcon>	icon;

		public UIAtlas[]				atlas;

		public CollectionPageTransition	rightButton;
		public CollectionPageTransition	leftButton;

		public UILabel					pageLabel;

		void Start()
		{
			AnalyticsManager.IsNullTrackPageView( SceneManager.Scene.Collection.ToString() );
			// Loads page 1, then steps right and back left so both buttons and the label end in
			// their page-1 state. This loads pages 2 and 1 once more.
			page = 1;
			pageLabel.text = page.ToString();
			Load( page, BaseSpriteName );

			rightButton.pageTransition = RightButton;
			leftButton.pageTransition = LeftButton;
			RightButton();
			LeftButton();
		}

		void Update()
		{
			switch ( mode )
			{
				case Mode.None:
					break;

				case Mode.PageMove:
					break;
			}
		}

		public void Load( int page )
		{
			Load( page, BaseSpriteName );
		}

		public bool Load( int page, string key )
		{
			this.page = page;

			// Page p covers numbers 6p-5 to 6p; page 2 gives min 7 and max 12.
			int max = PageImageCount * page;
			int min = max - PageImageCount + 1;

			Dictionary<string, ReleaseStateus> dictionary = LoadCollectionData( key, min, max );
			if ( dictionary == null )
			{
				return false;
			}

			string index = string.Empty;
			string targetKey = string.Empty;

			for ( int i = 0; i < icon.Count; ++i )
			{
				if ( icon[i] == null )
				{
					continue;
				}
				// On page 4 min is 19, so icons 3 to 5 map to 22 to 24. That is past MaxCharacter,
				// so they are hidden, yet still given a state below.
				if ( ( min + i ) > MaxCharacter )
				{
					icon[i].gameObject.SetActive( false );
				}
				else if ( !icon[i].gameObject.activeSelf )
				{
					icon[i].gameObject.SetActive( true );
				}

				index = ObveZa.Basic.String.Append( key, ( min + i ).ToString() );

				ReleaseStateus status = dictionary[ index ];
				if ( status == ReleaseStateus.None )
				{
					icon[i].Set( string.Empty, DefaultSpriteName, status, atlas );
				}
				else
				{
					// An unlocked slot's sprite name is its key, an underscore and the state
					// number: dragon_7 in state Clear becomes dragon_7_2.
					targetKey = ObveZa.Basic.String.Append( index, "_", ( ( int ) status ).ToString() );
					icon[i].Set( targetKey, DefaultSpriteName, status, atlas	);
				}
			}

			return true;
		}

		public static void UpdateCollectionData( string key, ReleaseStateus releaseStateus )
		{
			if ( string.IsNullOrEmpty( key ) )
			{
				return;
			}

			Dictionary<string, ReleaseStateus> dictionary = new Dictionary<string, ReleaseStateus>();
			dictionary.Add( key, releaseStateus );

			UpdateCollectionData( dictionary );
		}

		public static void UpdateCollectionData( Dictionary<string, ReleaseStateus> dictionary )
		{
			if ( dictionary == null )
			{
				return;
			}

			foreach ( string key in dictionary.Keys )
			{
				// States are stored as ints, and Flush is called once after every key is set.
				PreviewLabs.PlayerPrefs.SetInt( key, ( int ) dictionary[ key ] );
			}

			PreviewLabs.PlayerPrefs.Flush();
		}

		public static Dictionary<string, ReleaseStateus> LoadCollectionData( string key, int min, int max )
		{
			if ( string.IsNullOrEmpty( key ) )
			{
				return null;
			}

			Dictionary<string, ReleaseStateus> dictionary = new Dictionary<string, ReleaseStateus>();

			string result = string.Empty;

			for ( int i = min ; i <= max ; ++i )
			{
				result = ObveZa.Basic.String.Append( key, i.ToString() );
				// A key never written reads back as 0, which is ReleaseStateus.None.
				dictionary.Add( result, ( ReleaseStateus ) PreviewLabs.PlayerPrefs.GetInt( result, 0 ) );
			}

			return dictionary;
		}

		private void RightButton()
		{
			// Checking the bound before and after the step keeps page within 1 to MaxPage and
			// turns this button off on reaching the end.
			if ( page >= MaxPage )
			{
				return;
			}

			page++;
			pageLabel.text = page.ToString();
			if ( page >= MaxPage )
			{
				rightButton.Off();
			}
			if ( !leftButton.isToggle )
			{
				leftButton.On();
			}

			Load( page );
		}

		private void LeftButton()
		{
			if ( page <= 1 )
			{
				return;
			}

			page--;
			pageLabel.text = page.ToString();
			if ( page <= 1 )
			{
				leftButton.Off();
			}

			if ( !rightButton.isToggle )
			{
				rightButton.On();
			}

			Load( page );
		}
	}
}
