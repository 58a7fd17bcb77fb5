using UnityEngine;
using ObveZa.Basic;
using ObveZa.Android.Analytics;
using ObveZa.Scene.Main;

namespace ObveZa.Scene.Title{
/// <summary>
/// タイトル画面　適用スクリプト.
/// </summary>
public class TitleManager : UnityEngine.MonoBehaviour 
{
	// Use this for initialization
	void Start ()
	{
		AnalyticsManager.IsNullTrackPageView(SceneManager.Scene.Title.ToString());
	}
	
}
}
