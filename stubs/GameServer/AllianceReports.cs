// Part of the game's server stand-in: the alliances' war reports. A march of an alliance's member that takes the map's
// NPC city (Kingdom.Take) from the NPCs or from another alliance is a battle for a stronghold: each alliance in it gets a
// record of type 3 (UnionRecord UNIONBATTLE_REPORT) in its records, pushed to its members with the alliance
// (SC_UNION_RECORDS, UnionInfo.ReadUnionRecords; UnionBattleReport.LoadFromReport reads its parameters).
namespace GameServer
{
    public static class AllianceReports
    {
        public const byte RECORD_BATTLE_REPORT = 3;
        // UnionBattleReport.battleType: 0 a stronghold, 1 a player's city
        public const int BATTLE_STRONGHOLD = 0;

        /// <summary>
        /// The player's march took a stronghold (its name a Stringcontent id) from the alliance that held it (0: the NPCs).
        /// Parameters (":"): battle type, whether the attacker won, the attacker's alliance short name and name, the
        /// defender's alliance id, its short name ("---": the NPCs, whose name is a Stringcontent id) and name.
        /// </summary>
        public static void StrongholdTaken(Player p, long heldBy, string name)
        {
            Union attacker = Alliance.Find(p.unionId);
            Union defender = Alliance.Find(heldBy);
            UnionRecordState record = new UnionRecordState();
            record.type = RECORD_BATTLE_REPORT;
            record.text = "";
            record.param = BATTLE_STRONGHOLD + ":True:" + attacker.shortName + ":" + p.name + ":" + heldBy + ":"
                + (defender != null ? defender.shortName : "---") + ":" + name;
            record.time = Players.Now();
            attacker.records.Add(record);
            Alliance.PushToMembers(attacker);
            if (defender != null)
            {
                defender.records.Add(record);
                Alliance.PushToMembers(defender);
            }
            Program.Log("war report: [" + attacker.shortName + "]" + p.name + " took " + name + " from alliance " + heldBy);
        }
    }
}
