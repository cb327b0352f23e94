/*
 * Resolves a resource path to its asset bundle and either queues a download of missing files
 * through a foreground and a background DownLoadResComponent, or registers the bundle and its
 * dependencies with the ABAdapter for loading. When a download group completes, each stored
 * callback re-enters JLoadAsynFromFile, which then finds the files and goes on to load. Zipped
 * bundles that are not persistent files get a placeholder entry and a CompressVO in
 * _compressvoList, keyed by GUID name. The decompression callback turns these into loadable
 * entries and replays queued requests. CheckRestartComponent runs after every group completion or
 * error, letting foreground downloads hold back the background lane.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Object = UnityEngine.Object;

namespace GameFrameWork
{
    public class LoadAsynAB
    {
        /// <summary>
        /// Bundle entries are looked up and registered here under a resource's realPath.
        /// </summary>
        private ABAdapter _abAdapter;
        /// <summary>
        /// Callbacks for both components are wired in the constructor, so neither reports back
        /// before construction finishes.
        /// </summary>
        private DownLoadResComponent _mainDownComponent = new DownLoadResComponent(DownLoadResComponent.DownLoadType.front);
        private DownLoadResComponent _backgroundDownComponent = new DownLoadResComponent(DownLoadResComponent.DownLoadType.back); 
        public LoadAsynAB(ABAdapter abAdapter)
        {
            this._abAdapter = abAdapter;
            _mainDownComponent.onGroupLoadComplete = OnGroupLoadComplete;
            _mainDownComponent.onGroupLoadError = OnGroupLoadError;
            _mainDownComponent.onCheckResExclude = OnCheckResExclude;

            _backgroundDownComponent.onGroupLoadComplete = OnGroupLoadComplete;
            _backgroundDownComponent.onGroupLoadError = OnGroupLoadError;
            _backgroundDownComponent.onCheckResExclude = OnCheckResExclude;
        }

        /// <summary>
        /// 查询资源是否正在下载
        /// </summary>
        /// <param name="path"></param>
        /// <param name="progress"></param>
        /// <param name="totalSize"></param>
        /// <returns></returns>
        public bool CheckResInDown(string path,out float progress,out int totalSize)
        {
            // Checks the foreground component's held group, then the background one, then the
            // shared wait queue.
            bool result = false;
            result = _mainDownComponent.GetPathIsDown(path, out progress, out totalSize);
            if (result)
            {
                return result;
            }
            result = _backgroundDownComponent.GetPathIsDown(path, out progress, out totalSize);
            if (result)
            {
                return result;
            }
            progress = 0f;
            totalSize = 0;
            // A path that is only waiting reports zero progress and size.
            result = DownLoadResComponent.GetPathInWatiingDown(path);
            return result;
        }


        /// <summary>
        /// 通过文件路径异步从AB包里加载资源
        /// </summary>
        /// <param name="pathName">路径</param>
        /// <param name="action">加载回调</param>
        /// <param name="parm">回调返回的参数</param>
        public void JLoadAsynFromFile(string pathName, Action<object, object> action, object parm, bool isABPackage = false,bool isBackground = false)
        {
            // The caller's original path is kept because it names the download group and is passed
            // back into this method when the group completes.
            string oldName = pathName;
            if (pathName.Contains(PathData.URL_RESOURCES) == false)
            {
                pathName = Path.Combine(PathData.URL_RESOURCES, pathName);
            }
            pathName = pathName.Replace("\\","/");
            // When TypeAB does not report a single-file bundle, the lookup switches to the bundle
            // path TypeAB gives. assetName is what is requested from the bundle in either case.
            bool isOne = TypeAB.isOneFile(pathName);
            string assetName = TypeAB.GetFileABName(pathName);
            string path = pathName;
            if (isOne == false)
            {
                path = TypeAB.GetFileABPath(pathName);
            }


            string guidName = GameVersion.instance.GetGuidName(path);
            // An unknown path only logs a warning; the callback is not invoked.
            if (string.IsNullOrEmpty(guidName))
            {
                LogManager.instance.LogWarning(pathName + "  == 找不到对应ab资源");
                return ;
            }
            ResVO resVO = GameVersion.instance.GetResVOByResourcePath(path);
            // realPath is the key for every ABAdapter lookup below.
            string loadUrl = resVO.realPath;


            
            if (_abAdapter.HasAB(loadUrl) == false)
            {
                // The dependency list is fetched once and reused by LoadDependencies instead of
                // being queried again.
                string[] dps = AssetManager.GetAllDependencies(resVO.wwwPath);
                bool dynamicLoad = false;
                if (isBackground)
                {
                    dynamicLoad = _backgroundDownComponent.AddBackgroundDownLoad(oldName, resVO, dps, action, parm,
                        isABPackage);
                }
                else
                {
                    dynamicLoad = _mainDownComponent.AddDynamicDownLoad(oldName, resVO, dps, action, parm,
                        isABPackage);
                }
                // The callback now lives in the download group, and OnGroupLoadComplete calls this
                // method again with the original path.
                if (dynamicLoad)
                {
                    //动态资源下载标识
                    return;
                }

                // Dependencies are registered before the bundle that lists them as children.
                string[] list = LoadDependencies(resVO.wwwPath, loadUrl, dps);
                if (resVO.isPersistentFile || resVO.isZip == false)
                {
                    AddABAsset(loadUrl, path, assetName, list, action, parm, isABPackage);
                }
                else if (!_compressvoList.ContainsKey(guidName))
                {
                    ABAsset asset = new ABAsset(loadUrl);
                    asset.isABPackage = isABPackage;
                    _abAdapter.AddAB(loadUrl, asset);
                    CompressVO compressVO = new CompressVO(loadUrl,assetName, list, action, parm);
                    _compressvoList.Add(guidName, compressVO);
                    LoadCompress(guidName);
                }
                else
                {
                    LogManager.instance.LogWarning("JLoadFromAllByName>>has been In compressList::" + guidName);
                }
            }
            else
            {
                ABAsset file = _abAdapter.GetAB(loadUrl);
                file.isABPackage = isABPackage;
                // A reused entry is marked as kept and gets this resource as a parent. Its child
                // list is built only once.
                file.isDiscard = false;
                if (file.childList == null)
                {
                    string[] list = LoadDependencies(resVO.wwwPath, loadUrl, null);
                    file.childList = list;
                }
                file.AddParent(resVO.wwwPath);
                switch (file.abState)
                {
                    // During decompression the request is queued on the CompressVO and is served
                    // in DecompressCompeteBack.
                    case ABAsset.ABState.Decompress:
                        if (!string.IsNullOrEmpty(guidName) && _compressvoList.ContainsKey(guidName))
                        {
                            CompressVO compressVO = _compressvoList[guidName];
                            compressVO.AddAction(assetName, action, parm);
                        }
                        else
                        {
                            LogManager.instance.LogWarning("LoadOneFile>> not In compressList => " + loadUrl);
                        }
                        break;
                    // A loading bundle gets the request queued and is added to the load list
                    // again; a loaded one serves the request directly.
                    case ABAsset.ABState.Loading:
                        file.GetAssetByName(assetName, action, parm);
                        _abAdapter.AddLoadAsset(loadUrl);
                        break;
                    case ABAsset.ABState.LoadOk:
                        file.GetAssetByName(assetName, action, parm);
                        break;
                }
            }

        }


        /// <summary>
        /// 下载资源
        /// </summary>
        /// <param name="resVO"></param>
        public void DownLoadRes(ResVO resVO)
        {
            // Goes only to the background lane with no callback, so the result is reported only
            // through events.
            if (resVO == null)
            {
                return;
            }
            bool dynamicLoad = _backgroundDownComponent.AddBackgroundDownLoad(resVO);
            // Nothing needed downloading, so the complete event is sent now. It matches the
            // group's completeEventName because that group would be keyed by the resource name,
            // and the final true marks that no download happened.
            if (dynamicLoad == false)
            {
                string completeEvent = "DYNAMIC_RES_DOWN_LOAD_COMPLETE_" + resVO.name;
                EventManager.instance.SendEvent(completeEvent, ResManager.instance, new object[]{resVO.name, resVO,true});
            }
        }
        /// <summary>
        /// 检测是否已经在进行中了
        /// </summary>
        /// <param name="comp"></param>
        /// <param name="resVO"></param>
        /// <returns></returns>
        private bool OnCheckResExclude(DownLoadResComponent comp,ResVO resVO)
        {
            //前台的
            if (comp == _mainDownComponent)
            {
                // A true answer makes the asking component stop in ReCheckDownLoadMap. It is first
                // registered with the loading component so progress on the shared file reaches the
                // stopped group.
                if (_backgroundDownComponent.IsLoadingRes(resVO,true))
                {
                    _backgroundDownComponent.AddOtherDownLoadComponent(comp);
                    return true;
                }
            }
            else//后台的
            {
                if (_mainDownComponent.IsLoadingRes(resVO,true))
                {
                    _mainDownComponent.AddOtherDownLoadComponent(comp);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 资源组下载完成
        /// </summary>
        /// <param name="comp"></param>
        /// <param name="group"></param>
        private void OnGroupLoadComplete(DownLoadResComponent comp,DownLoadResVOGroup group)
        {
            // Each stored callback is replayed with its paired parm and the group's original path.
            // isBackground is not passed, so any file still missing would be queued on the
            // foreground component.
            if (group.isBackground == false)
            {
                string pathName = group.pathName;
                bool isABPackage = group.isABPackage;
                for (int i = 0; i < group.actions.Count; i++)
                {
                    JLoadAsynFromFile(pathName, group.actions[i], group.parms[i], isABPackage);
                }
            }
            else
            {
                if (group.actions.Count > 0)
                {
                    string pathName = group.pathName;
                    bool isABPackage = group.isABPackage;
                    for (int i = 0; i < group.actions.Count; i++)
                    {
                        JLoadAsynFromFile(pathName, group.actions[i], group.parms[i], isABPackage);
                    }
                }
            }
            // Restarting happens after the callbacks, so requests they queue can join the next
            // group.
            CheckRestartComponent(comp);
        }
        /// <summary>
        /// 错误的时候
        /// </summary>
        /// <param name="comp"></param>
        private void OnGroupLoadError(DownLoadResComponent comp)
        {
            CheckRestartComponent(comp);
        }

        /// <summary>
        /// 重启单个下载器
        /// </summary>
        /// <param name="comp"></param>
        private void CheckRestartComponent(DownLoadResComponent comp)
        {
            // Finishing a foreground group tries the next one. Only when the foreground lane is
            // idle is the background lane released and started; otherwise it is stopped at its
            // next start.
            if (comp == _mainDownComponent)
            {
                _mainDownComponent.StartDownLoadGroup();
                if (_mainDownComponent.isLoading == false)
                {
                    _backgroundDownComponent.isStopLoad = false;
                    _backgroundDownComponent.StartDownLoadGroup();
                }
                else
                {
                    _backgroundDownComponent.isStopLoad = true;
                }
            }else{
                // After a background group, the foreground lane is released and started first. If
                // it becomes busy, the background lane is stopped before its own start. For
                // example, with a foreground download running, the background start keeps no new
                // group and simply reports idle.
                _mainDownComponent.isStopLoad = false;
                _mainDownComponent.StartDownLoadGroup();
                if (_mainDownComponent.isLoading)
                {
                    _backgroundDownComponent.isStopLoad = true;
                }else{
                    _backgroundDownComponent.isStopLoad = false;
                }
                _backgroundDownComponent.StartDownLoadGroup();
            }
            //下载状态矫正
            if (_mainDownComponent.isLoading || _backgroundDownComponent.isLoading)
            {
                DynamicDownManager.instance.SetLowSpeed(true);
            }else{
                DynamicDownManager.instance.SetLowSpeed(false);
            }
        }

        /// <summary>
        /// 加载依赖
        /// </summary>
        /// <param name="guidPath">资源全路径</param>
        /// <param name="parentUrl">父类路径</param>
        /// <param name="dps">依赖项，为空时重新获取</param>
        /// <returns></returns>
        private string[] LoadDependencies(string guidPath,string parentUrl,string[] dps)
        {
            // A null list is fetched from the parent's path; a passed list is reused.
            if (dps==null)
            {
                dps = AssetManager.GetAllDependencies(guidPath);
            }
            
            for (int i = 0; i < dps.Length; i++)
            {
                
                string pathGUId = PathData.GetBundleName(dps[i]);
                ResVO dpsResVO = GameVersion.instance.GetGameResVOByGuid(pathGUId);

                // Entries are overwritten in place with real paths, so the returned array, used as
                // the parent's child list, holds ABAdapter keys rather than bundle names.
                dps[i] = dpsResVO.realPath;
                if (_abAdapter.HasAB(dps[i]) == false)
                {
                    // Plain or persistent dependencies are registered directly. Zipped ones get a
                    // placeholder and a dependency CompressVO keyed by GUID name, then
                    // decompression starts.
                    if (dpsResVO.isPersistentFile || dpsResVO.isZip == false)
                    {
                        AddDependenciesAsset(dps[i], parentUrl);
                    }
                    else if (!_compressvoList.ContainsKey(pathGUId))
                    {
                        _abAdapter.AddAB(dps[i], new ABAsset(dps[i]));
                        CompressVO compressVO = new CompressVO(dps[i],parentUrl,null);
                        _compressvoList.Add(pathGUId, compressVO);
                        LoadCompress(pathGUId);
                    }
                    else
                    {
                        LogManager.instance.LogWarning("has been In compress::" + pathGUId);
                    }
                }
                else
                {
                    // An entry that is already registered is only kept and linked to this parent.
                    ABAsset file = _abAdapter.GetAB(dps[i]);
                    file.isDiscard = false;
                    file.AddParent(parentUrl);
                }
            }
            return dps;
        }

        /// <summary>
        /// Pending decompressions keyed by bundle GUID name. An entry exists from the start of
        /// decompression until DecompressCompeteBack removes it, and blocks a second decompression
        /// of the same bundle.
        /// </summary>
        private Dictionary<string, CompressVO> _compressvoList = new Dictionary<string, CompressVO>(); 

        /// <summary>
        /// 加载压缩包
        /// </summary>
        /// <param name="guidName">压缩包的GUID</param>
        private void LoadCompress(string guidName)
        {
            ResVO resVO = GameVersion.instance.GetGameResVOByGuid(guidName);

            // A missing or nameless resource logs a warning and starts nothing, and the CompressVO
            // stays in the list.
            if (resVO != null && string.IsNullOrEmpty(resVO.name) == false)
            {
                DecompressionAndWriteFileUtil.instance.AddDecompressFile(resVO, DecompressCompeteBack);
            }
            else
            {
                LogManager.instance.LogWarning("LoadAsynAB.LoadCompress>>load and compress is null ::" + guidName);
            }
        }

        //解压结束后的回调
        private void DecompressCompeteBack(string srcFileName,ResVO resVO)
        {
            if (resVO == null)
            {
                LogManager.instance.LogWarning("LoadAsynAB.LoadCompeteBack>> ResVO is null");
                return;
            }
            if (_compressvoList.ContainsKey(resVO.guidName) ==false)
            {
                LogManager.instance.LogWarning("LoadAsynAB.LoadCompeteBack>>ResVO is not in compressList :: " +resVO.guidName);
                return;
            }
            CompressVO compressVO =_compressvoList[resVO.guidName];
            // Removed before use, so a later request for this GUID can start a new decompression.
            _compressvoList.Remove(resVO.guidName);
            if (compressVO==null)
            {
                LogManager.instance.LogWarning("LoadAsynAB.LoadCompeteBack>>_compressvoList.CompressVO is null :: " + resVO.guidName);
                return;
            }
            // For a main bundle, the placeholder entry is initialised, given its child list and
            // then receives every queued request. names, actions and parms share the same index.
            if (compressVO.isDependencies == false)
            {
                ABAsset dpsAsset = _abAdapter.GetAB(compressVO.pathGUId);
                dpsAsset.InitAssetData(null, null);
                dpsAsset.SetIsDependencies(compressVO.isDependencies);
                dpsAsset.childList = compressVO.childList;
                for (int i = 0; i < compressVO.parms.Count; i++)
                {
                    dpsAsset.GetAssetByName(compressVO.names[i], compressVO.actions[i], compressVO.parms[i]);
                }
                _abAdapter.AddLoadAsset(compressVO.pathGUId);
                _abAdapter.AddReadyStartAb(compressVO.pathGUId);
            }
            else
            {
                // A dependency bundle is turned into a dependency entry linked to its parent.
                AddDependenciesAsset(compressVO.pathGUId, compressVO.parentUrl);
            }
        }


        

        /// <summary>
        /// 添加依赖资源
        /// </summary>
        /// <param name="pathGUId">依赖资源的GUID</param>
        /// <param name="parentUrl">父资源的url</param>
        private void AddDependenciesAsset(string pathGUId, string parentUrl)
        {
            // An existing entry, such as the placeholder made during decompression, is reset into
            // a dependency. Otherwise a new dependency entry is created.
            if (_abAdapter.HasAB(pathGUId))
            {
                ABAsset abAsset = _abAdapter.GetAB(pathGUId);
                abAsset.isDiscard = false;

                abAsset.InitAssetData(null, null);
                abAsset.SetIsDependencies(true);
            }
            else
            {
                ABAsset shareAsset = new ABAsset(pathGUId, true, null);
                _abAdapter.AddAB(pathGUId, shareAsset);
            }
            ABAsset dpsAsset = _abAdapter.GetAB(pathGUId);
            dpsAsset.AddParent(parentUrl);
            _abAdapter.AddReadyStartAb(pathGUId);
        }
        /// <summary>
        /// 给指定的ab添加依赖项
        /// </summary>
        /// <param name="pathUrl"></param>
        /// <param name="parentUrl"></param>
        public bool AddCunstomLoadDependenciesAsset(string pathUrl, string parentUrl)
        {
            // Both bundles must already be registered, or nothing changes and false is returned.
            if (_abAdapter.HasAB(pathUrl) == false || _abAdapter.HasAB(parentUrl) == false)
            {
                return false;
            }
            ABAsset dpsAsset = _abAdapter.GetAB(pathUrl);
            dpsAsset.SetIsDependencies(true);
            // The dependency's parents and assets are cleared, so parentUrl becomes its only
            // parent.
            dpsAsset.ClearParent();
            dpsAsset.ClearAssets();
            dpsAsset.AddParent(parentUrl);

            ABAsset parentAsset = _abAdapter.GetAB(parentUrl);
            parentAsset.AddChild(pathUrl);


            return true;
        }

        /// <summary>
        /// 添加实体的文件信息
        /// </summary>
        /// <param name="pathGUId">文件的路径</param>
        /// <param name="assetName">加载文件</param>
        /// <param name="name">加载实体的名字</param>
        /// <param name="list">依赖项</param>
        /// <param name="action">回调方法</param>
        /// <param name="parm">回调参数</param>
        private void AddABAsset(string pathGUId, string assetName, string name, string[] list, Action<object, object> action, object parm,bool isABPackage = false)
        {
            // Creates a non-dependency entry with its child list, queues the requested asset on
            // it, then queues the bundle for loading and starting.
            ABAsset abAsset = new ABAsset(pathGUId, false, null);
            abAsset.isABPackage = isABPackage;
            abAsset.childList = list;
            _abAdapter.AddAB(pathGUId, abAsset);
            abAsset.GetAssetByName(name, action, parm);
            _abAdapter.AddLoadAsset(pathGUId);
            _abAdapter.AddReadyStartAb(pathGUId);
        }
       
    }
}
