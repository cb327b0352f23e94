/*
 * Loads a list of resource names from the DeCompress text asset in Resources and answers whether a
 * path mentions any of them. InitData must run before IsNoCompressFile, which otherwise sees an
 * empty set and returns false.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GameFrameWork
{
   public class UnCompressFile
   {
        //需要解压的文件记录
        private const string UN_COMPRESS_FILE_NAME = "DeCompress";
        private string[] _decompressList;
        private Dictionary<string, bool> _decompressResVOs;

        public static readonly UnCompressFile instance = new UnCompressFile();
        public UnCompressFile()
        {
            _decompressResVOs = new Dictionary<string, bool>();
        }

        //解压缩文件列表,
        /// <summary>
        /// 这些加载的资源，是不会被压缩的
        /// </summary>
        public string[] decompressList
        {
            get { return _decompressList; }
        }
        public void InitData()
        {
            TextAsset noCompressFile = Resources.Load(UN_COMPRESS_FILE_NAME) as TextAsset;
            string noCompressFileString = noCompressFile.text;

            if(!string.IsNullOrEmpty(noCompressFileString))
            {
                // The text is trimmed, its CRLF pairs are dropped, and it is split on ';', so
                // "a.ab;\r\nb.ab" gives a.ab and b.ab. An empty text leaves any earlier list in
                // place.
                _decompressList = noCompressFileString.Trim().Replace("\r\n",string.Empty).Split(';');
            }

            _decompressResVOs = new Dictionary<string, bool>();
            if(_decompressList != null && _decompressList.Length > 0)
            {
                for (int i = 0, max = _decompressList.Length; i < max; i++)
                {
                    string resName = _decompressList[i].Trim().ToString();
                    if(string.IsNullOrEmpty(resName))
                    {
                        continue;
                    }
                    // Entries are trimmed and blank ones skipped, and duplicate names collapse
                    // into one key.
                    _decompressResVOs[resName] = true;
                }
            }
        }
        public bool IsNoCompressFile(string path)
        {
            foreach (var pair in _decompressResVOs)
            {
                // This is a substring match, so the path res/b.ab.manifest matches the entry b.ab.
                if (path.IndexOf(pair.Key) >= 0)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
