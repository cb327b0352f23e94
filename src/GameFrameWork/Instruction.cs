using GameFrameWork.MelneVel;

namespace GameFrameWork
{
	/// <summary>
	/// One command between the game and the server: the module and command, the data, and for a
	/// request the client's own values that come back with its reply.
	/// </summary>
	public class Instruction
	{
		public int moduleId;
		public int cmd;
		/// <summary>The data sent, or for a reply the value read from the server.</summary>
		public object serverData;
		public SocketClientVO socketClientVO;
		/// <summary>The payload's length in bytes, for a reply.</summary>
		public int byteLength;
		/// <summary>Whether the reply arrived while the game was in the background.</summary>
		public bool backType;
		public double clientSendTime;
		public double requestServerTime;
		public double serverDoTime;

		/// <summary>
		/// version, priority and loadingTxt come in the callers' form ("1", 0 and "") and nothing
		/// here reads them.
		/// </summary>
		public Instruction(int moduleId, int cmd, object serverData, string version, int priority,
			object clientData, bool isShowLoading, int duration, string loadingTxt)
		{
			this.moduleId = moduleId;
			this.cmd = cmd;
			this.serverData = serverData;
			socketClientVO = new SocketClientVO();
			socketClientVO.clientData = clientData;
			socketClientVO.isShowLoading = isShowLoading;
			socketClientVO.duration = duration;
			socketClientVO.clientSendTime = ServerTimeManager.instance.curTime;
		}
	}
}
