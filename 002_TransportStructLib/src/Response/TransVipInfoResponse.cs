/*
 * Response carrying a single TransVipInfo payload: GetMessageId reports its module constant and
 * DeSerialize reads the whole body into the preallocated vipInfo.
 */
namespace TransportStructLib.Response
{    
	public class TransVipInfoResponse : TransBaseResponse
    {
		public TransVipInfo vipInfo = new TransVipInfo();

        public override int GetMessageId()
        {
            return MessageConstant.MOUDLE_VIP;
        }
        public override void DeSerialize(NetLibrary.src.ProtocolStream reader)
        {
            vipInfo.DeSerialize(reader);
        }
	}
}
