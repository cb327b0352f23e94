/*
 * Client-side data that a sent request carries over to its matching response.
 */
namespace GameFrameWork.MelneVel
{
	public class SocketClientVO 
	{
		public object clientData;
		public bool isShowLoading;
		public int duration;
		public double clientSendTime;	//客户端发送消息的时间
	}
}
