/*
 * Pairs a row block ID with its cell GameObject and vertical position, all set in the constructor.
 */
using UnityEngine;

public class ShopLayoutInfo  
{
    public string rowBlockId;
    public GameObject cellGo;
    public float positionY;
    public ShopLayoutInfo(string rowBlockId ,GameObject cellGo,float positionY)
    {
        this.rowBlockId = rowBlockId;
        this.cellGo = cellGo;
        this.positionY = positionY;
    }
}
