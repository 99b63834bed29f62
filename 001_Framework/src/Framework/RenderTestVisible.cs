/*
 * Hides objects whose position leaves the UI root's world rectangle. The static Init computes that
 * rectangle once for all instances. Start picks the collider, using firstChild's collider if it
 * has one and disabling this object's own, then caches its half-extents. Start then launches
 * Check, which polls every 0.15 seconds. While the object is inside, Check enables the collider
 * and reactivates firstChild. While it is outside, Check disables the collider and deactivates
 * firstChild after repeated misses.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MovementEffects;

namespace Framework
{
	public class RenderTestVisible : MonoBehaviour
	{
		private static bool isinited = false;
		public static Rect UIRootRect;
		public Collider2D box;
		public GameObject firstChild;
		//模型Transform
		Transform xForm;
		Vector2 extents;
		//不可见帧数
		int invisiableFrameCount = 0;
		void Start()
		{
			Init();
			xForm = this.transform;
			box = GetComponent<Collider2D>();
			if (firstChild == null)
			{
				firstChild = gameObject;
			}
			else if (firstChild != gameObject)
			{
				Collider2D firstChildBox = firstChild.GetComponent<Collider2D>();
				if (firstChildBox != null)
				{
					box.enabled = false;
					box = firstChildBox;
				}
			}
			if (!box.enabled)
			{
				ADebug.LogError(gameObject.name + " Collider2D enable == false !!");
			}

			// Extents are read only once here, so later changes to the collider's size are not
			// reflected in the check.
			extents = new Vector2(box.bounds.extents.x, box.bounds.extents.y);

			ACoroutineManager.StartCoroutineTask(this.Check(), Segment.Update);
		}
		IEnumerator<float> Check()
		{
			while (this != null)
			{
				Vector2 adjustVec = new Vector2(extents.x, extents.y);
				// The object counts as inside if either its position or its absolute position
				// reduced by the extents lies within the rectangle.
				if (UIRootRect.Contains((Vector2)xForm.position.Abs() - adjustVec) || UIRootRect.Contains(xForm.position))
				{
					if (!firstChild.activeSelf)
					{
						invisiableFrameCount = 0;
						firstChild.SetActive(true);
					}
					box.enabled = true;
				}
				else
				{
					// Because of the post-increment, the test sees 0 to 11, so firstChild hides on
					// the twelfth consecutive outside poll, about 1.8 seconds.
					if (invisiableFrameCount++ > 10)
					{
						invisiableFrameCount = 0;
						firstChild.SetActive(false);
					}
					box.enabled = false;
				}
				yield return Timing.WaitForSeconds(0.15f);
			}
		}
		static void Init()
		{
			if (!isinited)
			{
				isinited = true;
				RectTransform rootTrans = AUIManager.instance.uiRoot.transform as RectTransform;
				Rect rootRect = rootTrans.rect;
				// Corners are converted to world space so they can be compared directly with
				// transform.position.
				Vector3 mixPos = rootTrans.TransformPoint(new Vector3(rootRect.xMin, rootRect.yMin, 0));
				Vector3 maxPos = rootTrans.TransformPoint(new Vector3(rootRect.xMax, rootRect.yMax, 0));
				UIRootRect = Rect.MinMaxRect(mixPos.x, mixPos.y, maxPos.x, maxPos.y);
			}
		}
	}
}
