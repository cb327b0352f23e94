using System.IO;
using UnityEngine;

namespace GameFrameWork
{
    /// <summary>
    /// Paths of the files shipped in StreamingAssets.
    /// </summary>
    public class StreamingFileUtil
    {
        private static string _streamPath;

        /// <summary>Keeps the StreamingAssets folder for the threads, which cannot ask the engine.</summary>
        public static void InitStreamPath()
        {
            _streamPath = Application.streamingAssetsPath;
        }

        /// <summary>The shipped file's path, which the engine's bundle loader takes as it is on this platform.</summary>
        public static string GetWWWStreamFilePath(string path)
        {
            return (_streamPath ?? Application.streamingAssetsPath) + "/" + path;
        }

        public static bool IsExistFile(string path)
        {
            return File.Exists(GetWWWStreamFilePath(path));
        }
    }
}
