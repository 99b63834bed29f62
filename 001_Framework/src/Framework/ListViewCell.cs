/*
 * Base row component for a ListView. It holds its owning list, its row index and a cell type, and
 * offers empty virtual fill, refresh and collapse hooks for subclasses; GetID defaults to the
 * index as text.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

namespace Framework{
	public class ListViewCell :UIViewDataBind{
        public ListView listView;
        public int cellIndex;
        private int _cellType;
        public int CellType
        {
			get { return _cellType; }
			set { _cellType = value;  }
        }
        public virtual void FillData(object data, int cellIndex){
		}
        public virtual void FillData(object data, int cellIndex,GameObject adapter)
        {
		}

		public virtual string GetID(){
            return cellIndex.ToString();
		}

        public virtual void TryCollapse(){
            
        }
        public virtual void Refresh(object data)
        {
        }

    }
}
