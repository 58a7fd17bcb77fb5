/*
 * Shows an EggManager's attackCount on a label and rewrites the text only when the value has
 * changed. On click it records an analytics event and has the EggManager send its countdown
 * update.
 */
using UnityEngine;


using ObveZa.Android.Analytics;
using ObveZa.Basic;

namespace ObveZa.Scene.QuestMain {
	public class AttackCountButton : UnityEngine.MonoBehaviour {
		public UILabel label;

		/// <summary>
		/// 侵入する先のタマゴマネージャー
		/// </summary>
		public EggManager eggManager;
		/// <summary>
		/// Last count written to the label. It starts at 0, so while the count is 0 the label keeps
		/// its initial text.
		/// </summary>
		private int oldCount;



		public AttackCountButton() {
		}

		private void Init() {
		}

		private void Finish() {
		}

		/// <summary>
		/// Called every frame from Update; exits early on a missing manager or label, or when the
		/// count matches oldCount.
		/// </summary>
		private void TouchCount() {
			if (eggManager == null) {
				return;
			}

			//スワイプしている間は中身が変わらないので何もしない
			if (oldCount == eggManager.attackCount)
				return;

			if (label == null) {
				return;
			}

			label.text = eggManager.attackCount.ToString();
			oldCount = eggManager.attackCount;
		}

		/// <summary>
		/// The analytics event is recorded even when eggManager is missing and nothing else
		/// happens.
		/// </summary>
		private void OnClick() {
			AnalyticsManager.IsNullTrackEvent(Parameter.Category.Quest.ToString(), Parameter.Action.Click.ToString(), String.Append(Parameter.Action.Click.ToString(), "_AttackButton"), 1);

			if (eggManager == null) {
				return;
			}

			eggManager.UpdateEggCountDown();
		}

		#region unity関数

		private void Start() {
			Init();
		}

		private void OnEnable() {
			Init();
		}

		private void OnDestroy() {
			Finish();
		}

		private void OnDisable() {
			Finish();
		}

		private void Update() {
			TouchCount();
		}

		#endregion

	}
}
