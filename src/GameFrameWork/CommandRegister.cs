namespace GameFrameWork
{
	/// <summary>Registers the game's C# command modules with AppFrame once the Lua main script runs.</summary>
	public class CommandRegister
	{
		/// <summary>
		/// The modules of this game are Lua's: each makes a GameLuaCommand and registers its own
		/// commands, so there is no C# module to register here.
		/// </summary>
		public static void Register()
		{
		}
	}
}
