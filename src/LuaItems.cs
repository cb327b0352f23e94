using SLua;
using UnityEngine;

/// <summary>
/// A scene object that a Lua table stands behind: the script that makes the object sets luaTable,
/// and the item hands its events on to that table's functions.
/// </summary>
public class LuaItems : MonoBehaviour
{
    public LuaTable luaTable;

    void Awake()
    {
        init();
    }

    /// <summary>Sets the item up when it wakes.</summary>
    protected virtual void init()
    {
    }
}
