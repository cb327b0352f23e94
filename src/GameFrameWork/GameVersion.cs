using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace GameFrameWork
{
    /// <summary>
    /// The resource version tables: the one shipped with the app (stream), the one installed now
    /// (current, which the loaders use) and the server's. Each maps a resource path to one ResVO,
    /// bundles and custom files apart; the version times say whose resources are newer.
    /// </summary>
    public class GameVersion
    {
        public static readonly GameVersion instance = new GameVersion();
        /// <summary>The version file (Package.cs's Serialization JSON): in Resources as shipped, in the persistent bundle folder as installed.</summary>
        public const string VERSION_NAME = "ResVersion.txt";
        /// <summary>The version time file, beside each version file.</summary>
        public const string VERSION_TIME_NAME = "ResVersionTime.txt";

        /// <summary>Version time of the installed resources.</summary>
        public string curVersionTime = string.Empty;
        /// <summary>Version time of the resources shipped with the app.</summary>
        public string resVersionTime = string.Empty;
        /// <summary>The server's version time, stored by the hot update's caller; empty before.</summary>
        public string serverVersionTime = string.Empty;

        private readonly Dictionary<string, ResVO> _curAB = new Dictionary<string, ResVO>();
        private readonly Dictionary<string, ResVO> _curNotAB = new Dictionary<string, ResVO>();
        private readonly Dictionary<string, ResVO> _curByGuid = new Dictionary<string, ResVO>();
        private readonly Dictionary<string, ResVO> _streamAB = new Dictionary<string, ResVO>();
        private readonly Dictionary<string, ResVO> _streamNotAB = new Dictionary<string, ResVO>();
        private readonly Dictionary<string, ResVO> _serverAB = new Dictionary<string, ResVO>();
        private readonly Dictionary<string, ResVO> _serverNotAB = new Dictionary<string, ResVO>();

        /// <summary>
        /// Reads the shipped version and, unless the app's resources are newer than the installed
        /// ones, the installed version from persistent storage. The tables are read anew on every
        /// call, whatever isForce says (the start passes false).
        /// </summary>
        public void InitGameVersionConfig(bool isForce)
        {
            UnCompressFile.instance.InitData();
            resVersionTime = (ReadResource(VERSION_TIME_NAME) ?? string.Empty).Trim();
            string streamText = ReadResource(VERSION_NAME);
            ReadTable(streamText, _streamAB, _streamNotAB);
            string versionFile = PathData.URL_UNCOMPRESS_ASSET + "/" + VERSION_NAME;
            bool isNewApp = IsNewApp();
            curVersionTime = isNewApp ? resVersionTime : PersistentFileUtil.ReadFile(PathData.URL_UNCOMPRESS_ASSET + "/" + VERSION_TIME_NAME).Trim();
            InitCurVersionVO(isNewApp || !PersistentFileUtil.IsExistFile(versionFile) ? streamText : PersistentFileUtil.ReadFile(versionFile));
        }

        /// <summary>
        /// True when no version time is installed yet or the app ships newer resources than it.
        /// </summary>
        public bool IsNewApp()
        {
            string timeFile = PathData.URL_UNCOMPRESS_ASSET + "/" + VERSION_TIME_NAME;
            return !PersistentFileUtil.IsExistFile(timeFile) || vesionForNum(PersistentFileUtil.ReadFile(timeFile)) < vesionForNum(resVersionTime);
        }

        /// <summary>
        /// A version time as a number made of its digits, so "2019-05-01 10:30" gives 201905011030.
        /// </summary>
        public long vesionForNum(string versionTime)
        {
            long num = 0;
            foreach (char c in versionTime ?? string.Empty)
            {
                if (c >= '0' && c <= '9')
                {
                    num = num * 10 + (c - '0');
                }
            }
            return num;
        }

        public void InitCurVersionVO(string json)
        {
            ReadTable(json, _curAB, _curNotAB);
            _curByGuid.Clear();
            foreach (ResVO resVO in _curAB.Values)
            {
                _curByGuid[resVO.guidName] = resVO;
            }
        }

        public void InitServerVersionVO(string json)
        {
            ReadTable(json, _serverAB, _serverNotAB);
        }

        /// <summary>
        /// The shipped bundles by resource path, a new table each call (the unpacker clears it).
        /// </summary>
        public Dictionary<string, ResVO> GetResourceByVersionTxt()
        {
            return new Dictionary<string, ResVO>(_streamAB);
        }

        /// <summary>
        /// The installed bundle file name of a resource path (a single-asset bundle's asset or a
        /// folder bundle), null when the path has none.
        /// </summary>
        public string GetGuidName(string path)
        {
            ResVO resVO = Find(_curAB, path);
            return resVO == null ? null : resVO.guidName;
        }

        public ResVO GetGameResVOByGuid(string guidName)
        {
            return Find(_curByGuid, guidName);
        }

        public ResVO GetResVOByResourcePath(string path)
        {
            return Find(_curAB, path);
        }

        public ResVO GetCurResVO(string name)
        {
            return Find(_curAB, name);
        }

        public ResVO GetCurNotABResVO(string name)
        {
            return Find(_curNotAB, name);
        }

        public ResVO GetStreamResVO(string name)
        {
            return Find(_streamAB, name);
        }

        public ResVO GetStreamNotABResVO(string name)
        {
            return Find(_streamNotAB, name);
        }

        public ResVO GetServerResVO(string name)
        {
            return Find(_serverAB, name);
        }

        public ResVO GetServerNotABResVO(string name)
        {
            return Find(_serverNotAB, name);
        }

        public List<string> GetCurResVOKeys()
        {
            return new List<string>(_curAB.Keys);
        }

        public List<string> GetCurNotABResVOKeys()
        {
            return new List<string>(_curNotAB.Keys);
        }

        public List<string> GetServerResVOKeys()
        {
            return new List<string>(_serverAB.Keys);
        }

        public List<string> GetServerNotABResVOKeys()
        {
            return new List<string>(_serverNotAB.Keys);
        }

        private static ResVO Find(Dictionary<string, ResVO> table, string key)
        {
            return key != null && table.TryGetValue(key, out ResVO resVO) ? resVO : null;
        }

        private static string ReadResource(string fileName)
        {
            TextAsset text = Resources.Load(Path.GetFileNameWithoutExtension(fileName)) as TextAsset;
            return text == null ? null : text.text;
        }

        /// <summary>
        /// Fills the tables from a version JSON, one ResVO an entry. A bundle ships zipped unless the
        /// DeCompress list (UnCompressFile) names it; a custom file keeps its path as its file name and
        /// its md5 as the hash that the comparisons of versions read.
        /// </summary>
        private static void ReadTable(string json, Dictionary<string, ResVO> ab, Dictionary<string, ResVO> notAB)
        {
            ab.Clear();
            notAB.Clear();
            if (string.IsNullOrEmpty(json))
            {
                return;
            }
            Serialization ser = JsonUtility.FromJson<Serialization>(json);
            foreach (GameVersionABVO vo in ser.ToABList() ?? new List<GameVersionABVO>())
            {
                ResVO resVO = NewResVO(vo.pathName, vo.guidName, vo.md5, vo.size, vo.dynamic);
                resVO.abHashStr = vo.abHash;
                resVO.isZip = !UnCompressFile.instance.IsNoCompressFile(vo.pathName);
                ab[vo.pathName] = resVO;
            }
            foreach (GameVersionNotABVO vo in ser.ToNotABList() ?? new List<GameVersionNotABVO>())
            {
                ResVO resVO = NewResVO(vo.pathName, vo.pathName, vo.md5, vo.size, vo.dynamic);
                resVO.abHashStr = vo.md5;
                resVO.isCustomAsset = true;
                notAB[vo.pathName] = resVO;
            }
        }

        private static ResVO NewResVO(string name, string guidName, string md5, int size, bool dynamic)
        {
            ResVO resVO = new ResVO();
            resVO.SetResData(name, guidName, name, dynamic);
            resVO.md5 = md5;
            resVO.size = size;
            return resVO;
        }
    }
}
