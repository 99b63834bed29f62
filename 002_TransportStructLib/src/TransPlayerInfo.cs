/*
 * Holds one player's identity, union and display details and copies them to and from a
 * ProtocolStream. The wire order differs from the field declarations: position, iconType and
 * iconId come right after playerLevel, ahead of the union name, short name and union icon. fight
 * and officialName end the record. Serialize and DeSerialize must keep exactly this sequence.
 */
using NetLibrary;
using NetLibrary.src;
using TransportStructLib;

namespace TransportStructLib
{
    public class TransPlayerInfo {
        public long joyId;
        public int cityId;
        public long unionId;
        public string playerName;
        public int playerLevel;
        public string unionName;
        public string unionIcon;
        public string shortName;
        public int position;
        public int iconType;
        public string iconId;
        public int fight;
        public string officialName;

        public void DeSerialize(ProtocolStream reader)
        {
            joyId = reader.ReadInt64();
            cityId = reader.ReadInt32();
            unionId = reader.ReadInt64();
            playerName = reader.ReadString16();
            playerLevel = reader.ReadInt32();
            position = reader.ReadInt32();
            // iconType travels as one byte, so only values 0 to 255 survive; TransIconType defines
            // 0 and 1.
            iconType = reader.ReadByte();
            iconId = reader.ReadString16();
            unionName = reader.ReadString16();
            shortName = reader.ReadString16();
            unionIcon = reader.ReadString16();
            fight = reader.ReadInt32();
            officialName = reader.ReadString16();
        }

        public void Serialize(ProtocolStream writer)
        {
            writer.WriteInt64(joyId);
            writer.WriteInt32(cityId);
            writer.WriteInt64(unionId);
            writer.WriteString16(playerName);
            writer.WriteInt32(playerLevel);
            writer.WriteInt32(position);
            // Casting to byte keeps only the low eight bits of iconType.
            writer.WriteByte((byte)iconType);
            writer.WriteString16(iconId);
            writer.WriteString16(unionName);
            writer.WriteString16(shortName);
            writer.WriteString16(unionIcon);
            writer.WriteInt32(fight);
            writer.WriteString16(officialName);
        }
    }
}
