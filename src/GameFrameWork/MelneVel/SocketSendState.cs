namespace GameFrameWork.MelneVel
{
	/// <summary>One frame on its way to the server: the request, its send number and its bytes.</summary>
	public class SocketSendState
	{
		public Request request;
		public int sendSn;
		public SocketStream bytes;

		public SocketSendState(Request request, int sendSn)
		{
			this.request = request;
			this.sendSn = sendSn;
		}
	}
}
