/*
 * Serializes a level and experience pair, a list of role ids and a list of gifts. The role list
 * goes onto the wire before the gift list, even though gifts is declared first. Both lists carry
 * an Int32 count prefix. Each TransUnionGift nests a TransBuildingTimer between its state byte and
 * its item id.
 */
using System.Collections.Generic;
namespace TransportStructLib
{
	public class TransUnionGiftSet
	{
		public int level = 0;
		public int exp = 0;
		public List<TransUnionGift> gifts = new List<TransUnionGift>();
		public List<long> upgradeRewardRoles = new List<long>();//升级完成宝箱的角色列表

		public void Serialize(NetLibrary.src.ProtocolStream writer)
		{
			writer.WriteInt32(level);
			writer.WriteInt32(exp);
			// Example: level 3, exp 10, roles 7 and 8 and no gifts produce Int32 3, Int32 10,
			// Int32 2, Int64 7, Int64 8, Int32 0.
			writer.WriteInt32(upgradeRewardRoles.Count);
			for(int i = 0; i < upgradeRewardRoles.Count; ++i){
				writer.WriteInt64(upgradeRewardRoles[i]);
			}
			writer.WriteInt32(gifts.Count);
			for(int i = 0; i < gifts.Count; ++i){
				gifts[i].Serialize(writer);
			}
		}

		public void DeSerialize(NetLibrary.src.ProtocolStream reader)
		{
			level = reader.ReadInt32();
			exp = reader.ReadInt32();
			// Both lists are cleared before filling, so reading into a reused instance keeps no
			// earlier entries.
			upgradeRewardRoles.Clear();
			int count1 = reader.ReadInt32();
			for (int j = 0; j < count1; ++j) {
				upgradeRewardRoles.Add(reader.ReadInt64());
			}
			int isSerializeGifts = 1;
			if (isSerializeGifts == 1) {
				gifts.Clear();
				int count = reader.ReadInt32();
				for (int j = 0; j < count; ++j) {
					TransUnionGift unionGift = new TransUnionGift();
					unionGift.DeSerialize(reader);
					gifts.Add(unionGift);
				}
			}
		}
	}

	public class TransUnionGift
	{
		public string id;
		public byte state;
		public TransBuildingTimer timer = new TransBuildingTimer();
        public string itemId;

		public void DeSerialize(NetLibrary.src.ProtocolStream reader)
        {
            id = reader.ReadString16();
            state = reader.ReadByte();
            timer.DeSerialize(reader);
            itemId = reader.ReadString16();
        }

		public void Serialize(NetLibrary.src.ProtocolStream writer)
		{
            writer.WriteString16(id);
            writer.WriteByte(state);
            // A null timer is replaced with a fresh one, so the timer's bytes are always present
            // on the wire. DeSerialize relies on the field initializer instead.
            if (timer == null)
            {
                timer = new TransBuildingTimer();
            }
            timer.Serialize(writer);
            writer.WriteString16(itemId);
		}
	}
}
