// Part of the game's server stand-in: moving the player's city with the item Accurate_Chronosphere. After the move's
// confirmation (ViewMoveCitySureTipLogic, the module move_castle_item: ViewConfirmExpeditionLogic.Expedition()) the client
// sends the march request (16) of type Expedition_MoveCity to the picked tile; the city moves as by 180 (World.MoveCity,
// read by WorldMovingCity.OnMigrationResultReceived) and the item is spent (SC_ITEMS).
namespace GameServer
{
    public static class CityMove
    {
        public const byte EXPEDITION_MOVE_CITY = 1;
        public const string MOVE_ITEM = "Accurate_Chronosphere";
        // the 180 result when the player holds no move item
        public const byte NO_ITEM = 3;

        /// <summary>
        /// Moves the city to the target if the player holds the item and the tile is free; one item is spent.
        /// </summary>
        public static void Move(Session s, Player p, int target)
        {
            ItemState item = Items.Find(p, MOVE_ITEM);
            if (item == null)
            {
                s.Reply(World.CS_MOVE_CITY, w => w.WriteByte(NO_ITEM));
                return;
            }
            if (World.MoveCity(s, target) != 0)
            {
                return;
            }
            Items.Take(s, item, 1);
        }
    }
}
