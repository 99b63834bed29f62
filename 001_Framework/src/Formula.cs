/*
 * Data-table row pairing an id and a node number with a formula string.
 */
using Framework;
using LitJson;
using UnityEngine;

public class Formula : DataBase
{
    public string id;
    public int node;
    public string formula;

}
