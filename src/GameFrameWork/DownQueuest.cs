/*
 * Runs a batch of resource downloads through a staged pipeline. Each request moves from the wait
 * list to the download list, then to the decompress list once its bytes arrive, and ends in the
 * complete or error list. Every list is keyed by URL except the decompress list, which uses the
 * resource's guidName. OnStartDownAssets builds one URL per resource and hands it to DownAsset,
 * which starts the request at once while fewer than MAX_LOAD_REQUEST are downloading and otherwise
 * parks it. DownRequest and the decompression utility call back into this class, and each finished
 * decompression or failure starts the next waiting request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Security.Cryptography;
using DG.Tweening;
using GameFrameWork;
using UnityEngine;

namespace GameFrameWork
{
    public class DownQueuest
    {
        /// <summary>
        /// Counts only _downList; a download that has finished but is still decompressing frees its
        /// slot, yet the next waiting request starts only when decompression or a failure ends.
        /// </summary>
        public int MAX_LOAD_REQUEST = 1;//最大同时加载数
        /// <summary>
        /// Only switches on extra log lines and is passed on to the decompression utility.
        /// </summary>
        public bool isDynamicRes;
        private Dictionary<string, DownRequest> _waitList = new Dictionary<string, DownRequest>();//等待下载队列
        private Dictionary<string, DownRequest> _downList = new Dictionary<string, DownRequest>();//正在下载队列
        private Dictionary<string, DownRequest> _decompressList = new Dictionary<string, DownRequest>();//正在解压队列
        private Dictionary<string, DownRequest> _completeList = new Dictionary<string, DownRequest>();//下载完成队列
        private Dictionary<string, DownRequest> _errorList = new Dictionary<string, DownRequest>();//下载错误队列

        /// <summary>
        /// Number of resources in the current batch, sent unchanged as allRes in every
        /// ResCompleteVO.
        /// </summary>
        private int allResTime = 0;
        private Action<ResCompleteVO, DownRequest> _completeFunc;//完成后处理函数
        private Action<DownRequest, float, int> _progressFunc;//进度处理函数
        private Action<DownRequest, RequestErorr> _errorFunc;//错误处理函数

        public bool isEnd
        {
            get
            {
                // Completed requests do not count but failed ones do: once anything lands in
                // _errorList, isEnd stays false until Init clears the lists.
                return _downList.Count <= 0 && _waitList.Count <= 0 && _decompressList.Count <= 0 && _errorList.Count <= 0;
            }
        }

        /// <summary>
        /// OnStartDownAssets clears no list, so without Init a new batch still sees earlier
        /// completed and failed URLs.
        /// </summary>
        public void Init()
        {
            _waitList.Clear();
            _downList.Clear();
            _decompressList.Clear();
            _completeList.Clear();
            _errorList.Clear();
        }
   
        public void OnStartDownAssets(string ip, Dictionary<string, ResVO> list, Action<ResCompleteVO, DownRequest> completeFunc,
            Action<DownRequest, float, int> progressFunc = null, Action<DownRequest, RequestErorr> errorFunc = null)
        {
            // The callbacks belong to the whole queue, so requests still running from an earlier
            // batch report to the new ones.
            _completeFunc = completeFunc;
            _progressFunc = progressFunc;
            _errorFunc = errorFunc;
            allResTime = 0;
            if (list.Count > 0)
            {
                allResTime = list.Count;
                List<ResVO> arrLists = new List<ResVO>(list.Values);
                // SortHandler moves the ABAsset entry after all others, so it is requested last;
                // List.Sort does not keep the original order of the remaining entries.
                arrLists.Sort(SortHandler);
                foreach (var item in arrLists)
                {
                    string curPath = null;
                    string curIp = null;
                    if (item.isCustomAsset)
                    {
                        //custompackage
                        curPath = item.name;
                        // Custom assets go directly under ip by name, without the compressed or
                        // uncompressed folder.
                        curIp = ip + curPath;
                    }
                    else if (item.isZip)
                    {
                        // The choice depends on guidName, e.g. guidName "x.ab" with wwwPath
                        // "ui/x.ab" gives "ui/x.zip", while an extensionless guidName with wwwPath
                        // "ui/x" gives "ui/x.zip" by appending.
                        string extension = Path.GetExtension(item.guidName);
                        if (!string.IsNullOrEmpty(extension))
                        {
                            // Only the extension at the end of wwwPath becomes ".zip".
                            curPath = Path.ChangeExtension(item.wwwPath, ".zip");
                        }
                        else
                        {
                            curPath = item.wwwPath + ".zip";
                        }
                        curIp = ip + PathData.URL_COMPRESS_ASSET + "/" + curPath;
                    }
                    else
                    {
                        curPath = item.wwwPath;
                        curIp = ip + PathData.URL_UNCOMPRESS_ASSET + "/" + curPath;
                    }
                    // Every URL goes through DownAsset, which filters out duplicates within the
                    // batch and URLs already completed.
                    DownAsset(curIp, item);
                }
            }
            else
            {
				// With nothing to download, the batch is reported finished at once with isEnd
				// true, allRes 0 and no request; an exception thrown by the callback is only
				// logged.
				try
				{
                	completeFunc(new ResCompleteVO(true, allResTime), null);
				}
				catch(Exception ex)
				{
					LogManager.instance.LogWarning("exception:" + ex.Message);
				}
				
            }
        }

        private int SortHandler(ResVO resVO1, ResVO resVO2)
        {
            // Ranks ABAsset above everything else and treats every other pair as equal.
            if (resVO1.name == "ABAsset")
            {
                return 1;
            }
            else if (resVO2.name == "ABAsset")
            {
                return -1;
            }
            return 0;
        }

        //开始下载资源文件
        private void DownAsset(string url, ResVO resVO)
        {
            // The URL is trimmed before it is used as a key, so URLs differing only by surrounding
            // spaces count as the same one; an empty result is reported as done with no request
            // instead of being downloaded.
            url = url.Trim();
            if (String.IsNullOrEmpty(url))
            {
                if (_completeFunc != null)
                {
                    ResCompleteVO comVO = new ResCompleteVO(isEnd, allResTime);
                    _completeFunc(comVO, null);
                }
                return;
            }
            // A URL already completed in this queue is answered with its stored request, without
            // downloading again.
            if (_completeList.ContainsKey(url))
            {
                if (_completeFunc != null)
                {
                    ResCompleteVO comVO = new ResCompleteVO(isEnd, allResTime);
                    _completeFunc(comVO, _completeList[url]);
                }
                return;
            }
            // A URL already downloading or waiting is dropped with no callback of its own; its
            // result arrives through the first request's report.
            if (_downList.ContainsKey(url) || _waitList.ContainsKey(url))
            {
                return;
            }
            if (_downList.Count < MAX_LOAD_REQUEST)
            {
                // This constructor starts the coroutine itself, so the request is registered in
                // _downList right after its download has begun.
                DownRequest req = new DownRequest(url, resVO, RequestComplete, RequestError, RequestProgress);
                _downList.Add(url, req);
                if (isDynamicRes)
                {
                    LogManager.DebugLog("动态开始加载 资源：name:" + resVO.name + ",url:" + url);
                }
                return;
            }
            // The parameterless constructor does not start loading; CheckStartDown calls StartLoad
            // later.
            DownRequest waitReq = new DownRequest();
            waitReq.requestURL = url;
            waitReq.resVO = resVO;
            waitReq.completeFunction = RequestComplete;
            waitReq.errorFunction = RequestError;
            waitReq.processFunction = RequestProgress;
            _waitList.Add(url, waitReq);
        }

        //进行下载队列检测(等待的文件队列)
        void CheckStartDown()
        {
            if (_downList.Count < MAX_LOAD_REQUEST && _waitList.Count > 0)
            {
                // Takes whichever entry the dictionary enumerates first and starts at most one
                // request per call.
                KeyValuePair<string, DownRequest> pair = _waitList.ElementAt(0);
                DownRequest eq = pair.Value;
                _waitList.Remove(pair.Key);
                eq.StartLoad();
                _downList[eq.requestURL] = eq;
            }
        }

        void DecompressErrorBack(string fileName, ResVO resVO)
        {
            // A failed LuaScript decompression triggers the game's repair and restart instead; the
            // entry stays in _decompressList and no error callback runs.
            if (resVO != null && resVO.name == "Assets/ResourcesData/LuaScript")
            {
                GameManager.instance.BtnFixGame();
                GameManager.instance.RestartGame();
                return;
            }
            // fileName has to be the guidName key that RequestComplete used, otherwise the
            // Dictionary indexer throws.
            DownRequest eq = _decompressList[fileName];
            _decompressList.Remove(fileName);
            _errorList[eq.requestURL] = eq;
            if (_errorFunc != null)
            {
                RequestErorr re = new RequestErorr(string.Empty, "解压出现错误");
                _errorFunc(eq, re);
            }
            CheckStartDown();
        }

        //解压成功文件回调
        void DecompressCallBack(string fileName, ResVO resVO)
        {
            DownRequest eq = _decompressList[fileName];
            _decompressList.Remove(fileName);
            if (isDynamicRes && resVO != null)
            {
                LogManager.DebugLog("动态资源解压成功 资源：name:" + resVO.name + ",url:" + eq.requestURL);
            }
            // The request is filed as complete and the next waiting one started before the
            // callback, so isEnd in the report already reflects both.
            _completeList[eq.requestURL] = eq;
            CheckStartDown();
            if (_completeFunc != null)
            {
                ResCompleteVO comVO = new ResCompleteVO(isEnd, allResTime);
                _completeFunc(comVO, eq);
            }
        }

        //下载成功回调(需要存储文件)
        void RequestComplete(DownRequest eq)
        {
            if (isDynamicRes && eq.resVO != null)
            {
                LogManager.DebugLog("动态加载成功 资源：name:" + eq.resVO.name + ",url:" + eq.requestURL);
            }
            // The request moves to _decompressList before decompression is queued, so a callback
            // made even during AddDecompressFile finds it under guidName.
            _downList.Remove(eq.requestURL);
            _decompressList[eq.resVO.guidName] = eq;
            DecompressionAndWriteFileUtil.instance.AddDecompressFile(eq.model, eq.resVO, true, DecompressCallBack, DecompressErrorBack, eq.resVO.isZip, isDynamicRes);
        }

        //下载错误回调
        void RequestError(DownRequest eq, RequestErorr error)
        {
            // The next waiting request starts after listeners are told, so one that restarts
            // the queue from its error callback keeps the slot for its own requests.
            _errorList[eq.requestURL] = eq;
            _downList.Remove(eq.requestURL);
            if (_errorFunc != null)
            {
                _errorFunc(eq, error);
            }
            CheckStartDown();
        }

        /// <summary>
        /// Forwarded unchanged; DownRequest always passes 1 as the size argument.
        /// </summary>
        void RequestProgress(DownRequest eq, float processValue, int fileTotalSize = 0)
        {
            if (_progressFunc != null)
            {
                _progressFunc(eq, processValue, fileTotalSize);
            }
        }
    }
}
