/*
 * Drag-and-drop item that, after the base release handling, passes its transform and the drop
 * surface to a Lua function and then moves back to its parent's origin.
 */
using SLua;
using UnityEngine;

public class UIDragDropLuaCallItem : UIDragDropItem
{
    private LuaFunction onDragDropReleaseLuaFunc;

    public void SetLuaReleaseFunc(LuaFunction fun)
    {
        onDragDropReleaseLuaFunc = fun;
    }

    protected override void OnDragDropRelease(GameObject surface)
    {
        base.OnDragDropRelease(surface);
        if (onDragDropReleaseLuaFunc != null)
        {
            onDragDropReleaseLuaFunc.call(mTrans, surface);
            // The snap back happens only when a Lua function has been set.
            this.transform.localPosition = Vector3.zero;
        }
    }
}
