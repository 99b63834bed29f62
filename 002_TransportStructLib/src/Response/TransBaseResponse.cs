namespace TransportStructLib.Response
{
	/// <summary>
	/// A reply of the server: its module's message id, and how it reads itself.
	/// </summary>
	public abstract class TransBaseResponse
	{
		public abstract int GetMessageId();

		public abstract void DeSerialize(NetLibrary.src.ProtocolStream reader);
	}
}
