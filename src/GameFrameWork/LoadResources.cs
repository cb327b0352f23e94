/*
 * Loads assets in editor mode from Unity's Resources folder. The path prefix and file extension
 * are stripped because Resources.Load takes paths relative to a Resources folder without
 * extension. Single assets and sprite sets are cached in separate tables, keyed by the stripped
 * path. Results are returned and also passed, with the caller's parm, to the optional callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using UnityEngine;
using Object = UnityEngine.Object;

namespace GameFrameWork
{
    /// <summary>
    /// 编辑器模式加载，全部从Resource上加载
    /// </summary>
    class LoadResources 
    {

        /// <summary>
        /// 资源加载表
        /// </summary>
        private Dictionary<string,object> _loadList = new Dictionary<string,object>();

        /// <summary>
        /// 图集资源加载表: LoadSpriteResource's sprite arrays, apart from LoadResource's single assets
        /// </summary>
        private Dictionary<string,object> _loadSpriteList = new Dictionary<string,object>();

        /// <summary>
        /// 文件夹资源加载表
        /// </summary>
        private Dictionary<string, Dictionary<string, Object>> _loadLists = new Dictionary<string, Dictionary<string, Object>>(); 

        public LoadResources()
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
            // For example, "UI/Icon.prefab" under the prefix becomes "UI/Icon.prefab" here and
            // "UI/Icon" after the extension is removed.
            path = path.Replace(PathData.PC_URL_RESOURCES + "/", string.Empty);
            string suffix = Path.GetExtension(path);
            if (suffix == ".unity")
            {
                if (action != null)
                {
                    action(null,parm);
                }
                return null;
            }
            if (!string.IsNullOrEmpty(suffix))
            {
                path = path.Replace(suffix, string.Empty);
            }
            if (!_loadList.ContainsKey(path))
            {
                object go;
                // Prefabs are loaded typed as GameObject; other files are loaded untyped.
                if (suffix == ".prefab")
                {

                    go = Resources.Load<GameObject>(path);
                }
                else
                {
                    go = Resources.Load(path);
                }

                // A failed load logs an error, is not cached and does not invoke the callback, so
                // the next call tries to load again.
                if (go != null)
                {
                    _loadList.Add(path, go);
                    if (action != null)
                    {
                        action(go, parm);
                    }
                }
                else
                {
                    LogManager.instance.LogError("找不到资源==" + path);

                }
                return go;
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
        public object LoadSpriteResource(string path, Action<object, object> action = null, object parm = null)
        {
            path = path.Replace(PathData.PC_URL_RESOURCES + "/", string.Empty);
            string suffix = Path.GetExtension(path);
            // Only .png paths are loaded; any other extension answers null through the callback.
            if (suffix != ".png")
            {
                if (action != null)
                {
                    action(null, parm);
                }
                return null;
            }
            if (!string.IsNullOrEmpty(suffix))
            {
                path = path.Replace(suffix, string.Empty);
            }
            if (!_loadSpriteList.ContainsKey(path))
            {
                // LoadAll returns every asset stored at the path, such as the sprites sliced from
                // one texture, as an array that is cached whole.
                object go = Resources.LoadAll(path);
                if (go != null)
                {
                    _loadSpriteList.Add(path, go);
                    if (action != null)
                    {
                        action(go, parm);
                    }
                }
                else
                {
                    LogManager.instance.LogError("找不到资源==" + path);
                }
                
                return go;
            }
            if (action != null)
            {
                action(_loadSpriteList[path], parm);
            }
            return _loadSpriteList[path];
        }
    }

}
