using System.Collections.Generic;

namespace GameFrameWork.MelneVel
{
	/// <summary>
	/// Reuses Response objects: the reader thread takes them and the main thread gives them back,
	/// so every call locks.
	/// </summary>
	public class SocketResponsePool
	{
		public static readonly SocketResponsePool instance = new SocketResponsePool();
		private readonly Stack<Response> _pool = new Stack<Response>();

		public Response GetVO()
		{
			lock (_pool)
			{
				return _pool.Count > 0 ? _pool.Pop() : new Response();
			}
		}

		/// <summary>
		/// Takes a response back once it is dispatched. One with an error state may still be held by
		/// the queued ProtocolEvent that reports it, so it is left to that event.
		/// </summary>
		public void AddVO(Response vo)
		{
			if (!vo.isPool || vo.stateCode != 0)
			{
				return;
			}
			vo.Dispose();
			lock (_pool)
			{
				_pool.Push(vo);
			}
		}
	}
}
