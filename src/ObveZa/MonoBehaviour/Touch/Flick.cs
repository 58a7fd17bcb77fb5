/*
 * Drags this object with touch 0 by parenting it under a generated "Offset" object placed at the
 * touch's world point, then easing that object toward the latest touch point each frame. A touch
 * only starts or steers the drag when its ray's first hit is one of the target colliders;
 * otherwise only the easing continues. Moving the offset while the object is detached keeps the
 * object's distance from the finger. MouseFlick follows the same steps with the left mouse button.
 */
using UnityEngine;
using System.Collections.Generic;
using ObveZa.Basic;
using GameObject = UnityEngine.GameObject;
namespace ObveZa.MonoBehaviour.Touch
{
	public class Flick : UnityEngine.MonoBehaviour
	{
		
		public Camera mainCamera;
		
		private GameObject offset;
		/// <summary>
		/// Scales the easing: each frame the offset covers Time.deltaTime * speed of the remaining
		/// distance, so speed 10 at 60 fps moves it about a sixth of the way.
		/// </summary>
		public float speed;
		public List<Collider> target;
		
		private Vector3 oldPosition;
		private Vector3 finishPosition;
		
		private UnityEngine.Ray ray;
		private RaycastHit hit;

		#region MonoBehaviour
		void Start()
		{
			
		}

		void Update()
		{
			if(mainCamera == null)
			{
				mainCamera = UnityEngine.Camera.mainCamera;
			}

			TouchFlick (0);
		}
		#endregion

		#region Flick
		private void TouchFlick(int index)
		{
			//少しのズレ
			if(offset != null)
			{
				// Easing runs before the target check, so the offset keeps settling on frames
				// without a valid touch.
				offset.transform.position = Vector3.Lerp(offset.transform.position, finishPosition, Time.deltaTime * speed);
				// Once the offset is within 0.01 of the negated finishPosition, the object goes
				// back to the offset's parent and the offset is destroyed, ending the drag.
				if(Mathf.Abs (Vector3.Distance(offset.transform.position, -finishPosition)) <= 0.01f)
				{
					gameObject.transform.parent = offset.transform.parent;
					Destroy(offset);
				}
			}

			//判定
			//タッチ情報
			if(!FlickCancel(index))
			{
				return;
			}
			if(Input.touchCount < index+1)
			{
				return;
			}
			UnityEngine.Touch touch = Input.GetTouch(index);
			if(touch.phase == TouchPhase.Began)
			{
				if(offset == null)
				{
					// Created under the object's current parent with zero local position and unit
					// scale, so the offset lives in the object's own space.
					offset = new GameObject("Offset");
					offset.transform.parent = gameObject.transform.parent;
					offset.transform.localPosition = Vector3.zero;
					offset.transform.localScale = Vector3.one;
				}
				// Detaching, moving the offset, then reattaching keeps the object's world
				// position; moving the offset while it still held the object would move the object
				// too.
				gameObject.transform.parent = offset.transform.parent;
				offset.transform.position = mainCamera.ScreenToWorldPoint(touch.position);
				gameObject.transform.parent = offset.transform;
				finishPosition = mainCamera.ScreenToWorldPoint(touch.position);
			}
			// Without a Began on a target no offset exists, so later phases have nothing to steer.
			if(offset == null)
			{
				return;
			}
			if(touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Moved)
			{
				finishPosition = mainCamera.ScreenToWorldPoint(touch.position);
			}
			else if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				finishPosition = mainCamera.ScreenToWorldPoint(touch.position);
			}
		}

		private void MouseFlick()
		{
			// Off-target input only continues easing an existing offset.
			if(!FlickCancel ())
			{
				if(offset == null)
				{
					return;
				}

				offset.transform.position = Vector3.Lerp(offset.transform.position, finishPosition, Time.deltaTime * speed);
				return;
			}
			//tochPhaseの判定
			if(Input.GetMouseButtonDown(0))
			{
				//一回目
				if(offset == null)
				{
					offset = new GameObject("Offset");
					offset.transform.parent = gameObject.transform.parent;
					offset.transform.localPosition = Vector3.zero;
					offset.transform.localScale = Vector3.one;
				}
				gameObject.transform.parent = offset.transform.parent;
				offset.transform.position = mainCamera.ScreenToWorldPoint(Input.mousePosition);
				gameObject.transform.parent = offset.transform;
			}

			if(offset == null)
			{
				return;
			}
			
			//TochPhase.Stationary or TochPhase.Moved
			if(Input.GetMouseButton(0))
			{
				finishPosition = mainCamera.ScreenToWorldPoint(Input.mousePosition);
			}

			// While the button is held, the offset eases toward the mouse point; after release it
			// keeps easing and is removed once within 0.01 of the last point.
			offset.transform.position = Vector3.Lerp(offset.transform.position, finishPosition, Time.deltaTime * speed);
			//TochPhase.Ended or TochPhase.Canceled
			if(!Input.GetMouseButton(0))
			{
				//ズレを直す
				if(Mathf.Abs (Vector3.Distance(offset.transform.position, finishPosition)) <= 0.01f)
				{
					gameObject.transform.parent = offset.transform.parent;
					Destroy(offset);
				}
			}
		}

		/// <summary>
		/// Returns true only when the mouse ray's first hit collider is in target, and false when
		/// the camera or the list is missing. A miss leaves hit without a collider, which matches
		/// no entry because null entries are skipped.
		/// </summary>
		private bool FlickCancel()
		{
			if(mainCamera == null)
			{
				return false;
			}
			
			if(target == null)
			{
				return false;
			}
			
			ray = mainCamera.ScreenPointToRay (Input.mousePosition);
			Physics.Raycast (ray, out hit);
			for(int i=0; i<target.Count; i++)
			{
				if(target[i] == null)
				{
					continue;
				}
				if(target[i] == hit.collider)
				{
					return true;
				}
			}
			return false;
		}

		private bool FlickCancel(int index)
		{
			if(mainCamera == null)
			{
				return false;
			}
			
			if(target == null)
			{
				return false;
			}

			// An index past the current touch count returns false before GetTouch is asked for a
			// touch that does not exist.
			if(Input.touchCount < index+1)
			{
				return false;
			}

			//タッチ情報
			UnityEngine.Touch touch = Input.GetTouch (index);
			
			ray = mainCamera.ScreenPointToRay (touch.position);
			Physics.Raycast (ray, out hit);
			for(int i=0; i<target.Count; i++)
			{
				if(target[i] == null)
				{
					continue;
				}
				if(target[i] == hit.collider)
				{
					return true;
				}
			}
			return false;
		}
		#endregion
	}
}
