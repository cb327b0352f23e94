using System.Collections.Generic;

namespace GameFrameWork.MelneVel
{
	/// <summary>
	/// The requests sent and not yet answered, by sequence number. The main thread adds them and
	/// the reader thread removes them, so every call locks.
	/// </summary>
	public class SocketRequestManager
	{
		public static readonly SocketRequestManager instance = new SocketRequestManager();
		private readonly Dictionary<int, int[]> _requests = new Dictionary<int, int[]>();

		public void AddRequest(int sn, int dest, int cmd, int duration)
		{
			lock (_requests)
			{
				_requests[sn] = new int[] { dest, cmd, duration };
			}
		}

		/// <summary>Removes the request of sn when the reply is for its dest and cmd.</summary>
		public void RemoveRequest(int sn, int dest, int cmd)
		{
			lock (_requests)
			{
				int[] request;
				if (_requests.TryGetValue(sn, out request) && request[0] == dest && request[1] == cmd)
				{
					_requests.Remove(sn);
				}
			}
		}
	}
}
