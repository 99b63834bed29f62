/*
 * Extends ScrollRect into a gallery that snaps to whole cells along one axis. It also scales and
 * lifts each cell's "panel" child according to its distance from the centre. Start reads the cell
 * size from the content's ListViewGallery and hooks every scroll change to SetCellsScaleAndOffset,
 * which also updates CurrenIndex. OnBeginDrag records the content position, and OnEndDrag turns it
 * into a signed drag delta and starts checkY or checkX. Those coroutines wait for inertia to
 * settle, then tween the content to a cell boundary chosen by that delta.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.Events;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

 
namespace Framework{
    public class GalleryScrollRect : ScrollRect
    {
        private float spaceY = 0;
        private float spaceX = 0;
        public float tickTime = 0.1f;
        public Ease tickEase = Ease.OutBack;
        /// <summary>
        /// Fraction of a cell used as the snap threshold: the remainder past a boundary is compared
        /// against cellSize * offsetRatio to choose which boundary to snap to.
        /// </summary>
        public float offsetRatio = 0.4f;
        public bool isTickScrollRect = true;
        /// <summary>
        /// Height factor for the lift of a cell's panel, applied as aParam * x^bParam in
        /// SetCellScaleAndOffsetInner.
        /// </summary>
        [SerializeField]
        public float aParam = 1000f;
        [SerializeField]
        public float bParam = 2f;

        [HideInInspector]
        private int currentIndex;
        [HideInInspector]
        public Action<int> onCurrentIndexChanged;

        /// <summary>
        /// Setting a different value raises onCurrentIndexChanged before the field is stored, so a
        /// handler that reads CurrenIndex still sees the previous index; setting the same value
        /// does nothing.
        /// </summary>
        public int CurrenIndex {
            get {
                return this.currentIndex;
            }
            set {
                if (value != this.currentIndex) {
                    ADebug.Log ("onCurrentIndexChanged: " + value);
                    if (onCurrentIndexChanged != null) {
                        onCurrentIndexChanged (value);
                    }
                    this.currentIndex = value;
                }
            }
        }

        float cellHeight;
        float preY;
        /// <summary>
        /// Holds the content Y at drag start; after OnEndDrag it holds start minus end, and its
        /// sign picks the snap direction.
        /// </summary>
        float beginY;

        float cellWidth;
        float preX;
        float beginX;
        ListViewGallery galleryList;

        Vector3 galleryListLocalPos;
        float halfWidth;
        protected override void Start ()
        {
            this.galleryList = this.content.GetComponent<ListViewGallery> ();
            // Snapping supports only one scroll axis, and the cell size along that axis becomes
            // the snap step.
            if(isTickScrollRect){
                if (this.vertical && this.horizontal) {
                    ADebug.Assert (false, "Not support vertical and horizontal");
                } else if (this.vertical) {
                    this.cellHeight = this.galleryList.cellSize.y;
                } else if (this.horizontal) {
                    this.cellWidth = this.galleryList.cellSize.x;
                }
            }

            this.galleryListLocalPos = this.galleryList.transform.localPosition;
            this.halfWidth = this.transform.GetComponent<RectTransform> ().sizeDelta.x / 2;
            // Every position change, whether from dragging, inertia or the snap tween, recomputes
            // cell scales and the current index.
            this.onValueChanged.AddListener ( (distance)=>{
                SetCellsScaleAndOffset();
            });
        }

        public override void OnBeginDrag (UnityEngine.EventSystems.PointerEventData eventData)
        {
            if(isTickScrollRect){
                if (this.vertical) {
                    this.beginY = this.content.localPosition.y;
                } else if (this.horizontal) {
                    this.beginX = this.content.localPosition.x;
                }
            }
            base.OnBeginDrag (eventData);
        }

        public override void OnEndDrag (UnityEngine.EventSystems.PointerEventData eventData)
        {
            if(isTickScrollRect){
                if (this.vertical) {
                    this.beginY -= this.content.localPosition.y;
                    // The base handler runs first so inertia starts; the coroutine then waits for
                    // that motion to die down before snapping.
                    base.OnEndDrag (eventData);
                    this.StartCoroutine (this.checkY ());
                } else if (this.horizontal) {
                    this.beginX -= this.content.localPosition.x;
                    base.OnEndDrag (eventData);
                    this.StartCoroutine (this.checkX ());
                }
            }else{
                base.OnEndDrag (eventData);
            }
        }

        IEnumerator checkY ()
        {
            // Polls each frame until the content moves at most 1 unit between frames, and treats
            // that as the end of inertia.
            while (true) {
                this.preY = this.content.localPosition.y;
                yield return 1;
                if (Mathf.Abs (this.content.localPosition.y - this.preY) <= 1) {
                    break;
                }
            }

            // The content is taken as centred in the view, so it may travel half the size
            // difference either way; for example, content 500 high in a 100-high view gives a Y
            // range of -200 to 200.
            float maxY = this.content.rect.height / 2 - this.viewRect.rect.height / 2;
            float minY = -maxY;

            float destY = this.content.localPosition.y;
            // Distance past the last cell boundary counted from minY; with cellHeight 100, spaceY
            // 0 and destY -130, (-130 + 200) % 100 = 70.
            float offsetY1 = ((destY - minY) % (this.cellHeight + this.spaceY));

            // A positive beginY means the content ended lower than it started. Continuing the
            // example with offsetRatio 0.4, rightOffset 30 is under 40, so destY moves up to -100;
            // otherwise it drops by the whole remainder to the lower boundary.
            if (this.beginY > 0) {
                var rightOffset = this.cellHeight - offsetY1;
                if (rightOffset < this.cellHeight * this.offsetRatio) {
                    destY += rightOffset;
                } else {
                    destY -= offsetY1 + this.spaceY;
                }
            } else {
                // For the opposite drag, a remainder under the threshold is removed; otherwise the
                // content moves up to the next boundary, so 70, being at least 40, moves -130 up
                // by 30 to -100.
                var leftOffset = offsetY1;
                if (leftOffset < this.cellHeight * this.offsetRatio) {
                    destY -= leftOffset;
                } else {
                    destY += this.cellHeight - offsetY1 + this.spaceY;
                }
            }

            // Clamps the target so the snap never tweens past either end of the content.
            if (destY > maxY) {
                destY = maxY;
            } else if(destY < minY){
                destY = minY;
            }
            // DOTween animates to the target while StopMovement clears the ScrollRect velocity, so
            // inertia does not fight the tween.
            this.content.DOLocalMoveY (destY, this.tickTime).SetEase (this.tickEase);
            this.StopMovement ();
        }

        /// <summary>
        /// Applies the same settle-and-snap logic as checkY to the X axis, using cellWidth and
        /// spaceX.
        /// </summary>
        IEnumerator checkX ()
        {
            while (true) {
                this.preX = this.content.localPosition.x;
                yield return 10;
                if (Mathf.Abs (this.content.localPosition.x - this.preX) <= 1) {
                    break;
                }
            }

            float maxX = this.content.rect.width / 2 - this.viewRect.rect.width / 2;
            float minX = -maxX;

            float destX = this.content.localPosition.x;
            float offsetX1 = ((destX - minX) % (this.cellWidth + this.spaceX));

            if (this.beginX > 0) {
                var rightOffset = this.cellWidth - offsetX1;
                if (rightOffset < this.cellWidth * this.offsetRatio) {
                    destX += rightOffset;
                } else {
                    destX -= offsetX1 + this.spaceX;
                }
            } else {
                var leftOffset = offsetX1;
                if (leftOffset < this.cellWidth * this.offsetRatio) {
                    destX -= leftOffset;
                } else {
                    destX += this.cellWidth - offsetX1 + this.spaceX;
                }
            }

            if (destX > maxX) {
                destX = maxX;
            } else if(destX < minX){
                destX = minX;
            }
            this.content.DOLocalMoveX (destX, this.tickTime).SetEase (this.tickEase);
            this.StopMovement ();
        }

        public void SetCellsScaleAndOffset ()
        {
            var cellList = this.galleryList.cellsTransform;
            var cellCount = cellList.Count;
            for (int i = 0; i < cellCount; i++) {
                var trans = cellList [i];
                // Gives the cell's position in the content's parent space by adding the content
                // offset; only X is read, so distance2Mid is the cell's horizontal distance from
                // that parent's origin.
                var calcPos = this.galleryList.transform.localPosition + trans.localPosition; 
                var distance2Mid = Mathf.Abs (calcPos.x) ;

                // A cell within half a cell width of the centre becomes current; if several
                // qualify, the last in list order wins.
                if (distance2Mid < this.cellWidth / 2) {
                    this.CurrenIndex = i;
                }

                this.SetCellScaleAndOffsetInner(trans.FindChild("panel"), distance2Mid);
            }
        }

        void SetCellScaleAndOffsetInner (Transform trans, float distance2Mid)
        {
            // Distance is normalised by a fixed 1000 units, and a cell at 1000 or more keeps its
            // last scale and position. For example, a distance of 200 gives x 0.2, scale 0.8 and,
            // with aParam 1000 and bParam 2, Y = 1000 * 0.04 = 40.
            var absoluteX = distance2Mid / 1000;
            if (absoluteX < 1) {
                var scale = 1 - absoluteX;
                var localScale = trans.localScale;
                trans.localScale = new Vector3 (scale, scale, localScale.z);

                var localPosition = trans.localPosition;
                var newY = aParam * Mathf.Pow (absoluteX, bParam);
                trans.localPosition = new Vector3 (localPosition.x, newY, localPosition.z);
            }
        }
    }
}
