/*
 * Drives scene changes for the app from one persistent singleton. SceneChange and SceneBack start
 * a coroutine that loads the target scene asynchronously but holds back its activation, while
 * Update steps a screen fade through a small state machine each frame. The loader and the fade
 * work together only through flags on the shared SceneOperation: the loader sets isLoad and then
 * waits for isChange. isChange comes from the fade once the screen is covered, from SceneOpen, or
 * is skipped with isAuto; after activation the loader sets isFinish, which lets the fade uncover
 * the new scene. A fixed-size history array, newest first, records left scenes for SceneBack.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using ObveZa.MonoBehaviour.Singleton;
using ObveZa.Basic;

namespace ObveZa.Scene.Main {
	/// <summary>
	/// Derives from DontDestroySingleton, and every static helper below reaches the single instance
	/// through Instance and returns early when it is null.
	/// </summary>
	public class SceneManager : DontDestroySingleton<SceneManager> {

	    /// <summary>
	    /// シーンタイプ
	    /// </summary>
	    public enum Scene {
			/// <summary>
			/// Each member's name is what SceneLoadThread passes to LoadLevelAsync. None also fills
			/// empty history slots, and SceneBack refuses to return to it.
			/// </summary>
			None,

			Main,
			Login,
			Title,

			QuestMain,
			QuestList,
            LocalQuestMain,
            LocalQuestList,

            RankingCategory,
			RankingList,

			Collection,
	    }

	    /// <summary>
	    /// Shared by the loader coroutine, the fade and the static helpers; SceneLoad creates it
	    /// when it is null.
	    /// </summary>
	    public SceneOperation sceneOperation;

	    /// <summary>
	    /// シーン移動オペレーション
	    /// </summary>
	    [System.Serializable]
        public class SceneOperation {
			/// <summary>
			/// The scene last loaded by SceneLoadThread; when a different scene loads, this old
			/// value is pushed onto sceneHistory before being replaced.
			/// </summary>
			public Scene scene;
			public Effect effect;
			public AsyncOperation asyncOperation;
			/// <summary>
			/// True from the start of an async load until activation completes. While it is set,
			/// new SceneLoadThread runs exit without loading, and the fade's InWait state advances.
			/// </summary>
			public bool isLoad;
			/// <summary>
			/// Permission to activate the loaded scene; set by the fade or SceneOpen and cleared
			/// once activation is done.
			/// </summary>
			public bool isChange;
			/// <summary>
			/// Set when activation has completed, which releases the fade from OutWait; reset to
			/// false when the next load starts.
			/// </summary>
			public bool isFinish;
        	public Scene[] sceneHistory;

            public SceneOperation() {
				isLoad = false;
				isChange = false;
				isFinish = false;
                // Thirty slots with index 0 the most recent; every slot starts as Scene.None
                // because None is the enum's zero value.
                sceneHistory = new Scene[30];
            }
	    }

	    public Fade fade;

	    /// <summary>
	    /// フェードタイプ
	    /// </summary>
	    public enum Effect {
	    	/// <summary>
	    	/// With None, Update does not step the fade, so a load started with None waits for
	    	/// SceneOpen unless isAuto is set.
	    	/// </summary>
	    	None,

	    	FadeIn,
	    	FadeInOut,
	    	FadeOut,
	    }

	    /// <summary>
	    /// フェード
	    /// </summary>
	    [System.Serializable]
        public class Fade {
	    	/// <summary>
	    	/// Init picks a path from the effect, the Wait states hold until a loader flag changes,
	    	/// In/Out animate alpha, and NormalOut is a standalone fade-out.
	    	/// </summary>
	    	public enum Mode {
				Init,
				InWait,
	    		In,
				OutWait,
	    		Out,

	    		NormalOut,
	    	}

	    	/// <summary>
	    	/// Fade length in seconds; fadeSpeed counts elapsed time against it, and alpha is
	    	/// fadeSpeed / FadeSpeed.
	    	/// </summary>
	    	public float FadeSpeed;
	    	public UnityEngine.GameObject parent;
	    	public UISprite sprite;

	    	public Mode mode;
	    	public float fadeSpeed;

        	public Fade() {
        	}

        	/// <summary>
        	/// Advances the fade one frame. Returns true when a fade has fully ended or when
        	/// parent, sprite or the operation is missing, and false otherwise.
        	/// </summary>
        	public bool Update(SceneOperation sceneOperation) {
				if (parent == null || sprite == null || sceneOperation == null) {
        			return true;
        		}

        		switch (mode) {
				case Mode.Init :
					// FadeIn and FadeInOut start transparent and wait for the load. FadeOut starts
					// opaque and sets isChange at once, so the scene activates with no fade-in.
					// Any other effect stays in Init but still shows parent.
					if (sceneOperation.effect == Effect.FadeIn) {
	    				mode = Mode.InWait;
	    				fadeSpeed = 0f;
	    				sprite.alpha = 0f;
	    			} else if (sceneOperation.effect == Effect.FadeOut) {
	    				mode = Mode.OutWait;
						sceneOperation.isChange = true;
	    				fadeSpeed = FadeSpeed;
	    				sprite.alpha = 1f;
	    			} else if (sceneOperation.effect == Effect.FadeInOut) {
	    				mode = Mode.InWait;
	    				fadeSpeed = 0f;
	    				sprite.alpha = 0f;
	    			}
    				parent.SetActive(true);
					break;

    			// Holds until the loader has set isLoad, so fading in never starts before a load
    			// is under way.
    			case Mode.InWait :
					if (sceneOperation.isLoad) {
    					mode = Mode.In;
					}
					break;
	    		case Mode.In :
	    			// Example with FadeSpeed 1 and frames of 0.25 s: alpha goes 0.25, 0.5, 0.75,
	    			// 1.0, and on the fifth frame 1.25 exceeds 1 and is clamped.
	    			fadeSpeed += Time.deltaTime;
					if (FadeSpeed < fadeSpeed) {
	    				fadeSpeed = FadeSpeed;
						// Only now, with the screen covered, may the waiting loader activate the
						// new scene.
						sceneOperation.isChange = true;
	    				// A plain FadeIn ends here with parent still active and the effect
	    				// cleared; FadeInOut goes on to wait for activation to finish.
	    				if (sceneOperation.effect == Effect.FadeIn) {
	    					mode = Mode.Init;
	    					sceneOperation.effect = Effect.None;
	    					return true;
		    			} else if (sceneOperation.effect == Effect.FadeInOut) {
	    					mode = Mode.OutWait;
		    			}
	    			}
	    			sprite.alpha = fadeSpeed / FadeSpeed;
	    			break;

				case Mode.OutWait :
					// Waits until SceneLoadThread reports activation complete before uncovering
					// the screen.
					if (sceneOperation.isFinish) {
    					mode = Mode.Out;
					}
					break;

				case Mode.Out :
	    			// Counts down from the full length, so alpha falls from 1 to 0 over FadeSpeed
	    			// seconds.
	    			fadeSpeed -= Time.deltaTime;
	    			if (fadeSpeed <= 0f) {
	    				fadeSpeed = 0f;
	    				sprite.alpha = fadeSpeed;
	    				parent.SetActive(false);
	    				mode = Mode.Init;
	    				// If another load is in progress, the effect is kept, so on the next frame
	    				// Update restarts the fade from Init for it.
	    				if (!sceneOperation.isLoad) {
	    					sceneOperation.effect = Effect.None;
	    				}
    					return true;
	    			}
	    			sprite.alpha = fadeSpeed / FadeSpeed;
	    			break;

	    		// Reached only through the static FadeOut(); fades the cover away without touching
	    		// the operation's flags or effect.
	    		case Mode.NormalOut :
	    			fadeSpeed -= Time.deltaTime;
	    			if (fadeSpeed <= 0f) {
	    				fadeSpeed = 0f;
	    				sprite.alpha = fadeSpeed;
	    				parent.SetActive(false);
	    				mode = Mode.Init;
    					return true;
	    			}
	    			sprite.alpha = fadeSpeed / FadeSpeed;
	    			break;
	    		}
        		return false;
        	}
	    }

		/// <summary>
		/// Steps the fade only while a fade effect is set, or while a NormalOut started by
		/// FadeOut() runs with no effect set.
		/// </summary>
		private void Update() {
			if (sceneOperation == null) {
				return;
			}

			if (sceneOperation.effect == Effect.FadeIn) {
				if (fade != null) {
					fade.Update(sceneOperation);
				}
			} else if (sceneOperation.effect == Effect.FadeOut) {
				if (fade != null) {
					fade.Update(sceneOperation);
				}
			} else if (sceneOperation.effect == Effect.FadeInOut) {
				if (fade != null) {
					fade.Update(sceneOperation);
				}
			} else if (fade != null && fade.mode == Fade.Mode.NormalOut) {
				if (fade != null) {
					fade.Update(sceneOperation);
				}
			}
		}

		#region 静的メソッド

		/// <summary>
		/// The coroutine runs up to its first yield inside SceneLoad, before the effect is assigned
		/// here; the fade picks the effect up on the next Update. finish runs after activation.
		/// isAuto skips waiting for isChange. Returns the shared operation, or null without an
		/// instance.
		/// </summary>
		public static SceneOperation SceneChange(Scene scene, Effect effect, System.Action<SceneOperation> finish = null, bool isAuto = false) {
			if (SceneManager.Instance == null) {
				return null;
			}

	    	var sceneOperation = SceneLoad(scene, finish, isAuto);
	    	if (sceneOperation == null) {
	    		return null;
	    	}
	    	sceneOperation.effect = effect;

	    	return sceneOperation;
	    }

		/// <summary>
		/// Loads sceneHistory[0], the most recent previous scene, with SceneHistoryRemoveCurrent as
		/// the finish callback so the move back adds no net history entry.
		/// </summary>
		public static SceneOperation SceneBack(Effect effect, bool isAuto = false) {
			if (SceneManager.Instance == null) {
				return null;
			}

			if (SceneManager.Instance.sceneOperation.sceneHistory.IsNullOrEmpty()) {
	    		return null;
			}

			// Back navigation never returns to Main or Login, and None means there is nothing to
			// go back to.
			if (SceneManager.Instance.sceneOperation.sceneHistory[0] == Scene.None ||
				SceneManager.Instance.sceneOperation.sceneHistory[0] == Scene.Main ||
			    SceneManager.Instance.sceneOperation.sceneHistory[0] == Scene.Login)
			{
	    		return null;
			}

	    	var sceneOperation = SceneLoad(SceneManager.Instance.sceneOperation.sceneHistory[0], SceneHistoryRemoveCurrent, isAuto);
			if (sceneOperation == null) {
				return null;
			}
	    	sceneOperation.effect = effect;

			return sceneOperation;
		}

		/// <summary>
		/// By the time this runs, SceneLoadThread has pushed the scene being left to the front, so
		/// two removals drop that entry and the scene returned to. Example: leaving QuestMain with
		/// history [QuestList, Title] gives [QuestMain, QuestList, Title], then [Title].
		/// </summary>
		public static void SceneHistoryRemoveCurrent(SceneOperation sceneOperation) {
			SceneHistoryRemoveFirst();
			SceneHistoryRemoveFirst();
		}

	    public static void SceneHistoryRegistration(Scene scene) {
			// A scene equal to the current front entry is not pushed a second time in a row.
			if (SceneManager.Instance == null || SceneManager.Instance.sceneOperation == null || SceneManager.Instance.sceneOperation.sceneHistory[0] == scene) {
	    		return;
			}

	    	// Shifts every entry one slot toward the end, dropping what was in the last slot, then
	    	// writes scene at index 0.
	    	for (int i = SceneManager.Instance.sceneOperation.sceneHistory.Length - 1; i >= 1; i--) {
	    		SceneManager.Instance.sceneOperation.sceneHistory[i] = SceneManager.Instance.sceneOperation.sceneHistory[i - 1];
	    	}
	    	SceneManager.Instance.sceneOperation.sceneHistory[0] = scene;
	    }

	    public static void SceneHistoryRemoveFirst() {
			if (SceneManager.Instance == null || SceneManager.Instance.sceneOperation == null || SceneManager.Instance.sceneOperation.sceneHistory.IsNullOrEmpty()) {
	    		return;
			}

	    	// Shifts every entry one slot toward the front, losing index 0, then fills the last
	    	// slot with None.
	    	for (int i = 1; i < SceneManager.Instance.sceneOperation.sceneHistory.Length; i++) {
	    		SceneManager.Instance.sceneOperation.sceneHistory[i - 1] = SceneManager.Instance.sceneOperation.sceneHistory[i];
	    	}
	    	SceneManager.Instance.sceneOperation.sceneHistory[SceneManager.Instance.sceneOperation.sceneHistory.Length - 1] = Scene.None;
	    }

		/// <summary>
		/// Grants activation by hand, for loads whose effect does not set isChange itself.
		/// </summary>
		public static void SceneOpen() {
			if (SceneManager.Instance == null || SceneManager.Instance.sceneOperation == null) {
				return;
			}
	    	SceneManager.Instance.sceneOperation.isChange = true;
		}

	    private static SceneOperation SceneLoad(Scene scene, System.Action<SceneOperation> finish, bool isAuto) {
			if (SceneManager.Instance == null) {
				return null;
			}

	    	if (SceneManager.Instance.sceneOperation == null) {
	    		SceneManager.Instance.sceneOperation = new SceneOperation();
	    	}
	    	// Starts the coroutine on the singleton; the caller gets the shared operation back
	    	// before any loading has finished.
	    	SceneManager.Instance.StartCoroutine(SceneLoadThread(scene, finish, isAuto));

	    	return SceneManager.Instance.sceneOperation;
	    }

		/// <summary>
		/// Loads at most one scene at a time: if isLoad is already true, the whole body is skipped
		/// and finish never runs.
		/// </summary>
		public static IEnumerator SceneLoadThread(Scene scene, System.Action<SceneOperation> finish, bool isAuto) {
	    	if (SceneManager.Instance.sceneOperation == null) {
	    		SceneManager.Instance.sceneOperation = new SceneOperation();
	    	}

			if (SceneManager.Instance != null && SceneManager.Instance.sceneOperation != null && !SceneManager.Instance.sceneOperation.isLoad) {
				// Shows the device's activity indicator, with the Android style set to DontShow,
				// until the load completes.
				Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.DontShow);
				Handheld.StartActivityIndicator();

				SceneManager.Instance.sceneOperation.isLoad = true;
				SceneManager.Instance.sceneOperation.isFinish = false;

	    		SceneManager.Instance.sceneOperation.asyncOperation = Application.LoadLevelAsync(scene.ToString());
	    		// With activation held back, the scene loads but stays hidden until isChange or
	    		// isAuto allows it.
	    		SceneManager.Instance.sceneOperation.asyncOperation.allowSceneActivation = false;

	    		// isChange set earlier, for example by SceneOpen before this load, lets it pass at
	    		// once.
	    		while (!SceneManager.Instance.sceneOperation.isChange && !isAuto) {
	    			yield return null;
	    		}
	    		// Unity's isDone stays false while activation is held back, so this must come
	    		// before the wait below.
	    		SceneManager.Instance.sceneOperation.asyncOperation.allowSceneActivation = true;

	    		while (!SceneManager.Instance.sceneOperation.asyncOperation.isDone) {
	    			yield return null;
	    		}

	    		// isLoad going false lets the fade's Out state clear the effect, and isFinish
	    		// releases OutWait.
	    		SceneManager.Instance.sceneOperation.isLoad = false;
				SceneManager.Instance.sceneOperation.isChange = false;
				SceneManager.Instance.sceneOperation.isFinish = true;

	    		// Reloading the current scene, as the quest list refresh does, leaves the history
	    		// unchanged.
	    		if (SceneManager.Instance.sceneOperation.scene != scene) {
		    		SceneHistoryRegistration(SceneManager.Instance.sceneOperation.scene);
		    		SceneManager.Instance.sceneOperation.scene = scene;
	    		}

				// Runs after the history update, which SceneHistoryRemoveCurrent depends on.
				if (finish != null) {
					finish(SceneManager.Instance.sceneOperation);
				}
				Handheld.StopActivityIndicator();
			}
	    }

		/// <summary>
		/// Starts a fade-out from full opacity that Update steps even when no effect is set; parent
		/// is not activated here.
		/// </summary>
		public static void FadeOut() {
			if (SceneManager.Instance == null || SceneManager.Instance.fade == null) {
				return;
			}
			SceneManager.Instance.fade.mode = Fade.Mode.NormalOut;
			SceneManager.Instance.fade.fadeSpeed = SceneManager.Instance.fade.FadeSpeed;
		}

	    #endregion

	}
}
