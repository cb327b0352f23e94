using System;
using System.Net.Sockets;
using System.Threading;

namespace GameFrameWork.MelneVel
{
	/// <summary>
	/// The connection's reader: a background thread that hands every read from the socket to
	/// SocketConnection.OnResponse, and disconnects when the server closes the connection (error
	/// -1002) or a read fails (-1004). Frames are sent from the main thread.
	/// </summary>
	public class SocketThread
	{
		private const int READ_BUF_LEN = 4096;
		private Socket _socket;
		private volatile bool _destroyed;

		public void Init(Socket socket)
		{
			_socket = socket;
		}

		public void Start()
		{
			Thread thread = new Thread(Read);
			thread.IsBackground = true;
			thread.Start();
		}

		/// <summary>Writes the frame on the socket from the calling thread; a failure is sent on as SEND_ERROR.</summary>
		public void SendToSocketByMainThread(SocketSendState state)
		{
			try
			{
				_socket.Send(state.bytes.srcBuf, 0, state.bytes.Length, SocketFlags.None);
			}
			catch (SocketException e)
			{
				SocketConnection.instance.SocketSendError(e.ErrorCode);
			}
		}

		/// <summary>
		/// Ends the reader once the socket is closed. It may run on the reader's own thread, so it
		/// does not wait for it.
		/// </summary>
		public void Destroy()
		{
			_destroyed = true;
		}

		private void Read()
		{
			SocketStream stream = new SocketStream();
			stream.InitStream(READ_BUF_LEN);
			int errorId = -1002;
			try
			{
				int length;
				while (!_destroyed && (length = _socket.Receive(stream.srcBuf)) > 0)
				{
					stream.position = length;
					SocketConnection.instance.OnResponse(stream);
				}
			}
			catch (Exception e)
			{
				errorId = -1004;
				if (!_destroyed)
				{
					LogManager.instance.Log("Socket read failed: " + e.Message, "WARNING");
				}
			}
			if (!_destroyed)
			{
				SocketConnection.instance.Disconnect(true, false, errorId);
			}
		}
	}
}
