/*
 * Answers editor-mode load requests from an in-memory table keyed by the exact path string,
 * returning the stored object and also passing it, with the caller's parm, to the optional
 * callback. Scene paths, and for sprites any path that is not .png, are answered with null through
 * the callback. A path that is absent from the table returns null without a callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// 编辑器模式资源加载
/// </summary>
public class EditorLoadResources
{
    /// <summary>
    /// 资源加载表
    /// </summary>
    private Dictionary<string, object> _loadList = new Dictionary<string, object>();

    /// <summary>
    /// 文件夹资源加载表
    /// </summary>
    private Dictionary<string, Dictionary<string, Object>> _loadLists = new Dictionary<string, Dictionary<string, Object>>();

    public EditorLoadResources()
    {
    }


    /// <summary>
    /// 加载实例
    /// </summary>
    /// <param name="path">资源路径文件名</param>
    /// <param name="action">加载完成回调(goj,parm)</param>
    /// <param name="parm">返回方法的参数</param>
    /// <returns>返回实体，可返回object</returns>
    public object LoadResource(string path, Action<object, object> action = null,
        object parm = null)
    {
        // Path.GetExtension keeps the dot, so "Level1.unity" gives ".unity". Scenes are never
        // returned as objects here.
        var suffix = Path.GetExtension(path);
        if (suffix == ".unity")
        {
            if (action != null)
            {
                action(null, parm);
            }
            return null;
        }
        // Unlike the scene case, a missing key returns null without invoking the callback.
        if (!_loadList.ContainsKey(path))
        {
            return null;
        }
        if (action != null)
        {
            action(_loadList[path], parm);
        }
        return _loadList[path];
    }

    /// <summary>
    /// 加载实例
    /// </summary>
    /// <param name="path">资源路径文件名</param>
    /// <param name="action">加载完成回调(goj,parm)</param>
    /// <param name="parm">返回方法的参数</param>
    /// <returns>返回实体，可返回object</returns>
    public object LoadSpritesResource(string path, Action<object, object> action = null, object parm = null)
    {
        var suffix = Path.GetExtension(path);
        // Sprite lookups read the same table as LoadResource and check only the extension first.
        if (suffix != ".png")
        {
            if (action != null)
            {
                action(null, parm);
            }
            return null;
        }
        if (!_loadList.ContainsKey(path))
        {
            return null;
        }
        if (action != null)
        {
            action(_loadList[path], parm);
        }
        return _loadList[path];
    }
}
