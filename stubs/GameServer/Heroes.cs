// Part of the game's server stand-in: the hero (the player's commander): its name (request 57), its head picture
// (request 58) and its skills (learn 48, reset a tree 47), with the push of the hero's skills (10048) that the
// client's HeroNet.ReadRoleSkills reads. The skill table mirrors the client's Tech rows of the hero skill trees.
// Also the skill collection (the client's LTSkillManager: ArmySkill rows): the push of every collected skill at login
// (10119, LTSkillProto.ReceiveMoudle_AllSkill), and the study of a skill from skill fragments (240), answered by the
// push of that skill (10120) and of the fragments used (Items.PushItems).
using System.Collections.Generic;
using NetLibrary.src;

namespace GameServer
{
    /// <summary>
    /// A hero skill as the server knows it: its tree (the client's SkillType: 5 army, 6 city), its highest level
    /// and the skill that must be at its highest level first ("" for none).
    /// </summary>
    public class HeroSkillRule
    {
        public string id;
        public byte tree;
        public int maxPoints;
        public string preceding;

        public HeroSkillRule(string id, byte tree, int maxPoints, string preceding)
        {
            this.id = id;
            this.tree = tree;
            this.maxPoints = maxPoints;
            this.preceding = preceding;
        }
    }

    public static class Heroes
    {
        public const int CS_RENAME = 57;
        public const int CS_SKILL_RESET = 47;
        public const int CS_SKILL_LEARN = 48;
        public const int CS_IMAGE_CHANGE = 58;
        public const int SC_ROLE_SKILLS = 10048;

        // What a new player starts with, and the price of a rename (the client's Shop row shop_modify_userName).
        public const int startSkillPoints = 3;
        public const int renameGold = 200;
        public const int nameMinLength = 4;
        public const int nameMaxLength = 12;
        // The head pictures (the client's Heroicon rows 1..headCount).
        public const int headCount = 4;

        public const byte treeArmy = 5;
        public const byte treeCity = 6;
        // the client's SkillState.effecting
        public const byte stateEffecting = 2;

        public static List<HeroSkillRule> skills = new List<HeroSkillRule>
        {
            new HeroSkillRule("heroSkill_army_1", treeArmy, 3, ""),
            new HeroSkillRule("heroSkill_army_2", treeArmy, 3, "heroSkill_army_1"),
            new HeroSkillRule("heroSkill_city_1", treeCity, 3, ""),
            new HeroSkillRule("heroSkill_city_2", treeCity, 1, ""),
        };

        // The skills used from the HUD (the client's Tech rows of techTreeID 2): skill id -> seconds it takes effect.
        public const int CS_SKILL_USE = 315;
        public static Dictionary<string, long> activeSkills = new Dictionary<string, long>
        {
            { "heroSkill_city_2", 600 },
        };

        /// <summary>
        /// Request 315 (the client's GameMsg.Req_SkillOperate): String16 skill id. A learned HUD skill takes effect
        /// for its time (state effecting, with its timer); it can't be used again until then.
        /// Reply: Byte result (0 ok, 1 not learned, 2 still in effect, 3 not a HUD skill); on success the push of the
        /// hero's skills comes first.
        /// </summary>
        public static void OnSkillUse(Session s, ProtocolStream r)
        {
            string skillId = r.ReadString16();
            Player p = s.player;
            long now = Players.Now();
            EndSkillTimers(p, now);
            byte result = 0;
            if (!activeSkills.ContainsKey(skillId))
            {
                result = 3;
            }
            else if (Level(p, skillId) <= 0)
            {
                result = 1;
            }
            else if (p.roleSkillTimers.ContainsKey(skillId))
            {
                result = 2;
            }
            if (result == 0)
            {
                p.roleSkillTimers[skillId] = new TimerState(skillId, now, activeSkills[skillId]);
                PushRoleSkills(s, p);
            }
            Program.Log("skill use " + p.id + " " + skillId + ": " + result);
            s.Reply(CS_SKILL_USE, (w) => w.WriteByte(result));
        }

        static void EndSkillTimers(Player p, long now)
        {
            List<string> ended = new List<string>();
            foreach (KeyValuePair<string, TimerState> pair in p.roleSkillTimers)
            {
                if (pair.Value.start + pair.Value.last <= now)
                {
                    ended.Add(pair.Key);
                }
            }
            foreach (string id in ended)
            {
                p.roleSkillTimers.Remove(id);
            }
        }

        public const int CS_SKILL_STUDY = 240;
        public const int SC_ALL_ARMY_SKILLS = 10119;
        public const int SC_ONE_ARMY_SKILL = 10120;
        // the client's ZaldeVexConst.ItemType.fragment
        public const byte itemTypeFragment = 6;

        // The skills of the collection (the client's ArmySkill rows): skill id -> fragments that activate it.
        public static Dictionary<string, int> armySkillFragments = new Dictionary<string, int>
        {
            { "armySkill_1", 10 },
            { "armySkill_2", 20 },
        };

        /// <summary>
        /// After the login reply: the hero's skills and the skill collection.
        /// </summary>
        public static void AfterLogin(Session s, Player p)
        {
            PushRoleSkills(s, p);
            s.Push(SC_ALL_ARMY_SKILLS, (w) =>
            {
                w.WriteInt32(armySkillFragments.Count);
                foreach (string id in armySkillFragments.Keys)
                {
                    WriteArmySkill(w, p, id);
                }
            });
        }

        /// <summary>
        /// Mirrors LTSkillProto.ReceiveMoudle_OneSkill: String16 skill id, then MireViaSkill.ReadFromNet:
        /// Bool active, Int32 fragments put in, Int32 fragments needed.
        /// </summary>
        static void WriteArmySkill(ProtocolStream w, Player p, string id)
        {
            int studied;
            p.armySkillStudy.TryGetValue(id, out studied);
            w.WriteString16(id);
            w.WriteBool(studied >= armySkillFragments[id]);
            w.WriteInt32(studied);
            w.WriteInt32(armySkillFragments[id]);
        }

        /// <summary>
        /// Request 240: String16 skill id, Int32 count of packs, each String16 fragment item id, Int32 count.
        /// Puts the fragments held (up to what the skill still needs) into the skill; the skill is active once it has all.
        /// Reply: nothing (LTSkillProto.ReceiveInstruction_ActiveSkill reads nothing); pushes of the skill and the fragments.
        /// </summary>
        public static void OnSkillStudy(Session s, ProtocolStream r)
        {
            string skillId = r.ReadString16();
            int packs = r.ReadInt32();
            Player p = s.player;
            List<ItemState> changed = new List<ItemState>();
            for (int i = 0; i < packs; i++)
            {
                string fragmentId = r.ReadString16();
                int count = r.ReadInt32();
                ItemState item = Items.Find(p, fragmentId);
                if (!armySkillFragments.ContainsKey(skillId) || item == null || item.itemType != itemTypeFragment || count <= 0)
                {
                    continue;
                }
                int studied;
                p.armySkillStudy.TryGetValue(skillId, out studied);
                int used = (int)System.Math.Min(System.Math.Min(count, item.count), armySkillFragments[skillId] - studied);
                if (used <= 0)
                {
                    continue;
                }
                p.armySkillStudy[skillId] = studied + used;
                item.count -= used;
                if (item.count <= 0)
                {
                    item.count = 0;
                    p.items.Remove(item);
                }
                changed.Add(item);
            }
            Program.Log("skill study " + p.id + " " + skillId + ": " + changed.Count + " packs used");
            if (changed.Count > 0)
            {
                Items.PushItems(s, changed);
                s.Push(SC_ONE_ARMY_SKILL, (w) => WriteArmySkill(w, p, skillId));
            }
            s.Reply(CS_SKILL_STUDY, (w) => { });
        }

        static HeroSkillRule FindSkill(string id)
        {
            foreach (HeroSkillRule rule in skills)
            {
                if (rule.id == id)
                {
                    return rule;
                }
            }
            return null;
        }

        /// <summary>
        /// Request 57: Int32 type (0 only checks the name, 1 renames), String16 name.
        /// Reply: Byte result (0 ok, 1 name taken, 2 name not allowed, 3 too little gold), Int32 type;
        /// when a rename is done: String16 the new name, Int32 the gold left.
        /// </summary>
        public static void OnRename(Session s, ProtocolStream r)
        {
            int type = r.ReadInt32();
            string name = r.ReadString16();
            Player p = s.player;
            byte result = 0;
            if (name == null || name.Trim().Length < nameMinLength || name.Length > nameMaxLength)
            {
                result = 2;
            }
            else if (NameTaken(p, name))
            {
                result = 1;
            }
            else if (type == 1 && p.money < renameGold)
            {
                result = 3;
            }
            if (result == 0 && type == 1)
            {
                p.money -= renameGold;
                p.name = name;
            }
            Program.Log("rename " + p.id + " (" + type + ") to " + name + ": " + result);
            s.Reply(CS_RENAME, (w) =>
            {
                w.WriteByte(result);
                w.WriteInt32(type);
                if (result == 0 && type == 1)
                {
                    w.WriteString16(p.name);
                    w.WriteInt32(p.money);
                }
            });
        }

        // A name is taken when a player of the server has it (the player himself too: a rename to the same name is refused).
        static bool NameTaken(Player self, string name)
        {
            foreach (Player other in Players.players)
            {
                if (other.serverId == self.serverId && string.Equals(other.name, name, System.StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Request 58: Int32 type, String16 head id (a Heroicon id). Reply: Byte result (0 ok, 1 no such head).
        /// </summary>
        public static void OnChangeHead(Session s, ProtocolStream r)
        {
            r.ReadInt32();
            string head = r.ReadString16();
            byte id;
            byte result = 1;
            if (byte.TryParse(head, out id) && id >= 1 && id <= headCount)
            {
                s.player.iconType = 0;
                s.player.iconId = id;
                result = 0;
            }
            Program.Log("head " + s.player.id + " to " + head + ": " + result);
            s.Reply(CS_IMAGE_CHANGE, (w) => w.WriteByte(result));
        }

        /// <summary>
        /// Request 48: String16 skill id, Int32 type. Raises the skill a level for a skill point.
        /// Reply: Byte result (0 ok, 1 no skill point, 2 locked, 3 at its highest level, 4 no such skill);
        /// on success the push of the hero's skills comes first.
        /// </summary>
        public static void OnSkillLearn(Session s, ProtocolStream r)
        {
            string skillId = r.ReadString16();
            r.ReadInt32();
            Player p = s.player;
            HeroSkillRule rule = FindSkill(skillId);
            byte result = 0;
            if (rule == null)
            {
                result = 4;
            }
            else if (p.skillPoints <= 0)
            {
                result = 1;
            }
            else if (rule.preceding != "" && Level(p, rule.preceding) < FindSkill(rule.preceding).maxPoints)
            {
                result = 2;
            }
            else if (Level(p, skillId) >= rule.maxPoints)
            {
                result = 3;
            }
            if (result == 0)
            {
                p.roleSkills[skillId] = Level(p, skillId) + 1;
                p.skillPoints--;
                PushRoleSkills(s, p);
            }
            Program.Log("skill learn " + p.id + " " + skillId + ": " + result);
            s.Reply(CS_SKILL_LEARN, (w) => w.WriteByte(result));
        }

        /// <summary>
        /// Request 47: Int32 tree (5 army, 6 city). Forgets the tree's skills and gives their points back.
        /// Reply: Byte result (0 ok, 1 nothing to reset); on success the push of the hero's skills comes first.
        /// </summary>
        public static void OnSkillReset(Session s, ProtocolStream r)
        {
            int tree = r.ReadInt32();
            Player p = s.player;
            int points = 0;
            foreach (HeroSkillRule rule in skills)
            {
                if (rule.tree == tree && p.roleSkills.ContainsKey(rule.id))
                {
                    points += p.roleSkills[rule.id];
                    p.roleSkills.Remove(rule.id);
                }
            }
            byte result = points > 0 ? (byte)0 : (byte)1;
            if (result == 0)
            {
                p.skillPoints += points;
                PushRoleSkills(s, p);
            }
            Program.Log("skill reset " + p.id + " tree " + tree + ": " + points + " points back");
            s.Reply(CS_SKILL_RESET, (w) => w.WriteByte(result));
        }

        static int Level(Player p, string skillId)
        {
            int level;
            return p.roleSkills.TryGetValue(skillId, out level) ? level : 0;
        }

        /// <summary>
        /// Push 10048, as TransRoleSkillInfo then the points left: Int32 count, each skill (String16 id, Int32 level,
        /// Byte tree, Byte state 0 = normal or 2 = in effect, then its timer as BuildingTimer reads it); Int32 count, each tree (Byte tree, Int32 points spent in it);
        /// Int32 skill points left.
        /// </summary>
        public static void PushRoleSkills(Session s, Player p)
        {
            long now = Players.Now();
            EndSkillTimers(p, now);
            s.Push(SC_ROLE_SKILLS, (w) =>
            {
                w.WriteInt32(p.roleSkills.Count);
                Dictionary<byte, int> spent = new Dictionary<byte, int>();
                spent[treeArmy] = 0;
                spent[treeCity] = 0;
                foreach (KeyValuePair<string, int> pair in p.roleSkills)
                {
                    HeroSkillRule rule = FindSkill(pair.Key);
                    w.WriteString16(pair.Key);
                    w.WriteInt32(pair.Value);
                    w.WriteByte(rule.tree);
                    TimerState timer;
                    if (p.roleSkillTimers.TryGetValue(pair.Key, out timer))
                    {
                        w.WriteByte(stateEffecting);
                        Login.WriteBuildingTimer(w, timer, now);
                    }
                    else
                    {
                        w.WriteByte(0);
                    }
                    spent[rule.tree] += pair.Value;
                }
                w.WriteInt32(spent.Count);
                foreach (KeyValuePair<byte, int> pair in spent)
                {
                    w.WriteByte(pair.Key);
                    w.WriteInt32(pair.Value);
                }
                w.WriteInt32(p.skillPoints);
            });
        }
    }
}
