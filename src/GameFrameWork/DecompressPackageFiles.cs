/*
 * Loads a packed-file index once from the PackageFileInfo text resource and answers lookups on it.
 * InitFileInfo parses the JSON into two Hashtables that replace _data and _bigFileData: per-file
 * entries keyed by file name, and package entries keyed by package name. The query methods only
 * read those tables, so they find nothing until InitFileInfo has run. Package lists are filtered
 * by markers in each package's fileName, and a parent's files come back ordered by startIndex.
 * When the resource is absent or empty, the file table is left empty.
 */
using System.Collections;
using System.Collections.Generic;
using GameFrameWork;
using UnityEngine;

namespace GameFrameWork
{
    /// <summary>
    /// One entry of the fileInfo table; every field is copied from the JSON, except fileName, which
    /// comes from the entry's key.
    /// </summary>
    public class DecompressPackageFileInfo
    {
        public long startIndex = 0;
        public long length = 0;
        public string fileName = string.Empty;
        public string md5 = string.Empty;
        public string parentName = string.Empty;
    }

    /// <summary>
    /// One entry of the packgeInfo table; unlike the file entry, fileName comes from the JSON value
    /// rather than the key, and index is the number GetPackageRecompressInfos matches on.
    /// </summary>
    public class DecompressPackageBigInfo
    {
        public long length = 0;
        public int index = 0;
        public string fileName = string.Empty;
        public string md5 = string.Empty;
    }

    /// <summary>
    /// Orders file entries by ascending startIndex, e.g. entries at 512, 0 and 2048 sort to 0, 512,
    /// 2048. Equal offsets compare as 0, so their relative order after List.Sort is not fixed.
    /// </summary>
    public class SortFileStartIndex : IComparer<DecompressPackageFileInfo>
    {
        public int Compare(DecompressPackageFileInfo x, DecompressPackageFileInfo y)
        {
            if(x.startIndex > y.startIndex)
            {
                return 1;
            }
            else if(x.startIndex == y.startIndex)
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }
    }

public class DecompressPackageFileManager
    {
        public static readonly DecompressPackageFileManager instance = new DecompressPackageFileManager();
        Hashtable _data = new Hashtable();
        Hashtable _bigFileData = new Hashtable();

        public Hashtable data
        {
            get { return _data; }
        }

        public Hashtable bigFileData
        {
            get { return _bigFileData; }
        }

        public void InitFileInfo()
        {
            // Keeps the first parse once any file entry exists. An index whose fileInfo object is
            // empty leaves Count at 0, so such a file is parsed again on every call.
            if(_data.Count > 0)
                return;

            TextAsset textAsset = Resources.Load<TextAsset>("PackageFileInfo");
            if (textAsset == null || string.IsNullOrEmpty(textAsset.text) == true)
            {
                LogManager.instance.LogNormal("PackageFileInfo 不存在 走散包的流程 ");
                _data.Clear();
                return;
            }
            // The JSON root must be an object holding fileInfo and packgeInfo objects, and each of
            // their values is itself an object whose fields are read below.
            Hashtable hashTable = LuaManager.GetJsonData(textAsset.text) as Hashtable;
            Hashtable fileInfo = hashTable["fileInfo"] as Hashtable;

            // The keys are copied first because each iteration overwrites the value for its key,
            // and a Hashtable cannot be changed while its own key collection is being enumerated.
            ArrayList files = new ArrayList(fileInfo.Keys);
            for (int i = 0; i < files.Count; ++i)
            {
                string fileName = files[i] as string;
                Hashtable file = fileInfo[fileName] as Hashtable;

                DecompressPackageFileInfo df = new DecompressPackageFileInfo();
                // Convert.ToInt64 accepts whichever boxed numeric type the parser produced, and
                // offsets beyond the int range still fit.
                df.startIndex = System.Convert.ToInt64(file["startIndex"]);
                df.length = System.Convert.ToInt64(file["length"] );
                df.md5 = (string)file["md5"];
                df.parentName = (string)file["parentName"];
                df.fileName = fileName;
                // The parsed value is replaced in place by the typed entry, so this same table
                // becomes _data.
                fileInfo[fileName] = df;
            }
            _data = fileInfo;

            Hashtable packgeInfo = hashTable["packgeInfo"] as Hashtable;
            files = new ArrayList(packgeInfo.Keys);
            for (int i = 0; i < files.Count; ++i)
            {
                string fileName = files[i] as string;
                Hashtable file = packgeInfo[fileName] as Hashtable;

                DecompressPackageBigInfo bfd = new DecompressPackageBigInfo();
                bfd.length = System.Convert.ToInt64(file["length"]);
                bfd.md5 = (string)file["md5"];
                bfd.fileName = (string)file["fileName"];
                bfd.index = System.Convert.ToInt32(file["index"]);
                // The table stays keyed by the packgeInfo key, while the streaming and recompress
                // filters look at the entry's own fileName field.
                packgeInfo[fileName] = bfd;
            }
            _bigFileData = packgeInfo;
        }

        public DecompressPackageFileInfo GetInfo(string name)
        {
            // Hashtable returns null for a missing key, so an unknown name yields null rather than
            // an exception.
            return _data[name] as DecompressPackageFileInfo;
        }

        public DecompressPackageBigInfo GetPackageInfo(string name)
        {
            // Same null-on-miss result as GetInfo, with an explicit Contains check.
            if(_bigFileData.Contains(name))
            {
                return _bigFileData[name] as DecompressPackageBigInfo;
            }
            return null;
        }

        //获取需要流加载的大包
        public List<DecompressPackageBigInfo> GetPackageStreamingList()
        {
            List<DecompressPackageBigInfo> lists = new List<DecompressPackageBigInfo>();
            // Snapshot of the values; they come out in the Hashtable's unspecified order, so the
            // returned list has no set order.
            ArrayList bigfiles = new ArrayList(_bigFileData.Values);
            for (int i = 0; i < bigfiles.Count; ++i)
            {
                DecompressPackageBigInfo bfd = bigfiles[i] as DecompressPackageBigInfo;
                // Streaming packages are recognized by the LZMA_NAME marker anywhere in fileName
                // (IndexOf >= 0), not by a prefix or an extension.
                if (bfd.fileName.IndexOf(DecompressPackage.LZMA_NAME) >= 0)
                {
                    lists.Add(bfd);
                }
            }
            return lists;
        }

        //获取需要重新压缩的大包
        public List<DecompressPackageBigInfo> GetPackageRecompressList()
        {
            List<DecompressPackageBigInfo> lists = new List<DecompressPackageBigInfo>();
            ArrayList bigfiles = new ArrayList(_bigFileData.Values);
            for (int i = 0; i < bigfiles.Count; ++i)
            {
                DecompressPackageBigInfo bfd = bigfiles[i] as DecompressPackageBigInfo;
                // Matches PACKAGE_NAME followed by an underscore anywhere in fileName; a package
                // carrying both markers appears in both lists.
                if (bfd.fileName.IndexOf(DecompressPackage.PACKAGE_NAME + "_") >= 0)
                {
                    lists.Add(bfd);
                }
            }
            return lists;
        }

        //获取需要重新压缩的大包
        public DecompressPackageBigInfo GetPackageRecompressInfos(int index)
        {
            // Rebuilds the filtered list on every call and returns the first entry with the given
            // index, or null. If two packages share an index, which one is returned follows the
            // Hashtable's order.
            List<DecompressPackageBigInfo> lists = GetPackageRecompressList();
            for (int i = 0; i < lists.Count; ++i)
            {
                if (lists[i].index == index)
                {
                    return lists[i];
                }
            }
            return null;
        }

        public List<DecompressPackageFileInfo> GetFileInfoByParentFile(string parentFile)
        {
            List<DecompressPackageFileInfo> list = new List<DecompressPackageFileInfo>();
            ArrayList files = new ArrayList(_data.Keys);
            // Scans every file entry, so each query costs time linear in the size of the whole
            // index.
            for (int i = files.Count, j = 0; j < i; j++)
            {
                string fileName = files[j] as string;
                DecompressPackageFileInfo info = _data[fileName] as DecompressPackageFileInfo;
                if (info.parentName == parentFile)
                {
                    list.Add(info);
                }
            }
            // Lists with zero or one entry are already ordered.
            if(list.Count >= 2)
            {
                list.Sort(new SortFileStartIndex());
            }
            return list;
        }

        public void AddInfo(string name, DecompressPackageFileInfo info)
        {
        }

        public void AddPackageBigInfo(string name, DecompressPackageBigInfo info)
        {
        }

        public void AddInfo(string name, long startIndex, long length, string md5)
        {
        }

        public void Write()
        {
            Debug.LogError("该方法是ediotr方法");
        }

        public void DelFileInfoText()
        {
            Debug.LogError("该方法是ediotr方法");
        }

    }
}
