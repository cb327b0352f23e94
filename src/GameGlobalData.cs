using GameFrameWork;
using SLua;

/// <summary>
/// The game's way into Lua's data: calls a function of a global Lua table, and reads a global by
/// its dotted path, in the Lua that initLuaData took.
/// </summary>
public class GameGlobalData
{
    public static readonly GameGlobalData instance = new GameGlobalData();

    /// <summary>Set once the game has first started; a restart keeps it.</summary>
    public bool isInitGame;

    private LuaSvr _luaSvr;

    /// <summary>Takes the running Lua as the one callLuaFun and getLuaData read; until then they give null.</summary>
    public void initLuaData()
    {
        _luaSvr = LuaManager.luaSvr;
    }

    /// <summary>Calls module.funName with the arguments and gives back its first result; null when there is no such function.</summary>
    public object callLuaFun(string module, string funName, params object[] args)
    {
        LuaFunction fun = getLuaData(module + "." + funName) as LuaFunction;
        if (fun == null)
        {
            LogManager.instance.LogWarning("Lua function not found: " + module + "." + funName);
            return null;
        }
        return fun.call(args);
    }

    /// <summary>The Lua value at the dotted path ("CityData.isMove"): numbers as double, tables as LuaTable.</summary>
    public object getLuaData(string path)
    {
        return _luaSvr != null && _luaSvr == LuaManager.luaSvr ? _luaSvr.luaState[path] : null;
    }
}
