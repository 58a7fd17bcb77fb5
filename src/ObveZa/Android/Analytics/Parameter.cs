using UnityEngine;
using System;

namespace ObveZa.Android.Analytics
{
	/// <summary>
	/// Parameter.
	/// </summary>
	public static class Parameter{
		/// <summary>
		/// Category
		/// </summary>
		public enum Category{
			Main,
			Title,
			Home,
			Quest,
			RankingIndex,
			RankingList,
		}
		
		/// <summary>
		/// Page
		/// </summary>
		public enum Page{
			Main,
			Title,
			Home,
			Quest,
			RankingIndex,
			RankingList,
		}
		/// <summary>
		/// アクション
		/// </summary>
		public enum Action{
			Click,
			Touch,
		}
	}
}
