/*
 * Data holders for the list view: a cell index with its computed position, and a pooled cell
 * object with its bound index and in-use flag.
 */
using UnityEngine;

public class IndexAndPos
{
	public int mainIndex;
	public Vector3 localPos;
	public Vector2 cellSize;

	public IndexAndPos( int index, Vector3 localPos )
	{
		mainIndex = index;

		this.localPos = localPos;
	}
}

public class IndexAndBuffer
{
	public int mainIndex;
	public GameObject bufferGo;
	public bool isUsing;

	public IndexAndBuffer( int index, GameObject buffer, bool isUsing )
	{
		mainIndex = index;
		bufferGo = buffer;
		this.isUsing = isUsing;
	}
}
