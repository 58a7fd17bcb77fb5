/*
 * Same single-instance scheme as ComponentSingleton, except that the kept instance survives scene
 * loads through DontDestroyOnLoad, and a duplicate is removed together with its whole GameObject.
 */
using UnityEngine;
using ObveZa.Basic;
namespace ObveZa.MonoBehaviour.Singleton
{
	public class DontDestroySingleton<T> : UnityEngine.MonoBehaviour where T : UnityEngine.MonoBehaviour
	{
		private static T instance;
		public static T Instance
		{
			get
			{
				if(instance == null)
				{
					// The lookup runs only while nothing is cached; if no object exists, a message
					// is logged and null is returned, so callers check for null.
					instance = FindObjectOfType(typeof(T)) as T;
					if(instance == null)
					{
						Debug.Log(String.Append(typeof(T).Name, "は存在しません。"));
					}
				}
				
				return instance;
			}
		}

		
		protected void Awake() 
		{
			if (CheckExistInstance()) 
			{
				DontDestroyOnLoad(this); //ほかシーンへ移行しても破棄しない
			}
		}
		
		private bool CheckExistInstance() 
		{
			if (this == Instance) 
			{
				return true;
			}
			Destroy(gameObject); //もうひとつのゲームオブジェクトを消す
			Destroy(this);
			return false;
		}
	}
}
