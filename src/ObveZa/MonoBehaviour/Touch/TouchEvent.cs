/*
 * Turns RaycastHitManager's per-frame raycast results into gesture modes and callbacks;
 * RaycastHitManager.LateUpdate calls SelfUpdate, which runs Finger on the single instance. With
 * one touch, positions are the world points where the first ray hit, and the touch phase picks
 * Move, LongPress or Tap. With two touches, the first two hit points drive Swipe. Handlers are
 * added through write-only properties and run in the order added.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ObveZa.Basic;
using ObveZa.MonoBehaviour.Ray;
using ObveZa.MonoBehaviour.Singleton;
namespace ObveZa.MonoBehaviour.Touch
{
	public class TouchEvent : ComponentSingleton<TouchEvent>
	{
		public Camera camera;
		
		[Serializable]
		public enum Mode
		{
			None,
			Move,
			Swipe,
			Tap,
			LongPress,
		}
		[SerializeField]
		private Mode mode;
		public Vector3 initPosition;
		public Vector3 oldPosition;
		public Vector3 currentPosition;
		private List<Action> move;
		private List<Action> swipe;
		private List<Action> tap;
		private List<Action> longPress;

		public static Mode GetMode()
		{
			if(Instance == null)
			{
				return Mode.None;
			}
			return Instance.mode;
		}
		/// <summary>
		/// 距離を求める
		/// </summary>
		/// <returns></returns>
		public static float GetDistance()
		{
			if(Instance == null)
			{
				return 0.0f;
			}
			// How far the recorded hit point moved between the previous Finger call and this one.
			return Vector3.Distance(Instance.oldPosition, Instance.currentPosition);
		}

		/// <summary>
		/// 移動分の計算
		/// </summary>
		/// <returns></returns>
		public static Vector3 GetMove()
		{
			if(Instance == null)
			{
				return Vector3.zero;
			}
			return Instance.currentPosition - Instance.oldPosition;
		}

		public Action Move
		{
			set
			{
				// Assigning a handler appends it to the list, while assigning null discards every
				// handler at once; the other three properties work the same way.
				if(move == null)
				{
					move = new List<Action>();
				}

				if(value == null)
				{
					move = null;
				}
				else
				{
					move.Add(value);
				}
			}
		}
		public Action Swipe
		{
			set
			{
				if(swipe == null)
				{
					swipe = new List<Action>();
				}
				
				if(value == null)
				{
					swipe = null;
				}
				else
				{
					swipe.Add(value);
				}
			}
		}
		public Action Tap
		{
			set
			{
				if(tap == null)
				{
					tap = new List<Action>();
				}
				
				if(value == null)
				{
					tap = null;
				}
				else
				{
					tap.Add(value);
				}
			}
		}

		public Action LongPress
		{
			set
			{
				if(longPress == null)
				{
					longPress = new List<Action>();
				}
				
				if(value == null)
				{
					longPress = null;
				}
				else
				{
					longPress.Add(value);
				}
			}
		}

		private void UpdateEvent(List<Action> action)
		{
			if(action == null)
			{
				return;
			}

			for(int i=0; i<action.Count; i++)
			{
				// Null entries are skipped, so a list can hold gaps.
				if(action[i] == null)
				{
					continue;
				}
				action[i]();
			}
		}

		private void Awake()
		{
			base.Awake();
			// Starting at None lets the first stationary touch be read as a long press.
			mode = Mode.None;
		}
		private void Start()
		{
			if(this.camera == null)
			{
				this.camera = Camera.mainCamera;
			}
		}
		public static void SelfUpdate()
		{
			if(Instance == null)
			{
				return;
			}
			Instance.Finger ();
		}

		public void Finger()
		{
			if(Input.touchCount == 0)
			{
				if(mode != Mode.None)
				{
					// Resetting here lets the next touch start fresh, with initPosition zeroed.
					mode = Mode.None;
					initPosition = Vector3.zero;
				}
			}
			else if(Input.touchCount == 1)
			{
				// The old point is kept before reading the new one, so GetMove and GetDistance
				// give the per-frame change; with no ray hit, the point is zero.
				oldPosition = currentPosition;
				currentPosition = RaycastHitManager.GetRaycastHitFirst().point;
				switch(Input.touches[0].phase)
				{
				case TouchPhase.Began:
					initPosition = RaycastHitManager.GetRaycastHitFirst().point;
					break;
				case TouchPhase.Moved:
					mode = Mode.Move;
					UpdateEvent(move);
					break;
				case TouchPhase.Stationary:
					// A stationary touch counts as LongPress only if no move has occurred during
					// it; pausing after a move still reports Move.
					if(mode == Mode.None || mode == Mode.LongPress)
					{
						mode = Mode.LongPress;
						UpdateEvent (longPress);
					}
					else
					{
						mode = Mode.Move;
						UpdateEvent (move);
					}
					break;
				case TouchPhase.Ended:
					// A tap needs the end point within 1.0 world units of where the touch began; a
					// start of (0,0,0) and an end of (0.6,0,0.8) is exactly 1.0 and still taps.
					if(Vector3.Distance(initPosition, RaycastHitManager.GetRaycastHitFirst().point) <= 1.0f)
					{
						mode = Mode.Tap;
						UpdateEvent(tap);
					}
					break;
				case TouchPhase.Canceled:
					break;
				}
			}
			else if(Input.touchCount == 2)
			{
				// The returned array has hit's length however many rays hit. Slot 0 goes to
				// currentPosition and slot 1 to oldPosition, so GetMove spans the two fingers.
				if(RaycastHitManager.GetRaycastHitCollectionAll().Length >= 2)
				{
					mode = Mode.Swipe;
					currentPosition = RaycastHitManager.GetRaycastHitCollectionAll()[0].point;
					oldPosition     = RaycastHitManager.GetRaycastHitCollectionAll()[1].point;
					UpdateEvent (swipe);
				}
			}
		}
	}
}
