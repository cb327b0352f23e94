/*
 * Drives one download lane, foreground or background, over a wait queue of resource groups that is
 * static and so shared by every instance. The Add methods find or create a group keyed by path
 * name in that queue, add the missing files and stored callbacks, then call StartDownLoadGroup.
 * That call takes the first queued group of this lane's kind, prunes files that already exist and
 * hands the rest to a DownQueuest. Progress, completion and error callbacks from the queue update
 * the held group, send events named after its path and report back through onGroupLoadComplete or
 * onGroupLoadError. _curDownLoadGroup, _isLoading and isStopLoad together decide whether a start
 * call resumes, skips or takes a new group.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace GameFrameWork
{
    /// <summary>
    /// 动态资源下载器
    /// </summary>
    internal class DownLoadResComponent
    {
        /// <summary>
        /// 下载类型
        /// </summary>
        public enum DownLoadType
        {
            /// <summary>
            /// A front component only takes groups whose isBackground is false, and a back
            /// component only background groups; see the GetNextDownLoadGroup call in
            /// StartDownLoadGroup.
            /// </summary>
            front = 0,
            back = 1,
        }

        /// <summary>
        /// 等待下载的资源组
        /// </summary>
        private static List<DownLoadResVOGroup> _waitDownLoadGroup = new List<DownLoadResVOGroup>();

        private DownQueuest _downQueuest;
        /// <summary>
        /// 当前下载的资源组
        /// </summary>
        private DownLoadResVOGroup _curDownLoadGroup;
        /// <summary>
        /// 正在下载相同资源的另一个下载器
        /// </summary>
        private DownLoadResComponent _otherDownLoadComponent;
        /// <summary>
        /// 是否暂停下载
        /// </summary>
        public bool isStopLoad;
        /// <summary>
        /// Set true only when a group is handed to the queue, and set false only inside
        /// StartDownLoadGroup or OnDownError's restart. A completed group alone leaves it true
        /// until the next StartDownLoadGroup call.
        /// </summary>
        private bool _isLoading;
        /// <summary>
        /// 资源组下载完成回调
        /// </summary>
        public Action<DownLoadResComponent, DownLoadResVOGroup> onGroupLoadComplete;
        /// <summary>
        /// 资源组下载错误回调
        /// </summary>
        public Action<DownLoadResComponent> onGroupLoadError;
        /// <summary>
        /// 检测资源是否已在别的下载器中下载
        /// </summary>
        public Func<DownLoadResComponent, ResVO, bool> onCheckResExclude;
        /// <summary>
        /// Fixed at construction; it selects which queued groups this component takes and whether
        /// timeouts cancel retries in OnDownError.
        /// </summary>
        private DownLoadType _curDownLoadType;

        public DownLoadResComponent(DownLoadType type)
        {
            _curDownLoadType = type;
        }

        /// <summary>
        /// Created on first use with one request at a time and isDynamicRes set. Init is called
        /// before each group starts and after an error.
        /// </summary>
        public DownQueuest downQueuest
        {
            get
            {
                if (_downQueuest == null)
                {
                    _downQueuest = new DownQueuest();
                    _downQueuest.MAX_LOAD_REQUEST = 1;
                    _downQueuest.isDynamicRes = true;
                }
                return _downQueuest;
            }
        }

        public bool isLoading
        {
            get { return _isLoading; }
        }

        public DownLoadType curDownLoadType
        {
            get { return _curDownLoadType; }
        }

        /// <summary>
        /// Records a component that is holding a group which shares a file now downloading here, so
        /// OnDownProcess can copy progress into that group. It is cleared only when a group
        /// completes here.
        /// </summary>
        public void AddOtherDownLoadComponent(DownLoadResComponent downLoadComponent)
        {
            _otherDownLoadComponent = downLoadComponent;
        }

        /// <summary>
        /// 添加单个后台下载资源
        /// </summary>
        /// <param name="resVO"></param>
        /// <returns>是否需要下载</returns>
        public bool AddBackgroundDownLoad(ResVO resVO)
        {
            // A file that is already present queues nothing. Otherwise the group is keyed by the
            // resource name and, being background, is appended at the tail. No callbacks are
            // stored, so its completion only sends events.
            if (AssetManager.CheckResExists(resVO))
            {
                return false;
            }
            DownLoadResVOGroup group = InitDownLoadResVOGroup(resVO.name, true);
            group.AddDownLoadResVO(resVO);
            // If this component is already loading, the call returns at once and the group waits
            // in the shared queue.
            StartDownLoadGroup();
            return true;
        }

        /// <summary>
        /// 添加后台下载资源及其依赖
        /// </summary>
        /// <returns>是否需要下载</returns>
        public bool AddBackgroundDownLoad(string srcPathName, ResVO resVO, string[] dps, Action<object, object> action, object parm, bool isABPackage)
        {
            // The group is created only at the first missing file, either the resource itself or a
            // dependency. If nothing is missing the method returns false and the caller loads
            // directly.
            DownLoadResVOGroup group = null;
            if (AssetManager.CheckResExists(resVO) == false)
            {
                group = InitDownLoadResVOGroupBackground(srcPathName, false);
                group.AddDownLoadResVO(resVO);
            }
            for (int i = 0; i < dps.Length; i++)
            {
                // Dependency entries are converted to bundle names before the version lookup, the
                // same conversion LoadAsynAB.LoadDependencies uses.
                string pathGUId = PathData.GetBundleName(dps[i]);
                ResVO dpsResVO = GameVersion.instance.GetGameResVOByGuid(pathGUId);
                if (AssetManager.CheckResExists(dpsResVO) == false)
                {
                    if (group == null)
                    {
                        group = InitDownLoadResVOGroupBackground(srcPathName, false);
                    }
                    group.AddDownLoadResVO(dpsResVO);
                }
            }
            if (group != null)
            {
                // Each call appends its callback and parm at the same index, so two requests for
                // one path, made before its group starts, both get called back. isABPackage is
                // overwritten, so the last caller's value wins.
                group.actions.Add(action);
                group.parms.Add(parm);
                group.isABPackage = isABPackage;
                StartDownLoadGroup();
                return true;
            }
            return false;
        }

        /// <summary>
        /// 添加前台动态下载资源及其依赖
        /// </summary>
        /// <returns>是否需要下载</returns>
        public bool AddDynamicDownLoad(string srcPathName, ResVO resVO, string[] dps, Action<object, object> action, object parm, bool isABPackage)
        {
            // Same as the background variant, but it goes through InitDownLoadResVOGroup. That
            // turns a matching waiting group into a foreground group, and a new group gets one
            // retry at the queue head.
            DownLoadResVOGroup group = null;
            if (AssetManager.CheckResExists(resVO) == false)
            {
                group = InitDownLoadResVOGroup(srcPathName, false);
                group.AddDownLoadResVO(resVO);
            }
            for (int i = 0; i < dps.Length; i++)
            {
                string pathGUId = PathData.GetBundleName(dps[i]);
                ResVO dpsResVO = GameVersion.instance.GetGameResVOByGuid(pathGUId);
                if (AssetManager.CheckResExists(dpsResVO) == false)
                {
                    if (group == null)
                    {
                        group = InitDownLoadResVOGroup(srcPathName, false);
                    }
                    group.AddDownLoadResVO(dpsResVO);
                }
            }
            if (group != null)
            {
                group.actions.Add(action);
                group.parms.Add(parm);
                group.isABPackage = isABPackage;
                StartDownLoadGroup();
                return true;
            }
            return false;
        }

        /// <summary>
        /// 资源是否在当前下载组中
        /// </summary>
        /// <param name="resVO"></param>
        /// <param name="isCheckLoading">是否要求正在下载</param>
        /// <returns></returns>
        public bool IsLoadingRes(ResVO resVO, bool isCheckLoading)
        {
            // With isCheckLoading true, a component that holds a group but is stopped reports
            // false. With false, the held group is searched whatever the loading state.
            if (isCheckLoading && isLoading == false)
            {
                return false;
            }
            if (_curDownLoadGroup == null)
            {
                return false;
            }
            // Files are matched by resource name, the key of downLoadMap.
            foreach (KeyValuePair<string, ResVO> pair in _curDownLoadGroup.downLoadMap)
            {
                if (pair.Key == resVO.name)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 获取或创建后台下载组
        /// </summary>
        /// <param name="pathName"></param>
        /// <param name="addEnd">是否加到队尾</param>
        /// <returns></returns>
        private DownLoadResVOGroup InitDownLoadResVOGroupBackground(string pathName, bool addEnd)
        {
            // Only the wait queue is searched. A group already taken as some component's current
            // group is not found, so a request for that path makes a second group. A found group
            // is moved to the head when addEnd is false, with its flags untouched. For example, a
            // queue of A, B, C and a request for C gives C, A, B.
            DownLoadResVOGroup group = null;
            int index = -1;
            for (int i = 0; i < _waitDownLoadGroup.Count; i++)
            {
                DownLoadResVOGroup waitGroup = _waitDownLoadGroup[i];
                if (waitGroup.pathName == pathName)
                {
                    index = i;
                    group = waitGroup;
                    break;
                }
            }
            if (group == null)
            {
                group = new DownLoadResVOGroup();
                group.pathName = pathName;
                group.errorRetryTime = 0;
                group.isBackground = true;
                if (addEnd)
                {
                    _waitDownLoadGroup.Add(group);
                }
                else
                {
                    _waitDownLoadGroup.Insert(0, group);
                }
            }
            else if (index != -1 && addEnd == false)
            {
                _waitDownLoadGroup.RemoveAt(index);
                _waitDownLoadGroup.Insert(0, group);
            }
            return group;
        }

        /// <summary>
        /// 获取或创建下载组
        /// </summary>
        /// <param name="pathName"></param>
        /// <param name="isBackground"></param>
        /// <returns></returns>
        private DownLoadResVOGroup InitDownLoadResVOGroup(string pathName, bool isBackground)
        {
            // A found group is not moved. A foreground request turns it into a foreground group,
            // so the front component now takes it, and clears fileSizeMap so size shares are
            // rebuilt on the next progress read. A new foreground group gets one retry and goes to
            // the head; a new background group gets none and goes to the tail.
            DownLoadResVOGroup group = null;
            for (int i = 0; i < _waitDownLoadGroup.Count; i++)
            {
                DownLoadResVOGroup waitGroup = _waitDownLoadGroup[i];
                if (waitGroup.pathName == pathName)
                {
                    group = waitGroup;
                    if (isBackground == false)
                    {
                        group.isBackground = false;
                        group.fileSizeMap.Clear();
                    }
                    break;
                }
            }
            if (group == null)
            {
                group = new DownLoadResVOGroup();
                group.pathName = pathName;
                if (isBackground)
                {
                    group.errorRetryTime = 0;
                    group.isBackground = true;
                    _waitDownLoadGroup.Add(group);
                }
                else
                {
                    group.errorRetryTime = 1;
                    group.isBackground = false;
                    _waitDownLoadGroup.Insert(0, group);
                }
            }
            return group;
        }

        /// <summary>
        /// 重新检测下载列表，去掉已存在的资源
        /// </summary>
        /// <param name="group"></param>
        /// <returns>false表示有资源正在别的下载器中下载</returns>
        private bool ReCheckDownLoadMap(DownLoadResVOGroup group)
        {
            // Names of files already present are collected and removed after the loop, because the
            // dictionary can't be changed while it is being enumerated.
            List<string> existList = new List<string>();
            foreach (KeyValuePair<string, ResVO> pair in group.downLoadMap)
            {
                if (AssetManager.CheckResExists(pair.Value))
                {
                    existList.Add(pair.Key);
                    continue;
                }
                // A missing file is allowed only when the exclude check exists and reports that no
                // other component is loading it. In LoadAsynAB, a true answer also registers this
                // component with the other one.
                if (onCheckResExclude != null && onCheckResExclude(this, pair.Value) == false)
                {
                    continue;
                }
                // Stops at the first shared file, before any removals, so the group keeps all its
                // entries.
                return false;
            }
            foreach (string name in existList)
            {
                group.downLoadMap.Remove(name);
                group.progressMap.Remove(name);
                if (group.fileSizeMap.ContainsKey(name))
                {
                    // Any removed file that had a size share invalidates all shares. Clearing
                    // makes InitFileSize recompute them from the remaining files.
                    group.fileSizeMap.Clear();
                }
            }
            return true;
        }

        /// <summary>
        /// 开始下载资源组
        /// </summary>
        public void StartDownLoadGroup()
        {
            bool getNext = true;
            // A held group is either in flight, so nothing is done, or it was left by a stop, in
            // which case it is resumed instead of taking a new one.
            if (_curDownLoadGroup != null)
            {
                if (_isLoading)
                {
                    return;
                }
                getNext = false;
            }
            // A stopped component keeps any held group. LoadAsynAB.CheckRestartComponent clears
            // isStopLoad and calls this method again to resume it.
            if (isStopLoad)
            {
                _isLoading = false;
                return;
            }
            if (getNext)
            {
                // The taken group leaves the shared queue here. Groups inserted at the head
                // therefore run first.
                _curDownLoadGroup = GetNextDownLoadGroup(_curDownLoadType == DownLoadType.back);
            }
            if (_curDownLoadGroup == null)
            {
                _isLoading = false;
                return;
            }
            // The other component is fetching a shared file, so this one stops itself and keeps
            // the group. OnDownProcess on the other component mirrors that file's progress into
            // it.
            if (ReCheckDownLoadMap(_curDownLoadGroup) == false)
            {
                isStopLoad = true;
                _isLoading = false;
                return;
            }
            // Any started group turns low speed on. CheckRestartComponent in LoadAsynAB turns it
            // off when neither component is loading.
            DynamicDownManager.instance.SetLowSpeed(true);
            _isLoading = true;
            downQueuest.Init();
            // The whole downLoadMap is handed over after Init resets the queue.
            downQueuest.OnStartDownAssets(ResManager.instance.resIPAddress, _curDownLoadGroup.downLoadMap, OnDownComplete, OnDownProcess, OnDownError);
        }

        /// <summary>
        /// 取出下一个下载组
        /// </summary>
        /// <param name="isBackground"></param>
        /// <returns></returns>
        private DownLoadResVOGroup GetNextDownLoadGroup(bool isBackground)
        {
            // Takes the first group of the requested kind in queue order and removes it from the
            // queue. If none matches it returns null.
            DownLoadResVOGroup group = null;
            int index = -1;
            for (int i = 0; i < _waitDownLoadGroup.Count; i++)
            {
                if (_waitDownLoadGroup[i].isBackground == isBackground)
                {
                    index = i;
                    break;
                }
            }
            if (index >= 0)
            {
                group = _waitDownLoadGroup[index];
                _waitDownLoadGroup.RemoveAt(index);
            }
            return group;
        }

        private void OnDownComplete(ResCompleteVO completeVO, DownRequest eq)
        {
            // eq can be null, in which case the complete event carries a null resource.
            ResVO resVO = null;
            if (eq != null)
            {
                resVO = eq.resVO;
                resVO.ClearRealPathCache();
            }
            // Called per file. Only the final call ends the group.
            if (completeVO.isEnd)
            {
                _otherDownLoadComponent = null;
                // The payload ends with false; LoadAsynAB.DownLoadRes sends true on the same event
                // name when nothing had to be downloaded.
                EventManager.instance.SendEvent(_curDownLoadGroup.completeEventName, ResManager.instance, new object[] { _curDownLoadGroup.pathName, resVO, false });
                DownLoadResVOGroup group = _curDownLoadGroup;
                // Cleared before onGroupLoadComplete because _isLoading is still true. A group
                // still held at that point would make the restart inside that callback return
                // without taking the next group.
                _curDownLoadGroup = null;
                if (onGroupLoadComplete != null)
                {
                    onGroupLoadComplete(this, group);
                }
            }
        }

        private void OnDownProcess(DownRequest eq, float processValue, int fileTotalSize = 0)
        {
            // Progress is stored per file. curProgress weights each file by its share of the total
            // size: sizes 300 and 100 give shares 0.75 and 0.25, so progress 1 and 0 reads as
            // 0.75.
            _curDownLoadGroup.progressMap[eq.resVO.name] = processValue;
            EventManager.instance.SendEvent(_curDownLoadGroup.progressEventName, ResManager.instance, new object[] { _curDownLoadGroup.pathName, _curDownLoadGroup.curProgress, _curDownLoadGroup.totalSize });
            // The check passes false because the other component stopped itself in
            // ReCheckDownLoadMap, so it is not loading but still holds the group containing this
            // file.
            if (_otherDownLoadComponent != null && _otherDownLoadComponent.IsLoadingRes(eq.resVO, false))
            {
                DownLoadResVOGroup otherGroup = _otherDownLoadComponent._curDownLoadGroup;
                otherGroup.progressMap[eq.resVO.name] = processValue;
                EventManager.instance.SendEvent(otherGroup.progressEventName, ResManager.instance, new object[] { otherGroup.pathName, otherGroup.curProgress, otherGroup.totalSize });
            }
        }

        private void OnDownError(DownRequest eq, RequestErorr error)
        {
            AsynErrorVO errorVO = new AsynErrorVO();
            if (eq.resVO != null)
            {
                errorVO.msg = "动态资源下载失败：error:" + error.error + ",name:" + eq.resVO.name + ",url:" + eq.requestURL;
            }
            else
            {
                errorVO.msg = "动态资源下载失败：error:" + error.error + ",url:" + eq.requestURL;
            }
            Hashtable data = new Hashtable();
            // Each failure is reported with the file name, or "null" when the request has no
            // resource, plus the URL and error text.
            data.Add("type", BigDataType.DYNAMIC_DOWN_ERROR);
            if (eq.resVO != null)
            {
                data.Add("fileName", eq.resVO.name);
            }
            else
            {
                data.Add("fileName", "null");
            }
            data.Add("url", eq.requestURL);
            data.Add("error", error.error);
            data.Add("overCount", error.SetOverTimeCount());
            BigDataManager.instance.Send(data);
            LogManager.instance.LogInfo(errorVO.msg);
            // A timed-out foreground group is not retried and goes straight to the error event.
            if (_curDownLoadType == DownLoadType.front && error.isOverTime)
            {
                _curDownLoadGroup.errorRetryTime = 0;
            }
            // Foreground groups start with one retry and background groups with none, so a
            // foreground group is queued again at most once, at the tail and in the same lane.
            if (_curDownLoadGroup.errorRetryTime > 0)
            {
                _curDownLoadGroup.errorRetryTime--;
                _waitDownLoadGroup.Add(_curDownLoadGroup);
            }
            else
            {
                EventManager.instance.SendEvent(_curDownLoadGroup.errorEventName, ResManager.instance, new object[] { _curDownLoadGroup.pathName, eq.resVO, errorVO });
            }
            // The failed group's files still waiting in the queue are dropped with it.
            downQueuest.Init();
            // Cleared first so the following StartDownLoadGroup takes the next group instead of
            // treating this one as held.
            _curDownLoadGroup = null;
            StartDownLoadGroup();
            if (onGroupLoadError != null)
            {
                // LoadAsynAB's handler calls StartDownLoadGroup again; if a group has just
                // started, that call returns at once.
                onGroupLoadError(this);
            }
        }

        /// <summary>
        /// 查询路径是否正在下载
        /// </summary>
        public bool GetPathIsDown(string path, out float progress, out int totalSize)
        {
            // Only the held group is checked, whether or not it is loading. progress is the
            // size-weighted fraction and totalSize is the sum of the files' sizes.
            progress = 0f;
            totalSize = 0;
            if (_curDownLoadGroup != null && _curDownLoadGroup.pathName == path)
            {
                progress = _curDownLoadGroup.curProgress;
                totalSize = _curDownLoadGroup.totalSize;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 查询路径是否在等待下载
        /// </summary>
        public static bool GetPathInWatiingDown(string path)
        {
            // Static because the queue is shared. It finds groups of either lane that are waiting,
            // but not ones already taken by a component.
            if (_waitDownLoadGroup.Count > 0)
            {
                for (int i = 0; i < _waitDownLoadGroup.Count; i++)
                {
                    if (_waitDownLoadGroup[i].pathName == path)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
