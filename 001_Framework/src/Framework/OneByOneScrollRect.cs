/*
 * Turns a ScrollRect into a pager that moves one ListView item per swipe. Start gets the ListView
 * from content. OnBeginDrag records the current index, the content's world position and the
 * pointer's world point. OnDrag moves the content horizontally by the pointer's offset. OnEndDrag
 * steps the index by one in the drag direction and calls GotoIndex. The handlers do nothing in
 * vertical mode.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Framework
{
	public class OneByOneScrollRect : ScrollRect
	{
		private ListView listView;
		private int currentIndex;
		private Vector3 beginDragContentWorldPos;
		private Vector3 beginDragPos;
		protected override void Start()
		{
			listView = content.GetComponent<ListView>();
		}
		public override void OnBeginDrag(PointerEventData eventData)
		{
			currentIndex = listView.GetCurrentIndex();
			beginDragContentWorldPos = content.transform.position;

			Vector3 beginVec;
			// If the screen point does not hit the rectangle's plane, beginDragPos keeps its value
			// from the previous drag.
			if (RectTransformUtility.ScreenPointToWorldPointInRectangle(transform.GetComponent<RectTransform>(), eventData.position, eventData.pressEventCamera, out beginVec))
			{
				beginDragPos = beginVec;
			}
		}
		public override void OnDrag(PointerEventData eventData)
		{
			Vector3 dragVec;
			if (RectTransformUtility.ScreenPointToWorldPointInRectangle(transform.GetComponent<RectTransform>(), eventData.position, eventData.pressEventCamera, out dragVec))
			{
				if (vertical)
				{

				}
				else if (horizontal)
				{
					float offsetX = dragVec.x - beginDragPos.x;
					float conentPosX = beginDragContentWorldPos.x + offsetX;
					// Only x follows the pointer; y and z stay at their values from the start of
					// the drag.
					content.transform.position = new Vector3(conentPosX, beginDragContentWorldPos.y, beginDragContentWorldPos.z);
				}

			}
		}
		public override void OnEndDrag(PointerEventData eventData)
		{
			if (vertical)
			{

			}
			else if (horizontal)
			{

				Vector3 endVec;
				if (RectTransformUtility.ScreenPointToWorldPointInRectangle(transform.GetComponent<RectTransform>(), eventData.position, eventData.pressEventCamera, out endVec))
				{
					float offsetX = endVec.x - beginDragPos.x;
					// A leftward or zero offset advances. For example, with Count 5 and index 4
					// the increment gives 5, which is clamped back to 4.
					if (offsetX <= 0)
					{
						currentIndex++;
						currentIndex = currentIndex <= listView.Count - 1 ? currentIndex : listView.Count - 1;
						listView.GotoIndex(currentIndex);
					}
					else{
						currentIndex--;
						currentIndex = currentIndex >= 0 ? currentIndex : 0;
						listView.GotoIndex(currentIndex);
					}
				}
			}
		}
	}
}
