/*
 * Each LateUpdate, casts rays from the camera through up to three touch points, stores the results
 * in a fixed hit array, and then calls TouchEvent.SelfUpdate so touch handling reads this frame's
 * results. Static accessors copy the singleton's hits, or a filtered part of them, into a second
 * array, send, which every call reuses and returns. An optional layer mask, kept both as a
 * UserLayer list and as an OR-ed int, limits the raycasts; while the int is 0, no mask is passed.
 * count is rewritten by TouchHit and by the accessors, so Count and IsHit reflect whichever ran
 * last.
 */
using UnityEngine;
using System.Collections.Generic;
using ObveZa.Basic;
using ObveZa.Basic.Tag;
using ObveZa.MonoBehaviour.Singleton;
namespace ObveZa.MonoBehaviour.Ray
{
	public class RaycastHitManager : DontDestroySingleton<RaycastHitManager>
	{
		/// <summary>
		/// Sizes both hit and send; touches beyond the third get no ray.
		/// </summary>
		public const int MaxTouchCount = 3;
		public UnityEngine.Camera camera;
		public List<ObveZa.Basic.Tag.UserLayer> layerMask;
		/// <summary>
		/// Bitwise OR of the UserLayer values cast to int; 0 means rays are cast without a layer
		/// mask.
		/// </summary>
		private int _layerMask;
		
		//タッチされた情報
		private RaycastHit[] hit = new RaycastHit[MaxTouchCount];
		private int count;
		//上の情報をフィルターしてあららわれた情報
		private RaycastHit[] send;

		public int Count{ get { return this.count;}}
		/// <summary>
		/// タッチされたか
		/// </summary>
		public static bool IsHit
		{
			get
			{
				if(DontDestroySingleton<RaycastHitManager>.Instance == null)
				{
					return false;
				}
				return DontDestroySingleton<RaycastHitManager>.Instance.Count > 0;
			}
		}

		#region MonoBehaviour Event
		private void Awake()
		{
			base.Awake ();
		}
		private void LateUpdate()
		{
			// Falls back to Camera.mainCamera whenever no camera is assigned.
			if(camera == null && Camera.mainCamera != null)
			{
				camera = Camera.mainCamera;
			}
			// count is zeroed so the frame starts with no hits, and TouchEvent.SelfUpdate runs
			// after TouchHit so its queries see this frame's rays.
			count = 0;
			TouchHit (this.camera, this.hit);
			ObveZa.MonoBehaviour.Touch.TouchEvent.SelfUpdate();
		}
		#endregion

		#region Hit Method
		private void TouchHit(Camera camera, RaycastHit[] hit)
		{
			if(Input.touchCount <= 0)
			{
				// With no touches every slot is cleared, so each collider is null and each point
				// is zero; that empty slot 0 is what GetRaycastHitFirst then returns.
				System.Array.Clear(hit, 0, hit.Length);
				return;
			}
			if(camera == null)
			{
				Debug.Log ("cameraが設定されていません。");
				return;
			}
			if(Collection.IsNullOrEmpty(hit))
			{
				Debug.Log ("hitが設定されていません。");
				return;
			}

			count = 0;
			for(int i=0; i<hit.Length; i++)
			{
				// Each slot is reset so that a slot without a touch this frame keeps no collider
				// from an earlier frame.
				hit[i] = new RaycastHit();
			}

			// The int mask is built lazily from the inspector list on a frame where it is 0; an
			// empty list leaves it at 0 and the rays unmasked.
			if(_layerMask == 0)
			{
				if(!Collection.IsNullOrEmpty(layerMask))
				{
					ResetLayerMask(layerMask.ToArray());
				}
			}

			if(_layerMask == 0)
			{
				for(int i=0; i<hit.Length && i<Input.touchCount; i++)
				{
					// Touch i fills slot i. A miss still writes slot i through out, leaving no
					// collider there, and only hits raise count.
					if(Physics.Raycast(camera.ScreenPointToRay(Input.touches[i].position), out hit[i]))
					{
						this.count++;
					}
				}
			}
			else
			{
				for(int i=0; i<hit.Length && i<Input.touchCount; i++)
				{
					if(Physics.Raycast(camera.ScreenPointToRay(Input.touches[i].position), out hit[i], Mathf.Infinity, _layerMask))
					{
						this.count++;
					}
				}
			}
		}

		/// <summary>
		/// Mouse variant: while the left button is held, casts one ray from the mouse position into
		/// slot 0 only.
		/// </summary>
		private void MouseHit(Camera camera, RaycastHit[] hit)
		{
			if(!Input.GetMouseButton (0))
			{
				return;
			}
			if(camera == null)
			{
				Debug.Log ("cameraが設定されていません。");
				return;
			}
			if(Collection.IsNullOrEmpty(hit))
			{
				Debug.Log ("hitが設定されていません。");
				return;
			}
			count = 0;

			if(_layerMask == 0)
			{
				if(!Collection.IsNullOrEmpty(layerMask))
				{
					ResetLayerMask(layerMask.ToArray());
				}
			}

			if(_layerMask == 0)
			{
				if (Physics.Raycast (camera.ScreenPointToRay (Input.mousePosition), out hit[0]))
				{
					this.count++;
				}
			}
			else
			{
				if (Physics.Raycast (camera.ScreenPointToRay (Input.mousePosition), out hit[0], Mathf.Infinity, _layerMask))
				{
					this.count++;
				}
			}
		}
		#endregion

		/// <summary>
		/// hitされた情報を取得
		/// </summary>
		/// <returns>hit[]</returns>
		public static RaycastHit[] GetRaycastHitCollectionAll()
		{
			if(DontDestroySingleton<RaycastHitManager>.Instance == null)
			{
				Debug.Log("RaycastHitManagerが設定されていません。");
				return null;
			}
			if(Collection.IsNullOrEmpty(DontDestroySingleton<RaycastHitManager>.Instance.hit))
			{
				Debug.Log ("hitが設定されていません。");
				return null;
			}
			if(DontDestroySingleton<RaycastHitManager>.Instance.send == null)
			{
				// send is created once, with hit's length, and then reused, so a caller that keeps
				// the array sees it change on the next call.
				DontDestroySingleton<RaycastHitManager>.Instance.send = new RaycastHit[DontDestroySingleton<RaycastHitManager>.Instance.hit.Length];
			}
			
			// count becomes the number of slots that have a collider; for example, two touches on
			// objects and one on empty space give 2. The whole hit array is copied either way, so
			// the returned length is hit's length.
			DontDestroySingleton<RaycastHitManager>.Instance.count = 0;
			for(int i=0; i<DontDestroySingleton<RaycastHitManager>.Instance.hit.Length; i++)
			{
				if(DontDestroySingleton<RaycastHitManager>.Instance.hit[i].collider != null)
				{
					DontDestroySingleton<RaycastHitManager>.Instance.count++;
				}
			}
			System.Array.Copy(DontDestroySingleton<RaycastHitManager>.Instance.hit, DontDestroySingleton<RaycastHitManager>.Instance.send, DontDestroySingleton<RaycastHitManager>.Instance.hit.Length);
			return DontDestroySingleton<RaycastHitManager>.Instance.send;
		}

		/// <summary>
		/// hitされた情報をCollider型で取得
		/// colliderを引数に入れて、取得したい
		/// </summary>
		/// <returns>hit[]</returns>
		public static RaycastHit[] GetRaycastHitCollection(Collider collider)
		{
			if(DontDestroySingleton<RaycastHitManager>.Instance == null)
			{
				Debug.Log("RaycastHitManagerが設定されていません。");
				return null;
			}
			if(collider == null)
			{
				Debug.Log ("colliderが設定されていません。");
				return null;
			}
			if(Collection.IsNullOrEmpty(DontDestroySingleton<RaycastHitManager>.Instance.hit))
			{
				Debug.Log ("hitが設定されていません。");
				return null;
			}
			if(DontDestroySingleton<RaycastHitManager>.Instance.send == null)
			{
				DontDestroySingleton<RaycastHitManager>.Instance.send = new RaycastHit[DontDestroySingleton<RaycastHitManager>.Instance.hit.Length];
			}

			DontDestroySingleton<RaycastHitManager>.Instance.count = 0;
			for(int i=0; i<DontDestroySingleton<RaycastHitManager>.Instance.hit.Length; i++)
			{
				// Only slots whose collider is the given one are copied, packed at the front of
				// send. count becomes the number copied, and slots from count onward keep what
				// they held before.
				if(DontDestroySingleton<RaycastHitManager>.Instance.hit[i].collider == null || DontDestroySingleton<RaycastHitManager>.Instance.hit[i].collider != collider)
				{
					continue;
				}
				DontDestroySingleton<RaycastHitManager>.Instance.send[DontDestroySingleton<RaycastHitManager>.Instance.count] = DontDestroySingleton<RaycastHitManager>.Instance.hit[i];
				DontDestroySingleton<RaycastHitManager>.Instance.count++;
			}
			return DontDestroySingleton<RaycastHitManager>.Instance.send;
		}

		/// <summary>
		/// hitされた情報の一番初めを取得
		/// </summary>
		/// <returns>hit[0]</returns>
		public static RaycastHit GetRaycastHitFirst()
		{
			if(DontDestroySingleton<RaycastHitManager>.Instance == null)
			{
				Debug.Log("RaycastHitManagerが設定されていません。");
				return new RaycastHit();
			}
			if(Collection.IsNullOrEmpty(DontDestroySingleton<RaycastHitManager>.Instance.hit))
			{
				Debug.Log ("hitが設定されていません。");
				return new RaycastHit();
			}
			if(DontDestroySingleton<RaycastHitManager>.Instance.send == null)
			{
				DontDestroySingleton<RaycastHitManager>.Instance.send = new RaycastHit[DontDestroySingleton<RaycastHitManager>.Instance.hit.Length];
			}

			// Slot 0 is returned whether or not it holds a hit; with no hit, its point is zero and
			// its collider is null.
			DontDestroySingleton<RaycastHitManager>.Instance.send[0] = DontDestroySingleton<RaycastHitManager>.Instance.hit[0];
			return DontDestroySingleton<RaycastHitManager>.Instance.send[0];
		}
		
		#region LayerMask Control
		public static void AddLayerMask(params UserLayer[] _layerMask)
		{
			if(DontDestroySingleton<RaycastHitManager>.Instance == null)
			{
				return;
			}

			for(int i=0; i<_layerMask.Length; i++)
			{
				// Each value is OR-ed into the int and appended to the list; values 1 and 4 give
				// 5. Adding a value already present leaves the int unchanged but adds a second
				// list entry.
				DontDestroySingleton<RaycastHitManager>.Instance._layerMask |= (int)_layerMask[i];
				if(Collection.IsNullOrEmpty(DontDestroySingleton<RaycastHitManager>.Instance.layerMask))
				{
					DontDestroySingleton<RaycastHitManager>.Instance.layerMask = new List<UserLayer>();
				}
				DontDestroySingleton<RaycastHitManager>.Instance.layerMask.Add(_layerMask[i]);
			}
		}
		public static void ResetLayerMask(params UserLayer[] _layerMask)
		{
			if(DontDestroySingleton<RaycastHitManager>.Instance == null)
			{
				return;
			}

			// A null or empty argument clears the mask entirely, so later rays are unmasked.
			if(Collection.IsNullOrEmpty(_layerMask))
			{
				DontDestroySingleton<RaycastHitManager>.Instance.layerMask = null;
				DontDestroySingleton<RaycastHitManager>.Instance._layerMask = 0;
				return;
			}
			// This replaces rather than extends: both the int and the list are rebuilt from the
			// arguments alone.
			DontDestroySingleton<RaycastHitManager>.Instance._layerMask = 0;
			DontDestroySingleton<RaycastHitManager>.Instance.layerMask = new List<UserLayer>();
			for(int i=0; i<_layerMask.Length; i++)
			{
				DontDestroySingleton<RaycastHitManager>.Instance._layerMask |= (int)_layerMask[i];
				DontDestroySingleton<RaycastHitManager>.Instance.layerMask.Add(_layerMask[i]);
			}
		}
		#endregion
	}
}
