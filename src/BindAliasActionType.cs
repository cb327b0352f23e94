/*
 * Holds the response type strings for binding and unbinding an alias.
 */
using UnityEngine;
using SLua;
//返回码
public struct BindAliasActionType
{
    public static string kGtResponseBindType = "bindAlias";          //2.0版sdk以前的rid绑定方式
    public static string kGtResponseUnBindType = "unbindAlias";      //2.0版sdk以前的rid解绑方式
}
