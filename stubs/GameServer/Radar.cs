// Part of the game's server stand-in: the radar. A march of another player on its way to a player's city (type
// GOTOFIGHT, its target the city's position) goes to that player with his own marches (Marches.SC_MY_MARCHES): the
// client's WorldExpeditionTroop.ReadMyInfluencedExpeditionTroops lists it for the radar (ViewRadarLogic) and the HUD's warning.
using System.Collections.Generic;

namespace GameServer
{
    public static class Radar
    {
        /// <summary>
        /// Adds to the marches pushed to a player those of other players on their way to one of his cities, and their owners.
        /// </summary>
        public static void AddIncoming(Player p, List<MarchState> list, List<Player> owners)
        {
            foreach (KeyValuePair<long, List<MarchState>> pair in Marches.marches)
            {
                Player owner = Players.FindPlayer(pair.Key);
                if (owner == null || owner == p)
                {
                    continue;
                }
                foreach (MarchState m in pair.Value)
                {
                    if (m.type == "GOTOFIGHT" && p.cities.Exists(c => c.position == m.target))
                    {
                        list.Add(m);
                        owners.Add(owner);
                    }
                }
            }
        }

        /// <summary>
        /// A march of the owner left for, or turned away from, these positions: another player whose city is there gets
        /// his marches again, when online.
        /// </summary>
        public static void OnMarchMoved(Player owner, params int[] positions)
        {
            foreach (int position in positions)
            {
                Player aim = Players.players.Find(o => o != owner && o.cities.Exists(c => c.position == position));
                Session session = aim == null ? null : Chat.online.Find(o => o.player == aim);
                if (session != null)
                {
                    Marches.PushMarches(session, aim);
                }
            }
        }
    }
}
