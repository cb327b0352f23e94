/*
 * Adapts a Lua table to the SceneBase lifecycle. Each override runs the base method first, then
 * calls the table's function of the same name with the table as self and isSameScene. A null table
 * leaves only the base behaviour.
 */
using SLua;

public class LuaScene : SceneBase
{
    public LuaScene(LuaTable tabel,string name): base(name)
    {
        luatable = tabel;
        if (tabel != null)
        {
            // Update and FixedUpdate are read only once, here, so changing them on the table later
            // has no effect; the lifecycle functions are read on each call.
            _luaUpdateFun = (LuaFunction)luatable["Update"];
            _luaFixUpdateFun = (LuaFunction)luatable["FixedUpdate"];
        }
    }

    private LuaFunction _luaUpdateFun;
    private LuaFunction _luaFixUpdateFun;
    public LuaTable luatable;

    override public void BeforeInit(bool isSameScene)
    {
        base.BeforeInit(isSameScene);
        if (luatable == null)
            return;
        LuaFunction luaTableFun = (LuaFunction)luatable["BeforeInit"];
        if (luaTableFun == null)
         return;
        luaTableFun.call(luatable, isSameScene);
    }

    override public void Init(bool isSameScene)
    {
        base.Init(isSameScene);
        if (luatable == null)
            return;

        // Init registers the cached per-frame functions with LuaManager and BeforeDispose removes
        // them by table, so they run only between those two calls.
        if (_luaUpdateFun != null)
            GameFrameWork.LuaManager.addLuaUpdate.call(_luaUpdateFun, luatable);

        if (_luaFixUpdateFun != null)
            GameFrameWork.LuaManager.addLuaFixedUpdate.call(_luaFixUpdateFun, luatable);


        LuaFunction luaTableFun = (LuaFunction)luatable["Init"];
        if (luaTableFun == null)
            return;
        luaTableFun.call(luatable, isSameScene);
    }

    override public void BeforeDispose(bool isSameScene)
    {
        base.BeforeDispose(isSameScene);
        if (luatable == null)
            return;
        if (_luaUpdateFun != null)
            GameFrameWork.LuaManager.removeLuaUpdate.call(luatable);
        if (_luaFixUpdateFun != null)
            GameFrameWork.LuaManager.removeLuaFixedUpdate.call(luatable);

        LuaFunction luaTableFun = (LuaFunction)luatable["BeforeDispose"];
        if (luaTableFun == null)
            return;
        luaTableFun.call(luatable, isSameScene);
    }

    override public void Dispose(bool isSameScene)
    {
        base.Dispose(isSameScene);
        if (luatable == null)
            return;
        LuaFunction luaTableFun = (LuaFunction)luatable["Dispose"];
        if (luaTableFun == null)
            return;
        luaTableFun.call(luatable, isSameScene);
    }

}
