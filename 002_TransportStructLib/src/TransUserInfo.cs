/*
 * Holds a player's profile, currencies, avatar and limits, exchanged as one flat record. Serialize
 * and DeSerialize use a fixed order that differs from the declaration order: userName goes after
 * stamina, and maxMarchCountBasic comes last, after isVirgin. Only accoutName is swapped for an
 * empty string when null before writing.
 */
using NetLibrary.src;
namespace TransportStructLib
{
    public class TransUserInfo
    {
        #region values
        /// <summary>
        /// 角色名称
        /// </summary>
        public string accoutName = string.Empty;
        /// <summary>
        /// 用户名
        /// </summary>
        public string userName = string.Empty;
        /// <summary>
        /// 玩家唯一id
        /// </summary>
        public long joyId;
        /// <summary>
        /// 国家Id
        /// </summary>
        public long countryId;
        /// <summary>
        /// 盟id
        /// </summary>
        public long unionId;
        /// <summary>
        /// 玩家等级
        /// </summary>
        public int userLevel;
        /// <summary>
        /// 玩家战力
        /// </summary>
        public long fightingForce;
        /// <summary>
        /// 玩家经验
        /// </summary>
        public long userExperience;
        /// <summary>
        /// 能量值
        /// </summary>
        public short stamina;
        /// <summary>
        /// 玩家 性别
        /// </summary>
        public byte userGender;
        /// <summary>
        /// 玩家母币
        /// </summary>
        public int money;
        /// <summary>
        /// 氪石
        /// </summary>
        public int krypton;

        /// <summary>
        /// 游戏币
        /// </summary>
        public int gem;
        /// <summary>
        /// 铜币
        /// </summary>
        public int copper;
        /// <summary>
        /// 银币
        /// </summary>
        public int silver;

        /// <summary>
        /// 总道具槽位数
        /// </summary>
        public int itemSize;
        /// <summary>
        /// 玩家头像类型
        /// </summary>
        public byte iconType;
        /// <summary>
        /// 玩家头像编号
        /// </summary>
        public byte iconId;
        /// <summary>
        /// 玩家头像名称
        /// </summary>
        public string iconName = string.Empty;

        /// <summary>
        /// 母币验证token
        /// </summary>
        public string token = string.Empty;

        /// <summary>
        /// 母币充值信息
        /// </summary>
        public string regData = string.Empty;

        /// <summary>
        /// 最大补给队列 
        /// </summary>
        public int maxMarchCountBasic = 0;

        /// <summary>
        /// 最大远征队列
        /// </summary>
        public int maxExpeditionQueueCount;
        /// <summary>
        /// 剩余技能点
        /// </summary>
        public int leftSkillPoints;
        /// <summary>
        /// 是否新手
        /// </summary>
        public bool isVirgin;
        #endregion


        /// <summary>
        /// Any change to this sequence must be made identically in DeSerialize, since no field
        /// carries a name or tag.
        /// </summary>
        public void Serialize(ProtocolStream writer)
        {
            // A null name becomes an empty string here, while the other strings are written as
            // they are.
            writer.WriteString16(this.accoutName == null ? string.Empty : this.accoutName);
            writer.WriteInt64(this.joyId);
            writer.WriteInt64(this.countryId);
            writer.WriteInt64(this.unionId);
            writer.WriteInt32(this.userLevel);
            writer.WriteInt64(this.fightingForce);
            writer.WriteInt64(this.userExperience);
            // stamina is a short written as Int16, and gender, icon type and icon id each take a
            // single byte.
            writer.WriteInt16(this.stamina);
            // Placed after stamina on the wire, though declared second among the fields.
            writer.WriteString16(this.userName);
            writer.WriteByte(this.userGender);
            writer.WriteInt32(this.money);
            writer.WriteInt32(this.krypton);
            writer.WriteInt32(this.gem);
            writer.WriteInt32(this.copper);
            writer.WriteInt32(this.silver);
            writer.WriteInt32(this.itemSize);
            writer.WriteByte(this.iconType);
            writer.WriteByte(this.iconId);
            writer.WriteString16(this.iconName);
            writer.WriteString16(this.token);
            writer.WriteString16(this.regData);
            // The expedition and skill-point counts and isVirgin come before maxMarchCountBasic,
            // which is written last.
            writer.WriteInt32(this.maxExpeditionQueueCount);
            writer.WriteInt32(this.leftSkillPoints);
            writer.WriteBool(this.isVirgin);
            // Starts at 0 and is sent even when never set.
            writer.WriteInt32(this.maxMarchCountBasic);
        }

        /// <summary>
        /// Reads in the same order as Serialize. Every field is overwritten, including those
        /// initialised to string.Empty, so their defaults only matter before the first read.
        /// </summary>
        public void DeSerialize(ProtocolStream reader)
        {
            this.accoutName = reader.ReadString16();
            this.joyId = reader.ReadInt64();
            this.countryId = reader.ReadInt64();
            this.unionId = reader.ReadInt64();
            this.userLevel = reader.ReadInt32();
            this.fightingForce = reader.ReadInt64();
            this.userExperience = reader.ReadInt64();
            // Read as Int16 to match the short written by Serialize, while money and the four
            // currencies that follow are Int32.
            this.stamina = reader.ReadInt16();
            this.userName = reader.ReadString16();
            this.userGender = reader.ReadByte();
            this.money = reader.ReadInt32();
            this.krypton = reader.ReadInt32();
            this.gem = reader.ReadInt32();
            this.copper = reader.ReadInt32();
            this.silver = reader.ReadInt32();
            this.itemSize = reader.ReadInt32();
            this.iconType = reader.ReadByte();
            this.iconId = reader.ReadByte();
            this.iconName = reader.ReadString16();
            this.token = reader.ReadString16();
            this.regData = reader.ReadString16();
            this.maxExpeditionQueueCount = reader.ReadInt32();
            this.leftSkillPoints = reader.ReadInt32();
            this.isVirgin = reader.ReadBool();
            // Read last to match its position in Serialize.
            this.maxMarchCountBasic = reader.ReadInt32();
        }
    }
}
