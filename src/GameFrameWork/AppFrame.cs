using System.Collections.Generic;
using GameFrameWork.MelneVel;

namespace GameFrameWork
{
	/// <summary>
	/// Carries instructions between the command modules and the server: each module registers a
	/// sender and a receiver for each of its commands. A request goes through its sender to the
	/// connection; a reply goes to its receiver.
	/// </summary>
	public class AppFrame
	{
		public delegate void SendHandler(Instruction instruction);

		public static readonly AppFrame instance = new AppFrame();
		private readonly Dictionary<string, SendHandler> _senders = new Dictionary<string, SendHandler>();
		private readonly Dictionary<string, SendHandler> _receivers = new Dictionary<string, SendHandler>();

		/// <summary>Forgets every registered handler, for a new start of the game.</summary>
		public void InitGame()
		{
			_senders.Clear();
			_receivers.Clear();
		}

		public void RegisterSender(int moduleId, int cmd, SendHandler handler)
		{
			_senders[moduleId + "_" + cmd] = handler;
		}

		public void RegisterReceiver(int moduleId, int cmd, SendHandler handler)
		{
			_receivers[moduleId + "_" + cmd] = handler;
		}

		/// <summary>Builds the instruction of a request, hands it to its sender and sends it to the server.</summary>
		public void SimpleInstrSend(int moduleId, int cmd, object data, object clientData, bool showLoading, int duration)
		{
			Instruction instruction = new Instruction(moduleId, cmd, data, "1", 0, clientData, showLoading, duration, string.Empty);
			SendHandler sender;
			if (_senders.TryGetValue(moduleId + "_" + cmd, out sender))
			{
				sender(instruction);
			}
			SocketConnection.instance.SendMsg(instruction);
		}

		/// <summary>Hands a reply from the server to the receiver of its command.</summary>
		public void SendSocketInstruction(Instruction instruction)
		{
			SendHandler receiver;
			if (_receivers.TryGetValue(instruction.moduleId + "_" + instruction.cmd, out receiver))
			{
				receiver(instruction);
			}
			else
			{
				LogManager.instance.LogWarning("No receiver for command " + instruction.moduleId + "_" + instruction.cmd);
			}
		}
	}
}
