namespace GameFrameWork
{
	/// <summary>
	/// A command module: the commands of one module id, registered with AppFrame through the
	/// module's default send and receive handlers.
	/// </summary>
	public abstract class CommandBase
	{
		protected int _moduleId;
		protected AppFrame.SendHandler _defaultSendHandler;
		protected AppFrame.SendHandler _defaultReceiveHandler;

		protected CommandBase(int moduleId)
		{
			_moduleId = moduleId;
			_defaultSendHandler = DefaultSendHandler;
			_defaultReceiveHandler = DefaultReceiveHandler;
		}

		protected abstract void RegisterHandler(int cmd, AppFrame.SendHandler receiveHandler, string logTxt = null, AppFrame.SendHandler sendHandler = null);

		protected abstract void DefaultSendHandler(Instruction instruction);

		protected abstract void DefaultReceiveHandler(Instruction instruction);
	}
}
