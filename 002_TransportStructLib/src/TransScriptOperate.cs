/*
 * Sends one script command as the Int32 value of OperateType, so ReLoad is 0, Start 1, Stop 2 and
 * ReStart 3; reordering the enum changes the wire values.
 */
namespace TransportStructLib
{
	public class TransScriptOperate
	{
		public enum OperateType
		{
			ReLoad,
			Start,
			Stop,
			ReStart
		}

		public OperateType operateType = OperateType.ReLoad;
		public void Serialize(NetLibrary.src.ProtocolStream writer)
		{
			writer.WriteInt32((int)operateType);
		}

		public void DeSerialize(NetLibrary.src.ProtocolStream reader)
		{
			operateType = (TransScriptOperate.OperateType)reader.ReadInt32();
		}
	}
}
