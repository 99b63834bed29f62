/*
 * Keeps the player's bookmarked map tiles in a static dictionary keyed by packed tile position.
 * Local adds and removes edit that dictionary directly, and RequestAddingFavoriteCoord sends an
 * add or edit request to the server. The server's list handler rebuilds the dictionary from the
 * payload but keeps local OWNER-type entries, then raises a change notification. Because
 * requestType is static and written into every request, it must be set to ADD or EDIT before
 * sending.
 */
using UnityEngine;
using System.Collections.Generic;
using Framework;

public class FavoriteCoordinate {
    /// <summary>
    /// Shared by all requests and left unchanged between calls; it defaults to ADD.
    /// </summary>
    public static byte requestType = 0;
    //requestType values: add a favourite, or edit one
    public static class RequestTypeChoose
    {
        public const byte ADD = 0;
        public const byte EDIT = 1;
    }

    public int position;
    public string name;
    public string iconID;
    public CoordinateType type;

    /// <summary>
    /// One entry per tile, keyed by MapTool.Coordinate2Position of the tile.
    /// </summary>
    public static Dictionary<int, FavoriteCoordinate> favoriteCoordinateDic = new Dictionary<int,FavoriteCoordinate>(0);

    /// <summary>
    /// Replaces any entry for the same tile, since Add alone would throw on an existing key; the
    /// name is taken from the tile's world object.
    /// </summary>
    public static void AddFavoriteCoord(TileInfo tile, string iconID, CoordinateType coordinateType)
    {
        int position = MapTool.Coordinate2Position(tile.tilePos);
        if (favoriteCoordinateDic.ContainsKey(position))
        {
            favoriteCoordinateDic.Remove(position);
        }
        FavoriteCoordinate coor = new FavoriteCoordinate();
        coor.position = position;
        coor.name = tile.worldObject.GetName();
        coor.iconID = iconID;
        coor.type = coordinateType;
        favoriteCoordinateDic.Add(position, coor);
    }

    /// <summary>
    /// Does nothing when the position has no entry.
    /// </summary>
    public static void Remove(int position)
    {
        if (favoriteCoordinateDic.ContainsKey(position))
        {
            favoriteCoordinateDic.Remove(position);
        }
    }

    /// <summary>
    /// Writes, in order, a leading int32 of 39, the current requestType, the position, the name,
    /// the icon id and the type byte; the completion callback does nothing.
    /// </summary>
    public static void RequestAddingFavoriteCoord(int coordinatePosition, string coordinateName, string iconID, CoordinateType coordinateType)
    {
        ANetManager.SocketGameSend((writer) =>
            {
                writer.WriteInt32(39);
                writer.WriteByte(requestType);
                writer.WriteInt32(coordinatePosition);
                writer.WriteString16(coordinateName);
                writer.WriteString16(iconID);
                writer.WriteByte((byte)coordinateType);
            }, () => { });
    }

    [Net(1, 0, 10014)]
    public static void FavoriteCoordinateHandler(NetStream reader)
    {
        Dictionary<int, FavoriteCoordinate> favoriteInServer = new Dictionary<int, FavoriteCoordinate>();
        // Entries arrive as count, then position, type byte, name and icon id for each, an order
        // that differs from the request.
        int count = reader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            FavoriteCoordinate coordinate = new FavoriteCoordinate();
            coordinate.position = reader.ReadInt32();
            coordinate.type = (CoordinateType)reader.ReadByte();
            coordinate.name = reader.ReadString16();
            coordinate.iconID = reader.ReadString16();
            favoriteInServer.Add(coordinate.position, coordinate);
        }
        // Local OWNER entries override or add to the server list, and every other local entry is
        // dropped: local {5 OWNER, 7} with server {7, 9} gives {5 local, 7 server, 9 server}.
        foreach (int position in favoriteCoordinateDic.Keys)
        {
            if (favoriteCoordinateDic[position].type == CoordinateType.OWNER)
            {
                FavoriteCoordinate favoriteCoordinate;
                favoriteInServer.TryGetValue(position, out favoriteCoordinate);
                if (favoriteCoordinate == null)
                {
                    favoriteInServer.Add(position, favoriteCoordinateDic[position]);
                }
                else
                {
                    favoriteInServer[position] = favoriteCoordinateDic[position];
                }
            }
        }
        // Swaps in the whole new dictionary before listeners are told of the change.
        favoriteCoordinateDic = favoriteInServer;

        ANotifications.OnFavoriteCoordChanged();
    }

    [Net(1, 1, 10014)]
    public static void FavoriteCoordinateHandler()
    {
        //操作回调，不做任何处理，应为有返回的server无需重复逻辑
    }
}
