/*
 * Forwards pointer callbacks to the Lua table's OnMouseClick, OnMouseDown, OnMouseUp and
 * OnMouseOut functions, passing the table and this component. Each callback is dropped while the
 * pointer is over UI, while the Lua value CityData.isMove is true, or while SceneMove.isTouchTwo
 * is set.
 */
using SLua;
using UnityEngine;

public class LuaBuildItems : LuaItems
{
    public LuaBuildItems()
    {
    }

    override protected void init()
    {
    }
    void OnPointerClick(GameObject btn)
    {
        if (UICamera.isOverUI == false)
        {
            bool isMove = (bool)GameGlobalData.instance.getLuaData("CityData.isMove");
            if (isMove || SceneMove.isTouchTwo) return;
            if (luaTable == null) return;
            // The function is looked up on every event, so a replacement on the Lua side is picked
            // up and a missing one is skipped.
            LuaFunction func = (LuaFunction)luaTable["OnMouseClick"];
            if (func != null)
                func.call(luaTable, this);
        }
    }
    void OnPointerDown(GameObject btn)
    {
        if (UICamera.isOverUI == false)
        {
            bool isMove = (bool)GameGlobalData.instance.getLuaData("CityData.isMove");
            if (isMove || SceneMove.isTouchTwo) return;
            if (luaTable == null) return;
            LuaFunction func = (LuaFunction)luaTable["OnMouseDown"];
            if (func != null)
                func.call(luaTable, this);
        }
    }
    void OnPointerUp(GameObject btn)
    {
        if (UICamera.isOverUI == false)
        {
            bool isMove = (bool)GameGlobalData.instance.getLuaData("CityData.isMove");
            if (isMove || SceneMove.isTouchTwo) return;
            if (luaTable == null) return;
            LuaFunction func = (LuaFunction)luaTable["OnMouseUp"];
            if (func != null)
                func.call(luaTable, this);
        }
    }
    void OnPointerExit(GameObject btn)
    {
        if (UICamera.isOverUI == false)
        {
            bool isMove = (bool)GameGlobalData.instance.getLuaData("CityData.isMove");
            if (isMove || SceneMove.isTouchTwo) return;
            if (luaTable == null) return;
            // Exit maps to the Lua name OnMouseOut.
            LuaFunction func = (LuaFunction)luaTable["OnMouseOut"];
            if (func != null)
                func.call(luaTable, this);
        }
    }
}
