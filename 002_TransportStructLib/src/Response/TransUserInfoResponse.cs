/*
 * Response carrying a single TransUserInfo payload: GetMessageId reports its module constant and
 * DeSerialize reads the whole body into the preallocated userInfo.
 */
namespace TransportStructLib.Response
{
	public class TransUserInfoResponse:TransBaseResponse
	{
		public TransUserInfo userInfo = new TransUserInfo();

        public override int GetMessageId()
        {
            return MessageConstant.MUDEL_USERINFO;
        }
        public override void DeSerialize(NetLibrary.src.ProtocolStream reader)
        {
           userInfo.DeSerialize(reader);
        }
	}
}
