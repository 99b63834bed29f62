namespace TransportStructLib.Response
{
	/// <summary>
	/// The module ids of the server's replies.
	/// </summary>
	public static class MessageConstant
	{
		public const int MUDEL_USERINFO = 1;
		public const int MOUDLE_VIP = 2;
		public const int MOUDLE_WORLDINFO = 3;
	}
}
