/*
 * Generic base giving a MonoBehaviour type one shared instance. Instance finds and caches the
 * first live object of type T on first use, and Awake destroys this component when it is not that
 * instance, leaving its GameObject in place.
 */
using UnityEngine;
using ObveZa.Basic;
namespace ObveZa.MonoBehaviour.Singleton
{
	public class ComponentSingleton<T> : UnityEngine.MonoBehaviour where T : UnityEngine.MonoBehaviour
	{
		private static T instance;
		public static T Instance
		{
			get
			{
				if(instance == null)
				{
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
			CheckExistInstance();
		}
		
		protected bool CheckExistInstance() 
		{
			// If nothing is cached yet, this comparison triggers the lookup, so whichever object
			// is found first wins.
			if (this == Instance) 
			{
				return true;
			}
			Destroy(this);
			return false;
		}
	}
}
