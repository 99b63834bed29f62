/*
 * Virtualized scrolling list: this LayoutGroup sits as the content child of a ScrollRect and lays
 * out Adapter.GetCount() cells along the scroll axis. It creates GameObjects only for cells within
 * visualDIA of the view centre. Initialize loads and measures prefabs, stores every cell's local
 * position in cellsPosInfo, hooks FillData to scrolling and fills once. Each FillData pass first
 * recycles bound objects that have drifted out of range. It then binds a free pooled object of the
 * right prefab type to each in-range cell not yet in showingCells and asks the Adapter to fill it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class AListView : LayoutGroup
{
	/// <summary>
	/// Invoked after Initialize and ReFillData finish their first fill; RefreshData and scrolling
	/// do not raise it.
	/// </summary>
	public System.Action OnDataFillCompleted;
	/// <summary>
	/// Cell templates addressed by the prefab index that Adapter.GetCellPrefabIndex returns;
	/// replaced by loaded resources when cellname is not empty.
	/// </summary>
	public GameObject[] prefabs;
	/// <summary>
	/// Comma-separated resource names; Initialize loads them in order, so the Nth name becomes
	/// prefab index N.
	/// </summary>
	public string cellname;
	/// <summary>
	/// Extra viewport lengths kept alive around the centre: visualDIA = (0.5 + bufferFactor) *
	/// viewport size, e.g. height 800 with factor 1 keeps cells within 1200 of the centre.
	/// </summary>
	public float bufferFactor = 1f;
	/// <summary>
	/// Cells per row in vertical mode; horizontal layout ignores it, and Initialize rejects values
	/// above 1 combined with more than one prefab.
	/// </summary>
	public int constrain = 1;

	/// <summary>
	/// Precomputed position of every cell index, rebuilt by CalculateSizeAndCellPos and scanned by
	/// FillData on every scroll.
	/// </summary>
	private List<IndexAndPos> cellsPosInfo = new List<IndexAndPos>();
	/// <summary>
	/// Data indices currently bound to an active pooled object; stops FillData from binding the
	/// same index twice.
	/// </summary>
	private List<int> showingCells = new List<int>();
	private int cellsCount = -1;

	/// <summary>
	/// Queries the adapter on every access, so loops that test it each iteration see count changes
	/// at once.
	/// </summary>
	private int CellsCount
	{
		get
		{
			cellsCount = Adapter.GetCount();
			return cellsCount;
		}
	}

	/// <summary>
	/// If Delay Load Listview is activation is true then you should set true ok.
	/// </summary>
	public bool isManualFill = false;
	int eachBufferCount;
	private ScrollRect scrollRect;
	private RectTransform scrollRectTransform;
	[HideInInspector]
	private Vector2[] cellSizes;
	/// <summary>
	/// One pool per prefab index; pools only grow, in GetUsableBuffer.
	/// </summary>
	private List<IndexAndBuffer>[] buffersArray;
	private float[] fixedHeightArray;
	[SerializeField]
	private Framework.ListViewAdapter _adapter;

	/// <summary>
	/// True for any left-anchored childAlignment; decides whether horizontal cell 0 sits at the
	/// left or the right end.
	/// </summary>
	private bool Left2Right
	{
		get
		{
			return childAlignment == TextAnchor.LowerLeft || childAlignment == TextAnchor.MiddleLeft || childAlignment == TextAnchor.UpperLeft;
		}
	}

	public Framework.ListViewAdapter Adapter
	{
		get { return _adapter; }
		// In manual-fill mode, assigning an adapter while active in play mode links the adapter
		// back and runs both initializations; otherwise OnEnable does so.
		set
		{
			_adapter = value;
			if( isManualFill && gameObject.activeInHierarchy && Application.isPlaying )
			{
				_adapter.aListview = this;
				if( isManualFill )
				{
					Adapter.Initialize();
					Initialize();
				}
			}
		}
	}

	float width;
	float height;
	float visualDIA;

	protected override void OnEnable()
	{
		base.OnEnable();

		// Runs on every enable outside manual-fill mode, so re-enabling rebuilds the whole list.
		if( Adapter != null && !isManualFill && Application.isPlaying )
		{
			Adapter.Initialize();
			Initialize();
		}
	}

	/// <summary>
	/// Initialize
	/// </summary>
	public void Initialize( System.Action onComplete = null )
	{
		// Zero padding on all sides, detected through RectOffset's string form, is replaced by 1
		// on each side.
		string PaddingCheck;
		PaddingCheck = padding.ToString();
		if( PaddingCheck.Equals( "RectOffset (l:0 r:0 t:0 b:0)" ) )
		{
			padding = new RectOffset( 1, 1, 1, 1 );
		}

		if( constrain > 1 && prefabs.Length > 1 )
		{
			Debug.LogError( string.Format( "AListView:{0},this.constrain > 1 && this.prefabs.Length > 1", transform.name ) );
			return;
		}

		// A null cellname passes this test, and Split would then throw.
		if( cellname != string.Empty )
		{
			var names = cellname.Split( ',' );
			prefabs = new GameObject[names.Length];
			for( int i = 0; i < names.Length; i++ )
			{
				prefabs[i] = Framework.AResource.Load<GameObject>( names[i] );
			}
		}

		// Object.Destroy is deferred to the end of the frame, so old children still count in
		// childCount until then.
		ClearAllCell();
		showingCells.Clear();

		// The parent must carry the ScrollRect; its sizeDelta serves as the viewport size
		// throughout.
		scrollRectTransform = transform.parent.GetComponent<RectTransform>();
		scrollRect = scrollRectTransform.GetComponent<ScrollRect>();

		fixedHeightArray = new float[CellsCount];

		width = scrollRectTransform.sizeDelta.x;
		height = scrollRectTransform.sizeDelta.y;
		cellSizes = new Vector2[prefabs.Length];
		for( int i = 0; i < prefabs.Length; i++ )
		{
			RectTransform rt = prefabs[i].GetComponent<RectTransform>();
			cellSizes[i] = rt.sizeDelta;
		}
		// Horizontal wins when both axes are enabled, matching every other axis test in this
		// class.
		if( scrollRect.horizontal )
		{
			visualDIA = ( 0.5f + bufferFactor ) * width;
		}
		else if( scrollRect.vertical )
		{
			visualDIA = ( 0.5f + bufferFactor ) * height;
		}
		eachBufferCount = GetEachBufferCount();

		GenerateCellBuffers();
		CalculateSizeAndCellPos();

		// From here on every scroll change re-runs FillData; the direct call fills the starting
		// view.
		scrollRect.onValueChanged.AddListener( FillData );
		FillData( Vector2.zero );
		if( this.OnDataFillCompleted != null )
		{
			OnDataFillCompleted();
		}
	}

	void ClearAllCell()
	{
		var childCount = transform.childCount;
		for( int i = 0; i < childCount; i++ )
		{
			Object.Destroy( transform.GetChild( i ).gameObject );
		}
	}

	public void ReFillData()
	{
		ForceRecycleAllBuffers();
		CalculateSizeAndCellPos();
		FillData( Vector2.zero );

		if( this.OnDataFillCompleted != null )
		{
			OnDataFillCompleted();
		}
	}

	public void RefreshData()
	{
		ForceRecycleAllBuffers();
		CalculateSizeAndCellPos( false );
		FillData( Vector2.zero );
	}

	/// <summary>
	/// Sums every prefab's size along the scroll axis, e.g. visualDIA 1200, prefab heights 100 and
	/// 200, constrain 1 gives ceil(2400 / 300) = 8.
	/// </summary>
	int GetEachBufferCount()
	{
		float totalSize = 0f;
		if( scrollRect.horizontal )
		{
			for( int i = 0; i < cellSizes.Length; i++ )
			{
				totalSize += cellSizes[i].x;
			}
		}
		else if( scrollRect.vertical )
		{
			for( int i = 0; i < cellSizes.Length; i++ )
			{
				totalSize += cellSizes[i].y;
			}
		}
		int result = Mathf.CeilToInt( ( visualDIA * 2 / totalSize ) * constrain );

		return result;
	}

	void GenerateCellBuffers()
	{
		buffersArray = new List<IndexAndBuffer>[prefabs.Length];
		for( int j = 0; j < prefabs.Length; j++ )
		{
			buffersArray[j] = new List<IndexAndBuffer>();
		}
	}

	/// <summary>
	/// Calculates the size and cell position.
	/// </summary>

	public float CalculateSizeAndCellPos( bool isGotoBegin = true )
	{
		// Vertical mode adds one row height plus top and bottom padding per row of constrain
		// cells. Horizontal mode adds width plus left and right padding per cell. Content is never
		// shorter than the viewport, and the length is returned.
		cellsPosInfo.Clear();

		float totalSize = 0f;
		float childPos = 0f;
		if( scrollRect.vertical )
		{
			for( int i = 0; i < CellsCount; i += constrain )
			{
				var index = Adapter.GetCellPrefabIndex( i );
				totalSize += cellSizes[index].y + padding.top + padding.bottom;
			}

			var vp = transform.parent.GetComponent<RectTransform>();
			if( totalSize < vp.sizeDelta.y )
			{
				totalSize = vp.sizeDelta.y;
			}
			rectTransform.sizeDelta = new Vector2( rectTransform.sizeDelta.x, totalSize );

			if( isGotoBegin )
				transform.localPosition = new Vector3( 0, -( totalSize / 2 - vp.sizeDelta.y / 2 ), 0 );

			for( int i = 0; i < CellsCount; i += constrain )
			{
				var index = Adapter.GetCellPrefabIndex( i );
				var cellheight = cellSizes[index].y;
				var cellwidth = cellSizes[index].x;

				// Columns start at the left edge plus half a cell plus both horizontal paddings,
				// then step by exactly one cell width.
				float startX = -width / 2f + cellwidth / 2f + padding.left + padding.right;
				for( int j = 0; j < constrain && i + j < CellsCount; j++ )
				{
					// Row 0 of 100-high cells in content 1020 is centred at 510 - 0 - 50 = 460.
					Vector3 pos = new Vector3( startX, totalSize / 2 - childPos - cellheight / 2, 0 );
					cellsPosInfo.Add( new IndexAndPos( i + j, pos ) );
					startX += cellwidth;
				}
				childPos += cellheight + padding.top + padding.bottom;
			}
		}
		else if( scrollRect.horizontal )
		{
			for( int i = 0; i < CellsCount; i++ )
			{
				var index = Adapter.GetCellPrefabIndex( i );
				totalSize += cellSizes[index].x + padding.left + padding.right;
			}

			var vp = transform.parent.GetComponent<RectTransform>();
			if( totalSize < vp.sizeDelta.x )
			{
				totalSize = vp.sizeDelta.x;
			}
			rectTransform.sizeDelta = new Vector2( totalSize, rectTransform.sizeDelta.y );

			if( isGotoBegin )
				transform.localPosition = new Vector3( -( totalSize / 2 - vp.sizeDelta.x / 2 ), 0, 0 );

			for( int i = 0; i < CellsCount; i++ )
			{
				var index = Adapter.GetCellPrefabIndex( i );
				var cellwidth = cellSizes[index].x;

				Vector3 pos = Vector3.zero;
				// Left-to-right measures from the left edge; otherwise cell 0 is placed at the
				// right end and later cells move left.
				if( Left2Right )
				{
					pos = new Vector3( -( totalSize / 2 - childPos - cellwidth / 2 ), 0, 0 );
				}
				else
				{
					pos = new Vector3( totalSize / 2 - childPos - cellwidth / 2, 0, 0 );
				}

				cellsPosInfo.Add( new IndexAndPos( i, pos ) );
				childPos += cellwidth + padding.left + padding.right;
			}
		}

		return totalSize;
	}

	void RecalculateSizeAndGoBegin()
	{
	}

	/// <summary>
	/// The scroll value is ignored: the view centre in content space is the negated content
	/// localPosition on the scroll axis.
	/// </summary>
	private void FillData( Vector2 vec2 )
	{
		RecycleBuffers();

		if( scrollRect.horizontal )
		{
			float masterChildPos = -rectTransform.localPosition.x;
			for( int i = 0; i < cellsPosInfo.Count; i++ )
			{
				var indexAndPos = cellsPosInfo[i];
				float distance = Mathf.Abs( indexAndPos.localPos.x - masterChildPos );
				if( distance <= visualDIA && !showingCells.Contains( indexAndPos.mainIndex ) )
				{
					IndexAndBuffer usableBuffer = GetUsableBuffer( indexAndPos.mainIndex );
					if( usableBuffer != null )
					{
						usableBuffer.isUsing = true;
						usableBuffer.mainIndex = indexAndPos.mainIndex;
						usableBuffer.bufferGo.SetActive( true );
						usableBuffer.bufferGo.transform.localPosition = indexAndPos.localPos;
						usableBuffer.bufferGo.name = indexAndPos.mainIndex.ToString();
						Adapter.FillItemData( usableBuffer.bufferGo, indexAndPos.mainIndex );
					}
				}
			}
		}
		else if( scrollRect.vertical )
		{
			float masterChildPos = -rectTransform.localPosition.y;
			for( int i = 0; i < cellsPosInfo.Count; i++ )
			{
				var indexAndPos = cellsPosInfo[i];
				float distance = Mathf.Abs( indexAndPos.localPos.y - masterChildPos );
				if( distance <= visualDIA && !showingCells.Contains( indexAndPos.mainIndex ) )
				{
					IndexAndBuffer usableBuffer = GetUsableBuffer( indexAndPos.mainIndex );
					if( usableBuffer != null )
					{
						usableBuffer.isUsing = true;
						usableBuffer.mainIndex = indexAndPos.mainIndex;
						usableBuffer.bufferGo.SetActive( true );
						usableBuffer.bufferGo.transform.localPosition = indexAndPos.localPos;
						usableBuffer.bufferGo.name = indexAndPos.mainIndex.ToString();
						Adapter.FillItemData( usableBuffer.bufferGo, indexAndPos.mainIndex );
					}
				}
			}
		}
	}

	/// <summary>
	/// Reuses the first idle object of the cell's prefab type or instantiates a new one; both paths
	/// record the index in showingCells, and FillData then activates the object.
	/// </summary>
	IndexAndBuffer GetUsableBuffer( int index )
	{
		var prefabIndex = Adapter.GetCellPrefabIndex( index );
		var buffers = buffersArray[prefabIndex];

		for( int i = 0; i < buffers.Count; i++ )
		{
			if( buffers[i].isUsing == false )
			{
				showingCells.Add( index );
				return buffers[i];
			}
		}

		var bufferGo = Tools.InActiveInstantiate( prefabs[prefabIndex] );
		if( !this.gameObject.activeInHierarchy )
		{
			bufferGo.SetActive( true );
		}

		bufferGo.transform.SetParent( transform );
		bufferGo.transform.localScale = Vector3.one;
		bufferGo.SetActive( false );
		var newBuffer = new IndexAndBuffer( -1, bufferGo, false );
		buffersArray[prefabIndex].Add( newBuffer );
		showingCells.Add( index );

		return newBuffer;
	}

	/// <summary>
	/// Returns the active object bound to index, or null when that cell is not currently shown.
	/// </summary>
	public virtual GameObject GameobjectInIndex( int index )
	{
		GameObject go = null;
		for( int i = 0; i < buffersArray.Length; i++ )
		{
			var buffers = buffersArray[i];
			for( int j = 0; j < buffers.Count; j++ )
			{
				if( buffers[j].mainIndex == index && buffers[j].isUsing == true )
				{
					go = buffers[j].bufferGo;
					break;
				}
			}
		}

		return go;
	}

	/// <summary>
	/// Gotos the index.
	/// </summary>
	public virtual void GotoIndex( int index, float duration = 0.5f )
	{
		// With several columns the index becomes a row number, since rows are what the scroll
		// offset counts.
		if( constrain > 1 )
		{
			index /= constrain;
		}

		if( index > CellsCount )
		{
			return;
		}

		if( scrollRect.vertical )
		{
			float masterChildPos = 0;
			// Offset sums prefab sizes of the preceding rows, without padding.
			for( int i = 0; i < index; i++ )
			{
				var cellIndex = Adapter.GetCellPrefabIndex( i );
				masterChildPos += cellSizes[cellIndex].y;
			}

			var vp = transform.parent.GetComponent<RectTransform>();
			if( masterChildPos < vp.sizeDelta.y )
			{
				masterChildPos = 0;
			}
			// E.g. content 1020, viewport 800, offset 300: 110 - 300 = -190, tweening content to y
			// = 190 so the top 300 units are scrolled past.
			masterChildPos = ( rectTransform.sizeDelta.y - vp.sizeDelta.y ) / 2 - masterChildPos;
			transform.DOLocalMoveY( -masterChildPos, duration );
		}
		else if( scrollRect.horizontal )
		{
			float masterChildPos = 0;
			for( int i = 0; i < index; i++ )
			{
				var cellIndex = Adapter.GetCellPrefabIndex( i );
				masterChildPos += cellSizes[cellIndex].x;
			}

			var vp = transform.parent.GetComponent<RectTransform>();
			if( Left2Right )
			{
				masterChildPos -= ( rectTransform.sizeDelta.x - vp.sizeDelta.x ) / 2;
			}
			else
			{
				masterChildPos = ( rectTransform.sizeDelta.x - vp.sizeDelta.x ) / 2 - masterChildPos;
			}

			transform.DOLocalMoveX( -masterChildPos, duration );
			CalculateLayoutInputHorizontal();
		}
	}

	/// <summary>
	/// Deactivates every pooled object and clears its index from showingCells, keeping the objects
	/// for reuse.
	/// </summary>
	void ForceRecycleAllBuffers()
	{
		for( int i = 0; i < buffersArray.Length; i++ )
		{
			var buffers = buffersArray[i];
			for( int j = 0; j < buffers.Count; j++ )
			{
				var indexAndBuffer = buffers[j];
				indexAndBuffer.isUsing = false;
				indexAndBuffer.bufferGo.SetActive( false );
				showingCells.Remove( indexAndBuffer.mainIndex );
			}
		}
	}

	/// <summary>
	/// Compares each object's current position, not its cell entry, with the view centre; in-use
	/// objects farther than visualDIA go idle.
	/// </summary>
	void RecycleBuffers()
	{
		if( scrollRect.horizontal )
		{
			float masterChildPos = -rectTransform.localPosition.x;
			for( int i = 0; i < buffersArray.Length; i++ )
			{
				var buffers = buffersArray[i];
				for( int j = 0; j < buffers.Count; j++ )
				{
					var usingBuffer = buffers[j];
					float distance = Mathf.Abs( usingBuffer.bufferGo.transform.localPosition.x - masterChildPos );
					if( usingBuffer.isUsing && distance > visualDIA )
					{
						usingBuffer.isUsing = false;
						usingBuffer.bufferGo.SetActive( false );
						showingCells.Remove( usingBuffer.mainIndex );
					}
				}
			}
		}
		else if( scrollRect.vertical )
		{
			float masterChildPos = -rectTransform.localPosition.y;
			for( int i = 0; i < buffersArray.Length; i++ )
			{
				var buffers = buffersArray[i];
				for( int j = 0; j < buffers.Count; j++ )
				{
					var usingBuffer = buffers[j];
					float distance = Mathf.Abs( usingBuffer.bufferGo.transform.localPosition.y - masterChildPos );
					if( usingBuffer.isUsing && distance > visualDIA )
					{
						usingBuffer.isUsing = false;
						usingBuffer.bufferGo.SetActive( false );
						showingCells.Remove( usingBuffer.mainIndex );
					}
				}
			}
		}
	}

	/// <summary>
	/// Layout passes do nothing here; only FillData positions children.
	/// </summary>
	public override void CalculateLayoutInputVertical()
	{
	}

	public override void SetLayoutHorizontal()
	{
	}

	public override void SetLayoutVertical()
	{
	}
}
