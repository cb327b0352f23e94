namespace GameFrameWork
{
    /// <summary>
    /// Placeholder for the Lua issue's LuaManager, which replaces this file: the one switch the asset
    /// loading reads.
    /// </summary>
    public class LuaManager
    {
        /// <summary>Dynamic resources download through DynamicDownManager when on.</summary>
        public static bool OPEN_DYNAMIC_DOWN = false;
    }
}
