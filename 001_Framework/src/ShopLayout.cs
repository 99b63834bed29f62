/*
 * Reads a shop layout from a network stream: four strings, a 32-bit row count, then that many
 * rows, each reading its own fields.
 */
using UnityEngine;
using System.Collections.Generic;

using Framework;
public class ShopLayout: NetProtocol 
{
    public string activityId;
    public string Id;
    public string margin;
    public string background;
    public string grid;
    public List<RowBlock> rows = new List<RowBlock>();
    public override void ReadFromNet(NetStream reader)
    {
        // Clearing first means a second read replaces the earlier rows instead of adding to them.
        rows.Clear();
        activityId = reader.ReadString16();
        Id = reader.ReadString16();
        margin = reader.ReadString16();
        grid = reader.ReadString16();

        int rowCount = reader.ReadInt32();
        for (int i = 0; i < rowCount; i++)
        {
            RowBlock rb = new RowBlock();
            rb.ReadFromNet(reader);
            rows.Add(rb);
        }
    }
}
