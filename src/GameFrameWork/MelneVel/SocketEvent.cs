namespace GameFrameWork.MelneVel
{
	/// <summary>
	/// A change of the connection, queued for DispatchResponse: "CONNECT", "CONNECT_FAIL",
	/// "RE_CONECT_FAIL", "DISCONNECT" or "SEND_ERROR", with the error code where there is one.
	/// </summary>
	public class SocketEvent
	{
		public const string DISCONNECT = "DISCONNECT";
		public string type;
		public int errorCodeId;

		public SocketEvent(string type)
		{
			this.type = type;
		}

		/// <summary>Whether the event tells that the connection was lost.</summary>
		public bool IsDisconnect()
		{
			return type == DISCONNECT;
		}
	}
}
