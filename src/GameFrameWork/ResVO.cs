/*
 * Describes one resource and resolves where it lives. That can be a persistent copy under the
 * uncompressed asset folder, the bundled streaming copy, a zipped path under the compressed
 * folder, or a download name carrying a hash or version suffix. Identity and the first dependency
 * path are set through SetResData. Custom assets sit directly under the persistent or streaming
 * root instead of the uncompressed folder.
 */
using GameFrameWork;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// 资源类
/// </summary>
namespace GameFrameWork
{
    [System.Serializable]
    public class ResVO
    {
        private bool _isZip = false;        //是否需要压缩
        private bool _dynamic = false;      //是否动态资源
        /// <summary>
        /// Filled by realPath and emptied by ClearRealPathCache. isPersistentFile compares against
        /// it.
        /// </summary>
        private string _realPathCache = string.Empty;  //动态缓存
        private string _wwwPath;
        public List<string> dependPathLists = new List<string>();
        private string _abHashStr;
        private bool _writeVersionNow;
        public bool isUpdateCurVersioConfig = false;    //是否需要更新当前设备中的资源
        public string group;

        public string name { get; private set; }        //资源名
        public bool isZip { get { return _isZip; } set { _isZip = value; } }              //是否压缩 
        public bool dynamic { get { return _dynamic; } set { _dynamic = value; } }           //是否动态下载
        /// <summary>
        /// Returns false without touching the disk when realPath has already resolved to the
        /// streaming copy. Otherwise it checks whether the persistent file exists.
        /// </summary>
        public bool isPersistentFile             
        {
            get
            {
                string path = StreamingFileUtil.GetWWWStreamFilePath(PathData.URL_UNCOMPRESS_ASSET) + "/" + guidName;
                if(_realPathCache == path)
                {
                    return false;
                }
                string filePath = null;
                if (isCustomAsset)
                { 
                    filePath = PersistentFileUtil.GetPersistentFilePath(guidName);
                }
                else
                {
                    filePath = PersistentFileUtil.GetPersistentFilePath(PathData.URL_UNCOMPRESS_ASSET) + "/" + guidName;
                }
                return File.Exists(filePath);
            }
        }
        /// <summary>
        /// Checks the bundled streaming assets for the same relative path that isPersistentFile
        /// uses.
        /// </summary>
        public bool isStreamingFile              
        {
            get
            {
                string filePath = null;
                if (isCustomAsset)
                {
                    filePath = guidName;
                }
                else
                {
                    filePath = PathData.URL_UNCOMPRESS_ASSET + "/" + guidName;
                }
                return StreamingFileUtil.IsExistFile(filePath);
            }
        }           
        public void ClearRealPathCache()
        {
            _realPathCache = string.Empty;
        }
        /// <summary>
        /// Resolved once and then cached until ClearRealPathCache is called. A persistent copy
        /// wins; a zipped resource always maps to the persistent path, since it only becomes usable
        /// after extraction there; otherwise the bundled streaming path is used. Custom assets sit
        /// directly under either root, as in isPersistentFile and isStreamingFile.
        /// </summary>
        public string realPath                   //资源真实 Guid路径
            {
            get {

                if (!string.IsNullOrEmpty(_realPathCache))
                {
                    return _realPathCache;
                }
                string path = isCustomAsset ? PersistentFileUtil.GetPersistentFilePath(guidName) : PersistentFileUtil.GetPersistentFilePath(PathData.URL_UNCOMPRESS_ASSET) + "/" + guidName;
                if(File.Exists(path))
                {
                    _realPathCache = path;
                }
                else
                {
                    if (isZip)
                    {
                        _realPathCache = path;
                    }
                    else
                    {
                        _realPathCache = isCustomAsset ? StreamingFileUtil.GetWWWStreamFilePath(guidName) : StreamingFileUtil.GetWWWStreamFilePath(PathData.URL_UNCOMPRESS_ASSET) + "/" + guidName;
                    }
                }
                return _realPathCache;
            }
        }
        /// <summary>
        /// Normal bundles get the hash before the extension: "ui/main.assetbundles" with hash "abc"
        /// becomes "ui/main_abc.assetbundles". "ABAsset" instead gets a version number, using the
        /// server version when one is set and the bundled version otherwise.
        /// </summary>
        public string wwwPath                    //资源下载路径
        {
            get
            {
                _wwwPath = guidName;
                if (_wwwPath != "ABAsset")
                {
                    _wwwPath = _wwwPath.Replace(".assetbundles", string.Empty) + "_" + abHashStr + ".assetbundles";
                }
                else
                {
                    if(string.IsNullOrEmpty(GameVersion.instance.serverVersionTime))
                    {
                        _wwwPath = _wwwPath + "_" + GameVersion.instance.vesionForNum(GameVersion.instance.resVersionTime);
                    }
                    else
                    {
                        _wwwPath = _wwwPath + "_" + GameVersion.instance.vesionForNum(GameVersion.instance.serverVersionTime);
                    }
                }
                return _wwwPath;
            }
        }
        /// <summary>
        /// Zipped resources swap their extension for .zip under the compressed folder: "a.bundle"
        /// becomes "a.zip", and a name with no extension gains ".zip". Other resources map to the
        /// uncompressed folder.
        /// </summary>
        public string pathGuid      //资源 Guid路径
        {
            get
            {
                if (isZip)
                {
                    string extension = Path.GetExtension(guidName);
                    if (string.IsNullOrEmpty(extension))
                    {
                        return PathData.URL_COMPRESS_ASSET + "/" + guidName + ".zip";
                    }
                    else
                    { 
                    return PathData.URL_COMPRESS_ASSET + "/" + guidName.Replace(extension,".zip");
                    }
                }
                else
                {
                    return PathData.URL_UNCOMPRESS_ASSET + "/" + guidName;
                }
            }
        }
        public string guidName { get; private set; }    //Guid 资源名
        public bool isCustomAsset { get; set; }              //是否是自定义资源
        public int size { get; set; }                        //资源大小
        public string md5 { get; set; }                      //资源md5码,用于校验

        public string abHashStr
        {
            get { return _abHashStr; }
            set { _abHashStr = value; }
        }

        /// <summary>
        /// Appends p to dependPathLists rather than replacing it, so repeated calls accumulate
        /// entries.
        /// </summary>
        public void SetResData(string n,string gn,string p,bool isDynamic)
        {
            name = n;
            guidName = gn;
            _dynamic = isDynamic;
            dependPathLists.Add(p);
        }
        public bool writeVersionNow
        {
            get { return _writeVersionNow; }
            set { _writeVersionNow = value; }
        }
    }
}
