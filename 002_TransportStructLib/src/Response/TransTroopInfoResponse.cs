/*
 * Response carrying a single TransWorldTroopInfo payload: GetMessageId reports its module constant
 * and DeSerialize fills the preallocated troopInfo straight from the stream.
 */
namespace TransportStructLib.Response
{
	public class TransTroopInfoResponse:TransBaseResponse
	{
		public TransWorldTroopInfo troopInfo = new TransWorldTroopInfo();

        public override int GetMessageId()
        {
            return MessageConstant.MOUDLE_WORLDINFO;
        }
        public override void DeSerialize(NetLibrary.src.ProtocolStream reader)
        {
            troopInfo.DeSerialize(reader);
        }
	}
}
