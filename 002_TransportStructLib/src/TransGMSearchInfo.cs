/*
 * Flat record whose Serialize and DeSerialize move four numbers in one fixed order: instanceId,
 * unionId, uid, then time. Changing the order in one method without the other shifts every later
 * field.
 */
namespace TransportStructLib
{
	public class TransGMSearchInfo
	{
		public int instanceId;
		public long unionId;
		public long uid;
		public int time;

		public void Serialize(NetLibrary.src.ProtocolStream writer)
		{
			writer.WriteInt32(instanceId);
			writer.WriteInt64(unionId);
			writer.WriteInt64(uid);
			writer.WriteInt32(time);
		}

		public void DeSerialize(NetLibrary.src.ProtocolStream reader)
		{
			instanceId = reader.ReadInt32();
			unionId = reader.ReadInt64();
			uid = reader.ReadInt64();
			time = reader.ReadInt32();
		}
	}
}
