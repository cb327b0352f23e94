using System;
using System.Collections.Generic;

namespace GameFrameWork
{
    /// <summary>
    /// 下载资源组
    /// </summary>
    internal class DownLoadResVOGroup
    {
        /// <summary>
        /// 是否是ab打包资源
        /// </summary>
        public bool isABPackage;
        /// <summary>
        /// 存储图集的加载方法
        /// </summary>
        public List<Action<object,object>> actions = new List<Action<object,object>>();
        /// <summary>
        /// 是否是后台下载资源
        /// </summary>
        public bool isBackground;
        /// <summary>
        /// 下载路径
        /// </summary>
        public string pathName = string.Empty;
        /// <summary>
        /// 错误重试
        /// </summary>
        public int errorRetryTime;
        /// <summary>
        /// 存储加载的方法参数
        /// </summary>
        public List<object> parms = new List<object>();

        /// <summary>
        /// 加载资源字典
        /// </summary>
        public Dictionary<string, ResVO> downLoadMap = new Dictionary<string, ResVO>();

        /// <summary>
        /// 加载进度字典
        /// </summary>
        public Dictionary<string, float> progressMap = new Dictionary<string, float>();

        /// <summary>
        /// 资源大小字典
        /// </summary>
        public Dictionary<string, float> fileSizeMap = new Dictionary<string, float>();

        public DownLoadResVOGroup()
        {
        }

        private string _progressEventName;
        /// <summary>
        /// Each event name is built on first read and cached, so pathName must be set before
        /// anything reads it; a later change to pathName does not change the name.
        /// </summary>
        public string progressEventName
        {
            get
            {
                if (_progressEventName == null)
                {
                    _progressEventName = "DYNAMIC_RES_DOWN_LOAD_PROGRESS_" + pathName;
                }
                return _progressEventName;
            }
        }

        private string _completeEventName;
        public string completeEventName
        {
            get
            {
                if (_completeEventName == null)
                {
                    _completeEventName = "DYNAMIC_RES_DOWN_LOAD_COMPLETE_" + pathName;
                }
                return _completeEventName;
            }
        }

        private string _errorEventName;
        public string errorEventName
        {
            get
            {
                if (_errorEventName == null)
                {
                    _errorEventName = "DYNAMIC_RES_DOWN_LOAD_ERROR_" + pathName;
                }
                return _errorEventName;
            }
        }

        /// <summary>
        /// Overall progress in 0..1, weighted by each file's share of the group size. Example:
        /// sizes 300 and 100 at progress 0.5 and 1 give 0.5*0.75 + 1*0.25 = 0.625.
        /// </summary>
        public float curProgress
        {
            get
            {
                InitFileSize();
                float result = 0;
                foreach (KeyValuePair<string, float> pair in progressMap)
                {
                    result += pair.Value * fileSizeMap[pair.Key];
                }
                return result;
            }
        }

        /// <summary>
        /// Sum of the sizes of every file in the group, recomputed on each read.
        /// </summary>
        public int totalSize
        {
            get
            {
                int result = 0;
                foreach (KeyValuePair<string, ResVO> pair in downLoadMap)
                {
                    result += pair.Value.size;
                }
                return result;
            }
        }

        /// <summary>
        /// A name already in the group is ignored. A new entry starts at progress 0, so it counts
        /// toward curProgress at once, and the size shares are rebuilt with it.
        /// </summary>
        public void AddDownLoadResVO(ResVO resVO)
        {
            if (downLoadMap.ContainsKey(resVO.name) == false)
            {
                downLoadMap.Add(resVO.name, resVO);
                progressMap.Add(resVO.name, 0);
                fileSizeMap.Clear();
            }
        }

        /// <summary>
        /// Size shares are computed once and reused. fileSizeMap is cleared whenever the file set
        /// changes, which forces a rebuild here. An empty group leaves the map empty.
        /// </summary>
        private void InitFileSize()
        {
            if (fileSizeMap.Count > 0)
            {
                return;
            }

            int total = 0;
            if (downLoadMap.Count <= 0)
                return;
            foreach (KeyValuePair<string, ResVO> pair in downLoadMap)
            {
                total += pair.Value.size;
            }

            foreach (KeyValuePair<string, ResVO> pair in downLoadMap)
            {
                fileSizeMap.Add(pair.Key, pair.Value.size / (float) total);
            }
        }

        /// <summary>
        /// Debug text listing the background flag and every file name in the group.
        /// </summary>
        public string GetAllDownName()
        {
            string loadState = "加载的状态：" + isBackground + ",";
            foreach (KeyValuePair<string, ResVO> pair in downLoadMap)
            {
                loadState += "resName:" + pair.Value.name + "\n";
            }
            return loadState;
        }
    }
}
