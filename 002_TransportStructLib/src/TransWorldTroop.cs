/*
 * Represents one troop on the world map: a database id, x and y, back and expedition flags, the
 * player's army, a countdown timer and, for expeditions, a linked expedition group. GetState
 * classifies the troop purely from the countdown timer's type string. The expedition group appears
 * on the wire only when isExpedition is true. Both methods check that flag after the timer, so
 * their order matches.
 */
using NetLibrary;
using NetLibrary.src;

namespace TransportStructLib
{
    public class TransWorldTroop  {
        public long dataBaseId;
        public int x;
        public int y;
        public bool isBack;//是否是返回中
        public bool  isExpedition;
        public TransPlayerTroop playerArmy = new TransPlayerTroop();//逻辑部队
        public TransBuildingTimer countdownInfo = new TransBuildingTimer();  //倒计时信息
        public TransWorldExpeditionTroop linkedExpeditionQueue; //关联的远征队列
      


        public enum GarrisonInfoType{
            None,//无队列
            ZhuZha,
            ZhuFang,//驻防
            Collected,//采集
            /// <summary>
            /// The explicit 4 equals the implicit value, so Back is 5, GoOut 6, Fuben 7, JiJie 8
            /// and All 9.
            /// </summary>
            Create = 4,//召唤
            Back,//返回
			GoOut, //出征
            Fuben,//副本
            JiJie,//集结
            All//所有


        }

        public enum SortType
        {
            None, // 无排序,-->0
            Distance, // 距离排序,-->1
            StartTime, // 出发时间,-->2
        }

        public virtual GarrisonInfoType GetState()
        {
			if (this.countdownInfo.type == "MAPSTATION")
			{
				return GarrisonInfoType.ZhuZha;
			}
			else if (this.countdownInfo.type == "MAPGARRISON")
			{
				return GarrisonInfoType.ZhuFang;
			}
			else if (this.countdownInfo.type == "MAPCOLLECT")
			{
				return GarrisonInfoType.Collected;
			}
			else if (this.countdownInfo.type == "CREATE")
			{
				return GarrisonInfoType.Create;
			}
			else if (this.countdownInfo.type == "AT_ECTYPE")
			{
				return GarrisonInfoType.Fuben;
			}
			else if (this.countdownInfo.type == "MAP_MASS")
			{
				return GarrisonInfoType.JiJie;
			}
			else if (this.countdownInfo.type == "BACKCITY" || this.countdownInfo.type == "BACKFORTRESS" || this.countdownInfo.type == "BACKSPY")
			{
				return GarrisonInfoType.Back;
			}
			else if (this.countdownInfo.type != "GOTOSPY" && this.countdownInfo.type != "GOTOCOLLECT" && this.countdownInfo.type != "GOTOFIGHT" && this.countdownInfo.type != "CREATEMOVE" && this.countdownInfo.type != "CREATEPOINT" && this.countdownInfo.type != "CLEARMONSTER" && this.countdownInfo.type != "CREATEFORTRESS")
			{
				// Reached for any type outside the listed outgoing ones, including REPAIR or a
				// null type, because != also works on null.
				return GarrisonInfoType.None;
			}
			// Only the seven outgoing types, such as GOTOFIGHT or CREATEMOVE, reach this line;
			// GetState never returns All.
			return GarrisonInfoType.GoOut;
        }

        public void DeSerialize(ProtocolStream reader)
        {
                    dataBaseId = reader.ReadInt64();
                    x = reader.ReadInt32();
                    y = reader.ReadInt32();
                    isBack = reader.ReadBool();
                    isExpedition = reader.ReadBool();
                    playerArmy.DeSerialize(reader);
                    countdownInfo.DeSerialize(reader);
            if(isExpedition)
            {
                // An existing expedition object is reused. When isExpedition is false, the
                // previous link is left untouched.
                if (linkedExpeditionQueue == null)
                    linkedExpeditionQueue = new TransWorldExpeditionTroop();
                linkedExpeditionQueue.DeSerialize(reader);
            }
        }

        public void Serialize(ProtocolStream writer)
        {
                writer.WriteInt64(dataBaseId);
                writer.WriteInt32(x);
                writer.WriteInt32(y);
                writer.WriteBool(isBack);
                 writer.WriteBool(isExpedition);
                playerArmy.Serialize(writer);
                countdownInfo.Serialize(writer);
            if (isExpedition)
            {
                // linkedExpeditionQueue must be set whenever isExpedition is true, or this call
                // throws a NullReferenceException.
                linkedExpeditionQueue.Serialize(writer);
            }

        }
    }
}
