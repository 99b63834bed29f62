/*
 * Static, shared list of pooled map entries, each pairing a building transform with an optional UI
 * label transform.
 */
using UnityEngine;
using Framework;
using System.Collections.Generic;
//for ugui
public class WorldObjectPoolCell
{
    public string typeString;
    public Transform linkedWorldBuilding;
    public bool needUILable;
    public Transform linkedUILabel;
}
public static class WorldObjectPoolManager
{
    public static List<WorldObjectPoolCell> worldObjectPoolCells = new List<WorldObjectPoolCell>();
}
