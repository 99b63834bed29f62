/*
 * Holds one client account's login settings. XmlIgnore keeps order and sessionId out of XML
 * serialization, while Serialize and DeSerialize exchange only the server id, account name and
 * password over the protocol stream, in that fixed order.
 */
using NetLibrary.src;
using System.Xml.Serialization;

namespace TransportStructLib
{
    public class TransAccountConfig
    {
        public string serverId;

        public string password;

        /// <summary>
        /// 玩家帐号
        /// </summary>
        public string accountName = "未知";

        /// <summary>
        /// 玩家昵称
        /// </summary>
        public string nickName = "未知";

        public string AllianceName;

        /// <summary>
        /// 服务器上给定的序号
        /// </summary>
        [XmlIgnore]
        public int order;

        /// <summary>
        /// client分组
        /// </summary>
        public string group;

        /// <summary>
        /// 服务器端分配给登录成功的玩家
        /// </summary>
        [XmlIgnore]
        public long sessionId;

        /// <summary>
        /// Wire order is serverId, accountName, password, and DeSerialize must read in exactly this
        /// order.
        /// </summary>
        public void Serialize(ProtocolStream writer)
        {
            writer.WriteString16(serverId);
            writer.WriteString16(this.accountName);
            writer.WriteString16(this.password);
        }

        /// <summary>
        /// Only these three fields are replaced; nickName, group and the remaining fields keep
        /// their current values.
        /// </summary>
        public void DeSerialize(ProtocolStream reader)
        {
            serverId = reader.ReadString16();
            this.accountName = reader.ReadString16();
            this.password = reader.ReadString16();
        }
    }
}
