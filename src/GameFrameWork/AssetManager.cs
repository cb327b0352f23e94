/*
 * Static entry point that sends asset loads to one of three backends, chosen by build flags.
 * Editor resource loaders are used when IS_RELEASE is false and IS_RESOURCES is true, asset bundle
 * loaders when IS_RESOURCES is false, and PC resource loaders otherwise. The bundle backends need
 * the manifest that LoadAllManifest stores in _mainAllfest; until it is set they log an error and
 * load nothing. One ABAdapter instance is shared by the async and sync bundle loaders and by the
 * lookup, stop and destroy calls, and Update advances it. DestroyAll resets the adapter and drops
 * the manifest, so LoadAllManifest must run again before bundle loads go through.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameFrameWork
{
    /// <summary>
    /// 对外的唯一资源管理接口
    /// </summary>
    public class AssetManager
    {
        public static MonoBehaviour gameStartMono = null;
        /// <summary>
        /// Manifest read by LoadAllManifest. It is null before that call, after DestroyAll, and in
        /// resources mode, where LoadAllManifest never assigns it. Every bundle-mode method tests
        /// it before loading.
        /// </summary>
        private static AssetBundleManifest _mainAllfest;

        /// <summary>
        /// This single adapter instance is handed to both LoadAsynAB and LoadSyncAB and is used
        /// directly by HasAB, GetAB, StopLoadAsset and DestroyAsset, so all of them work against
        /// one shared adapter.
        /// </summary>
        private static ABAdapter _abAdapter = new ABAdapter();
        private static DownLoadDynResComponent _loadDynRes = new DownLoadDynResComponent();
        /// <summary>
        /// Static field initializers run in textual order, so _abAdapter is already constructed
        /// when it is passed here and on the sync loader's line; moving its declaration below these
        /// would pass null.
        /// </summary>
        private static LoadAsynAB _loadAsynAB = new LoadAsynAB(_abAdapter);

        private static LoadSyncAB _loadSyncAB = new LoadSyncAB(_abAdapter);
        private static LoadResources _loadResources = new LoadResources();
        private static EditorLoadResources _editorLoadResources = new EditorLoadResources();

        public AssetManager()
        {

        }

        static public ABAdapter abAdapter
        {
            get { return _abAdapter; }
        }

        /// <summary>
        /// Pure pass-through to the shared adapter; nothing in this class reads the flag itself.
        /// </summary>
        public static bool isSyncLoadAB
        {
            get { return _abAdapter.isSyncLoadAB; }
            set { _abAdapter.isSyncLoadAB = value; }
        }

        /// <summary>
        /// Advances the shared adapter, then, only when LuaManager.OPEN_DYNAMIC_DOWN is set, the
        /// dynamic download manager; with the flag off that manager is never ticked from here.
        /// </summary>
        public static void Update()
        {
            if(_abAdapter != null)
            {
                _abAdapter.Update();
            }
            if(LuaManager.OPEN_DYNAMIC_DOWN)
            {
                DynamicDownManager.instance.Update();
            }
        }

        /// <summary>
        /// 加载主ab文件
        /// </summary>
        /// <param name="action"></param>
        public static void LoadAllManifest(Action<AssetBundleManifest> action)
        {
            // In resources mode nothing is loaded and the callback receives whatever _mainAllfest
            // already holds, which is null unless an earlier bundle-mode call set it.
            if (!PredefineUtil.IS_RESOURCES)
            {
                //清理ab的缓存空间
                Caching.CleanCache();

                // A downloaded copy in persistent storage takes precedence over the one shipped in
                // streaming assets, so an updated manifest replaces the packaged one.
                string url = PathData.URL_UNCOMPRESS_ASSET + "/" + PathData.MAIN_FEAST_NAME;
                string filePath;
                if (PersistentFileUtil.IsExistFile(url))
                {
                    filePath = PersistentFileUtil.GetPersistentFilePath(url);
                }
                else
                {
                    filePath = StreamingFileUtil.GetWWWStreamFilePath(url);
                }

                // The manifest bundle is loaded synchronously, so the callback runs before this
                // method returns.
                AssetBundle assetBundle = AssetBundle.LoadFromFile(filePath);
                AssetBundleManifest manifest = (AssetBundleManifest)assetBundle.LoadAsset("assetbundlemanifest");
                // Unload(false) releases the bundle but keeps objects already loaded from it, so
                // the manifest stays usable after its bundle is gone.
                assetBundle.Unload(false);
                _mainAllfest = manifest;
                action(_mainAllfest);
            }
            else
            {
                action(_mainAllfest);
            }
        }

        /// <summary>
        /// 获取所有依赖
        /// </summary>
        /// <param name="assetBundleName"></param>
        /// <returns></returns>
        public static string[] GetAllDependencies(string assetBundleName)
        {
            // Returns null rather than an empty array while no manifest is loaded, so callers must
            // test for null.
            if (_mainAllfest == null) return null;
            return _mainAllfest.GetAllDependencies(assetBundleName);
        }

        /// <summary>
        /// AB里面是否有对应的AB
        /// </summary>
        /// <param name="path"></param>
        public static bool HasAB(string path)
        {
            return _abAdapter.HasAB(path);
        }

        /// <summary>
        /// 获得AB包
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static ABAsset GetAB(string path)
        {
            // Tests HasAB first, so an unknown path yields null instead of reaching the adapter's
            // GetAB.
            return _abAdapter.HasAB(path) ? _abAdapter.GetAB(path) : null;
        }

        /// <summary>
        /// Does nothing in resources mode. In bundle mode it needs the manifest, then hands the
        /// record to the dynamic downloader when OPEN_DYNAMIC_DOWN is set, and to the async bundle
        /// loader otherwise.
        /// </summary>
        public static void DownLoadAsset(ResVO resVO)
        {
            if (!PredefineUtil.IS_RESOURCES)
            {
                if (null != _mainAllfest)
                {
                    if (LuaManager.OPEN_DYNAMIC_DOWN)
                    {
                        _loadDynRes.DownLoadAsset(resVO);
                    }
                    else
                    {
                        _loadAsynAB.DownLoadRes(resVO);
                    }
                }
                else
                {
                    LogManager.instance.LogError("AB配置文件Manifest还没加载，不能启动预下载！  " + resVO.name);
                }
            }
        }

        /// <summary>
        /// Always asks the async bundle loader, whatever OPEN_DYNAMIC_DOWN is set to.
        /// </summary>
        public static bool CheckPathNeedDown(string path, out float progress, out int totalSize)
        {
            return _loadAsynAB.CheckResInDown(path, out progress, out totalSize);
        }

        /// <summary>
        /// 背景加载资源
        /// </summary>
        /// <param name="path">路径</param>
        /// <param name="action"></param>
        /// <param name="parm"></param>
        /// <param name="isABPackage">是否加载ab包</param>
        public static void LoadAssetBackground(string path, Action<System.Object, System.Object> action, System.Object parm, bool isABPackage = false)
        {
            if (isABPackage)
            {
                if (!PredefineUtil.IS_RELEASE && PredefineUtil.IS_RESOURCES)
                {
                    // Contains matches anywhere in the string, so a path that already includes the
                    // prefix is left as is instead of being prefixed twice.
                    if (!path.Contains(PathData.EDITOR_URL_RESROUCES))
                    {
                        path = System.IO.Path.Combine(PathData.EDITOR_URL_RESROUCES, path);
                    }
                    // Path.Combine joins with the platform separator. With prefix P and path
                    // "UI/a.prefab", Windows yields "P\UI/a.prefab", and this Replace turns it
                    // into "P/UI/a.prefab".
                    path = path.Replace("\\", "/");
                    _editorLoadResources.LoadSpritesResource(path, action, parm);
                }
                else if (!PredefineUtil.IS_RESOURCES)
                {
                    if (null != _mainAllfest)
                    {
                        _loadAsynAB.JLoadAsynFromFile(path, action, parm, isABPackage, true);
                    }
                    else
                    {
                        LogManager.instance.LogError("AB配置文件Manifest还没加载！  " + path);
                    }
                }
                else
                {
                    if (!path.Contains(PathData.PC_URL_RESOURCES))
                    {
                        path = System.IO.Path.Combine(PathData.PC_URL_RESOURCES, path);
                    }
                    path = path.Replace("\\", "/");
                    _loadResources.LoadSpriteResource(path, action, parm);
                }
            }
            else
            {
                if (!PredefineUtil.IS_RELEASE && PredefineUtil.IS_RESOURCES)
                {
                    if (!path.Contains(PathData.EDITOR_URL_RESROUCES))
                    {
                        path = System.IO.Path.Combine(PathData.EDITOR_URL_RESROUCES, path);
                    }
                    path = path.Replace("\\", "/");
                    _editorLoadResources.LoadResource(path, action, parm);
                }
                else if (!PredefineUtil.IS_RESOURCES)
                {
                    if (null != _mainAllfest)
                    {
                        _loadAsynAB.JLoadAsynFromFile(path, action, parm, isABPackage, true);
                    }
                    else
                    {
                        LogManager.instance.LogError("AB配置文件Manifest还没加载！  " + path);
                    }
                }
                else
                {
                    if (!path.Contains(PathData.PC_URL_RESOURCES))
                    {
                        path = System.IO.Path.Combine(PathData.PC_URL_RESOURCES, path);
                    }
                    path = path.Replace("\\", "/");
                    _loadResources.LoadResource(path, action, parm);
                }
            }
        }

        /// <summary>
        /// 加载资源
        /// </summary>
        /// <param name="path"></param>
        /// <param name="action"></param>
        /// <param name="parm"></param>
        public static void LoadAsset(string path, Action<System.Object, System.Object> action, System.Object parm)
        {
            // Editor and PC branches prefix the path only when it lacks their root; the bundle
            // branch forwards the path untouched and only runs once the manifest exists.
            if (!PredefineUtil.IS_RELEASE && PredefineUtil.IS_RESOURCES)
            {
                if (!path.Contains(PathData.EDITOR_URL_RESROUCES))
                {
                    path = System.IO.Path.Combine(PathData.EDITOR_URL_RESROUCES, path);
                }
                path = path.Replace("\\", "/");
                _editorLoadResources.LoadResource(path, action, parm);
            }
            else if (!PredefineUtil.IS_RESOURCES)
            {
                if (null != _mainAllfest)
                {
                    // In bundle mode without a manifest, the branch below logs an error and never
                    // invokes action, so the caller gets no callback at all.
                    _loadAsynAB.JLoadAsynFromFile(path, action, parm, false, false);
                }
                else
                {
                    LogManager.instance.LogError("AB配置文件Manifest还没加载！  " + path);
                }
            }
            else
            {
                if (!path.Contains(PathData.PC_URL_RESOURCES))
                {
                    path = System.IO.Path.Combine(PathData.PC_URL_RESOURCES, path);
                }
                path = path.Replace("\\", "/");
                _loadResources.LoadResource(path, action, parm);
            }
        }

        /// <summary>
        /// 加载资源
        /// </summary>
        /// <param name="paths"></param>
        /// <param name="allAction"></param>
        /// <param name="oneAction"></param>
        /// <param name="parm"></param>
        public static void LoadAssets(string[] paths, Action<object> allAction, Action<System.Object, System.Object> oneAction, System.Object parm)
        {
            // A null or empty list only logs a warning, and neither allAction nor oneAction is
            // called.
            if (paths == null || paths.Length <= 0)
            {
                LogManager.instance.LogWarning("LoadAssets需要加载的资源为空");
                return;
            }
            // Holds the paths still outstanding. Dictionary.Add throws on a repeated key, so a
            // duplicate in paths aborts before any load starts.
            Dictionary<string, bool> loadPathMap = new Dictionary<string, bool>();
            for (int i = 0; i < paths.Length; ++i)
            {
                string path = paths[i];
                loadPathMap.Add(path, true);
            }

            for (int i = 0; i < paths.Length; ++i)
            {
                string path = paths[i];
                // The path is passed as LoadAsset's parm, and the callback casts its second
                // argument back to string to remove that entry. It therefore relies on the loader
                // returning the parm it was given.
                Action<object, object> loadone = delegate (System.Object go, System.Object curPath)

                {
                    loadPathMap.Remove((string)curPath);
                    if (oneAction != null)
                    {
                        // oneAction receives the caller's parm, not the path that just finished.
                        oneAction(go, parm);
                    }
                    // For paths {a, b}, a finishing leaves a count of 1, and b finishing drops it
                    // to 0 and fires allAction once. allAction is called without a null test, so
                    // callers must supply one. If any load never calls back, for example when the
                    // manifest is missing, allAction never fires.
                    if (loadPathMap.Count <= 0)
                    {
                        allAction(parm);
                    }
                };
                LoadAsset(path, loadone, path);
            }
        }

        /// <summary>
        /// AssetBundle加载资源，自己手动释放进行管理
        /// 慎用  用完一定要调用Destroy方法，否则无法释放
        /// </summary>
        /// <param name="path"></param>
        /// <param name="action"></param>
        /// <param name="parm"></param>
        public static void LoadSpritesAsset(string path, Action<System.Object, System.Object> action, System.Object parm)
        {
            // Uses the sprite loaders in the editor and PC branches and passes true as the
            // isABPackage argument, with false as the final argument, to the bundle loader.
            if (!PredefineUtil.IS_RELEASE && PredefineUtil.IS_RESOURCES)
            {
                if (!path.Contains(PathData.EDITOR_URL_RESROUCES))
                {
                    path = System.IO.Path.Combine(PathData.EDITOR_URL_RESROUCES, path);
                }
                path = path.Replace("\\", "/");
                _editorLoadResources.LoadSpritesResource(path, action, parm);
            }
            else if (!PredefineUtil.IS_RESOURCES)
            {
                if (null != _mainAllfest)
                {
                    _loadAsynAB.JLoadAsynFromFile(path, action, parm, true, false);
                }
                else
                {
                    LogManager.instance.LogError("AB配置文件Manifest还没加载！  " + path);
                }
            }
            else
            {
                if (!path.Contains(PathData.PC_URL_RESOURCES))
                {
                    path = System.IO.Path.Combine(PathData.PC_URL_RESOURCES, path);
                }
                path = path.Replace("\\", "/");
                _loadResources.LoadSpriteResource(path, action, parm);
            }
        }

        /// <summary>
        /// 同步加载资源
        /// 不支持异步，并且加载过的资源才能返回
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static System.Object LoadAssetSync(string path)
        {
            // Unlike the async methods, every branch here prepends its root without checking
            // Contains, so callers must pass a path relative to that root. Null callbacks are
            // passed because the result is returned directly.
            if (!PredefineUtil.IS_RELEASE && PredefineUtil.IS_RESOURCES)
            {
                path = System.IO.Path.Combine(PathData.EDITOR_URL_RESROUCES, path);
                path = path.Replace("\\", "/");
                return _editorLoadResources.LoadResource(path, null, null);
            }
            else if (!PredefineUtil.IS_RESOURCES)
            {
                // The bundle branch uses URL_RESOURCES as its root and the sync loader, which
                // shares the adapter with the async one.
                path = System.IO.Path.Combine(PathData.URL_RESOURCES, path);
                path = path.Replace("\\", "/");
                if (null != _mainAllfest)
                {
                    return _loadSyncAB.JLoadSyncFromFile(path, false);
                }
                else
                {
                    LogManager.instance.LogError("AB配置文件Manifest还没加载！  " + path);
                    return null;
                }
            }
            else
            {
                path = System.IO.Path.Combine(PathData.PC_URL_RESOURCES, path);
                path = path.Replace("\\", "/");
                return _loadResources.LoadResource(path, null, null);
            }
        }

        /// <summary>
        /// 同步加载文本，用于加载代码
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static byte[] LoadTextFileByteSync(string path)
        {
            // The bundle route is taken only when resources mode and script-resource mode are both
            // off, the app is playing, and the platform is not the macOS editor; every other case
            // reads plain files.
            if (!PredefineUtil.IS_RESOURCES && !PredefineUtil.IS_SCRIPT_RESOURCE && Application.isPlaying && Application.platform != RuntimePlatform.OSXEditor)
            {
                if (null != _mainAllfest)
                {
                    path = System.IO.Path.Combine(PathData.URL_RESOURCES, path);
                    path = path.Replace("\\", "/");
                    // Example: "LuaScript/main.lua" becomes ".../LuaScript/main.bytes", while
                    // "Config/a.lua" becomes ".../Config/a.txt". The test runs on the combined
                    // path, so it includes the URL_RESOURCES prefix.
                    if (path.IndexOf("LuaScript") >= 0 && path.IndexOf(".lua") >= 0)
                        path = path.Replace(".lua", ".bytes");
                    else
                        path = path.Replace(".lua", ".txt");
                    TextAsset textAsset = _loadSyncAB.JLoadSyncFromFile(path, false) as TextAsset;
                    // A missing asset, or one that is not a TextAsset, gives null rather than an
                    // exception.
                    return textAsset != null ? textAsset.bytes : null;
                }
                else
                {
                    LogManager.instance.LogError("AB配置文件Manifest还没加载！  " + path);
                    return null;
                }
            }
            else
            {
                string filePath;
                if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
                {
                    // LastIndexOf(".lua") > 0 means a path that starts with ".lua" is not treated
                    // as a script.
                    if (path.LastIndexOf(".lua") > 0)
                        filePath = "/Script/";
                    else if (path.IndexOf("basedata_jit") >= 0)
                    {
                        filePath = "/ResourcesData/";
                        // Example: "basedata_jit/item.bytes" is read from Application.dataPath +
                        // "/ResourcesData/basedata/item.txt".
                        path = path.Replace("basedata_jit", "basedata");
                        path = path.Replace(".bytes", ".txt");
                    }
                    else
                        filePath = "/ResourcesData/";
                    filePath = Application.dataPath + filePath + path;
                    // In the editor branch a missing file makes File.ReadAllBytes throw, while the
                    // non-editor branch below checks existence and returns null.
                    return System.IO.File.ReadAllBytes(filePath);
                }
                else
                {
                    filePath = Application.streamingAssetsPath + "/" + path;
                    filePath = filePath.Replace(".lua", ".txt");
                    if (System.IO.File.Exists(filePath))
                    {
                        return System.IO.File.ReadAllBytes(filePath);
                    }
                    return null;
                }
            }
        }

        /// <summary>
        /// 同步加载文本，用于加载代码
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string LoadTextFileStringSync(string path)
        {
            // Same routing as LoadTextFileByteSync, except the macOS editor is not excluded and no
            // basedata_jit rewrite is done. Both file branches return null for a missing file
            // instead of throwing.
            if (!PredefineUtil.IS_RESOURCES && !PredefineUtil.IS_SCRIPT_RESOURCE && Application.isPlaying)
            {
                if (null != _mainAllfest)
                {
                    path = System.IO.Path.Combine(PathData.URL_RESOURCES, path);
                    path = path.Replace("\\", "/");
                    if (path.IndexOf("LuaScript") >= 0 && path.IndexOf(".lua") >= 0)
                        path = path.Replace(".lua", ".bytes");
                    else
                        path = path.Replace(".lua", ".txt");
                    TextAsset textAsset = _loadSyncAB.JLoadSyncFromFile(path, false) as TextAsset;
                    string result = null;
                    if (textAsset != null) result = textAsset.text;
                    return result;
                }
                else
                {
                    LogManager.instance.LogError("AB配置文件Manifest还没加载！  " + path);
                    return null;
                }
            }
            else
            {
                string filePath;
                if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
                {
                    if (path.LastIndexOf(".lua") > 0)
                        filePath = "/Script/";
                    else
                        filePath = "/ResourcesData/";
                    filePath = Application.dataPath + filePath + path;
                }
                else
                {
                    filePath = Application.streamingAssetsPath + "/" + path;
                    filePath = filePath.Replace(".lua", ".txt");
                }
                if (System.IO.File.Exists(filePath))
                {
                    return System.IO.File.ReadAllText(filePath);
                }
                return null;
            }
        }

        /// <summary>
        /// 判断资源是否存在
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool HasAsset(string path)
        {
            // Only tests whether the asset is known; nothing is loaded. In bundle mode the path is
            // mapped like the text loaders, and a path that is not a single-file bundle is mapped
            // to the bundle that contains it before the version lookup.
            if (!PredefineUtil.IS_RESOURCES && !PredefineUtil.IS_SCRIPT_RESOURCE && Application.isPlaying)
            {
                if (null != _mainAllfest)
                {
                    path = System.IO.Path.Combine(PathData.URL_RESOURCES, path);
                    path = path.Replace("\\", "/");
                    if (path.IndexOf("LuaScript") >= 0 && path.IndexOf(".lua") >= 0)
                        path = path.Replace(".lua", ".bytes");
                    else
                        path = path.Replace(".lua", ".txt");

                    bool isOneFile = TypeAB.isOneFile(path);
                    string abPath = path;
                    if(!isOneFile)
                    {
                        abPath = TypeAB.GetFileABPath(path);
                    }
                    // Existence means the version data has a non-empty GUID name for that bundle
                    // path; whether the file is on disk is not checked.
                    string keyPath = GameVersion.instance.GetGuidName(abPath);
                    if(string.IsNullOrEmpty(keyPath))
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    LogManager.instance.LogError("AB配置文件Manifest还没加载！  " + path);
                    return false;
                }
            }
            else
            {
                string filePath;
                if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
                {
                    if (path.LastIndexOf(".lua") > 0)
                        filePath = "/Script/";
                    else
                        filePath = "/ResourcesData/";
                    filePath = Application.dataPath + filePath + path;
                }
                else
                {
                    filePath = Application.streamingAssetsPath + "/" + path;
                    filePath = filePath.Replace(".lua", ".txt");
                }
                return System.IO.File.Exists(filePath);
            }
        }

        /// <summary>
        /// 是否存在非ab中的资源
        /// 由于这种下载的资源并不是ab 必须从持久化路径判断
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static bool HasAssetsInNotAB(string name)
        {
            // Non-bundle downloads have no manifest entry, so the current version record is looked
            // up by name and its file is checked in persistent storage. With no record the answer
            // is false.
            if (!PredefineUtil.IS_RESOURCES && !PredefineUtil.IS_SCRIPT_RESOURCE && Application.isPlaying)
            {
                ResVO res = GameVersion.instance.GetCurNotABResVO(name);
                if(res == null)
                {
                    return false;
                }
                return PersistentFileUtil.IsExistFile(res.name);
            }
            else
            {
                // In editor or resources mode the name is taken relative to Application.dataPath.
                string filePath = Application.dataPath + "/" + name;
                return System.IO.File.Exists(filePath);
            }
        }

        /// <summary>
        /// 停止任何资源异步加载操作
        /// </summary>
        /// <param name="path"></param>
        public static void StopLoadAsset(string path)
        {
            _abAdapter.StopLoadAsset(path);
        }

        /// <summary>
        /// 卸载资源
        /// </summary>
        /// <param name="path"></param>
        public static void DestroyAsset(string path)
        {
            // Null or empty paths are ignored and never reach the adapter.
            if (string.IsNullOrEmpty(path)) return;

            _abAdapter.DestroyAsset(path);
        }

        /// <summary>
		/// 弃用
		/// </summary>
		public static void ClearAsset(string path)
        {

        }

        /// <summary>
        /// 释放所有资源
        /// </summary>
        public static void DestroyAll()
        {
            // After DestroyAll the adapter is re-initialised and the manifest dropped, so bundle
            // loads log "manifest not loaded" until LoadAllManifest runs again.
            _abAdapter.DestroyAll();
            //处理 abAdapter 资源部释放完全问题
            _abAdapter.Init();
            _mainAllfest = null;
        }

        /// <summary>
        /// 增加自定义加载依赖
        /// 暂时放这里
        /// </summary>
        /// <param name="asssetsPath"></param>
        /// <param name="parentPath"></param>
        public static bool AddCustomLoadDependencies(string asssetsPath, string parentPath)
        {
            // Both paths are resolved to their version records, and the dependency is registered
            // by their realPath keys. If either is unknown, it returns false. In resources mode it
            // returns true without doing anything.
            if (!PredefineUtil.IS_RESOURCES)
            {
                ResVO assResVO = GameVersion.instance.GetResVOByResourcePath(asssetsPath);
                ResVO assParentVO = GameVersion.instance.GetResVOByResourcePath(parentPath);
                if (assResVO == null || assParentVO == null)
                {
                    return false;
                }
                string assetsKeyPath = assResVO.realPath;
                string assetsKeyParentPath = assParentVO.realPath;
                return _loadAsynAB.AddCunstomLoadDependenciesAsset(assetsKeyPath, assetsKeyParentPath);
            }
            return true;
        }

        /// <summary>
        /// 获取资源,需要先进行加载
        /// </summary>
        /// <param name="pathName"></param>
        /// <returns></returns>
        public static System.Object GetAssetsByPath(string pathName)
        {
            // Accepts either a full path or one relative to URL_RESOURCES. Example: "UI/a.prefab"
            // becomes URL_RESOURCES + "/UI/a.prefab". Multi-file bundles are then looked up by
            // their containing bundle path.
            string path = pathName.Contains(PathData.URL_RESOURCES) ? pathName : PathData.URL_RESOURCES + "/" + pathName;
            ResVO resVO = GameVersion.instance.GetResVOByResourcePath(TypeAB.isOneFile(path) ? path : TypeAB.GetFileABPath(path));
            ABAsset aBAsset = resVO == null ? null : GetAB(resVO.realPath);
            // Returns null unless the bundle exists, is not discarded, and has reached LoadOk;
            // nothing here starts a load.
            if(aBAsset == null || aBAsset.isDiscard || aBAsset.abState != ABAsset.ABState.LoadOk)
            {
                return null;
            }
            // The asset name inside the bundle is derived from the caller's original pathName, not
            // the prefixed path.
            string assetName = TypeAB.GetFileABName(pathName);
            return aBAsset.GetAssetByName(assetName);
        }

        /// <summary>
        /// 检测版本资源是否存在
        /// </summary>
        /// <param name="resVO"></param>
        public static bool CheckResExists(ResVO resVO)
        {
            // Custom assets are looked up in the non-bundle tables, and other assets in the bundle
            // tables, for both the current and the streaming version.
            ResVO curResVO;
            if(resVO.isCustomAsset)
            {
                curResVO = GameVersion.instance.GetCurNotABResVO(resVO.name);
            }
            else
            {
                curResVO = GameVersion.instance.GetCurResVO(resVO.name);
            }
            ResVO streamResVO;
            if(resVO.isCustomAsset)
            {
                streamResVO = GameVersion.instance.GetStreamNotABResVO(resVO.name);
            }
            else
            {
                streamResVO = GameVersion.instance.GetStreamResVO(resVO.name);
            }
            // With no streaming record, only a file flagged as persistent counts as present.
            if (streamResVO == null)
            {
                //只有流传文件和自定义文件加载
                if(!resVO.isPersistentFile)
                {
                    return false;
                }
            }
            else
            {
                if (curResVO == null)
                {
                    // The streaming record exists but the current one does not, so the asset
                    // counts as present if it is flagged persistent or streaming.
                    if(!resVO.isPersistentFile && !resVO.isStreamingFile)
                    {
                        return false;
                    }
                }
                else
                {
                    //如果hash值不同，需要新下载的文件加载
                    if(curResVO.abHashStr != streamResVO.abHashStr)
                    {
                        if(!resVO.isPersistentFile)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        // With equal hashes the result is false only when the current record is
                        // not persistent and the streaming record is not streaming; any other mix
                        // falls through to true.
                        if (!curResVO.isPersistentFile && !streamResVO.isStreamingFile)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }
    }
}
