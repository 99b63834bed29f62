// Part of the game's server stand-in: the player's favourite coordinates (39, FavoriteCoordinate.RequestAddingFavoriteCoord
// and ViewMyFavoriteCoordinatesLogic's delete): add or edit one (its name, icon and kind), or remove one; each change
// pushes the whole list (10014, read by FavoriteCoordinate.FavoriteCoordinateHandler).
using System.Collections.Generic;
using NetLibrary.src;

namespace GameServer
{
    public class FavoriteState
    {
        public int position;
        public byte type;
        public string name;
        public string iconId;
    }

    public static class Favorites
    {
        public const int CS_FAVORITE = 39;
        public const int SC_FAVORITES = 10014;
        // the request's kinds: add, edit, remove
        public const byte ADD = 0;
        public const byte EDIT = 1;
        public const byte REMOVE = 2;

        // player id -> favourites, in the order they were added
        public static Dictionary<long, List<FavoriteState>> favorites = new Dictionary<long, List<FavoriteState>>();

        /// <summary>
        /// 39: kind (byte), position; to add or edit: name, icon id (String16), the kind of coordinate (byte).
        /// A name must not be empty; an edit or a removal needs the position to be a favourite.
        /// </summary>
        public static void OnFavorite(Session s, ProtocolStream r)
        {
            byte kind = r.ReadByte();
            int position = r.ReadInt32();
            lock (Players.sync)
            {
                List<FavoriteState> list;
                if (!favorites.TryGetValue(s.player.id, out list))
                {
                    list = new List<FavoriteState>();
                    favorites[s.player.id] = list;
                }
                FavoriteState old = list.Find(f => f.position == position);
                if (kind == REMOVE)
                {
                    list.Remove(old);
                }
                else
                {
                    string name = r.ReadString16();
                    string iconId = r.ReadString16();
                    byte type = r.ReadByte();
                    if (name == "" || (kind == EDIT && old == null))
                    {
                        return;
                    }
                    if (old == null)
                    {
                        old = new FavoriteState();
                        old.position = position;
                        list.Add(old);
                    }
                    old.name = name;
                    old.iconId = iconId;
                    old.type = type;
                }
                List<FavoriteState> copy = new List<FavoriteState>(list);
                s.Push(SC_FAVORITES, w =>
                {
                    w.WriteInt32(copy.Count);
                    foreach (FavoriteState f in copy)
                    {
                        w.WriteInt32(f.position);
                        w.WriteByte(f.type);
                        w.WriteString16(f.name);
                        w.WriteString16(f.iconId ?? "");
                    }
                });
            }
        }
    }
}
