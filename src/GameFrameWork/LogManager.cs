using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace GameFrameWork
{
    /// <summary>
    /// The game's log, written through the engine's Debug. The latest lines are kept, and WriteLog
    /// stores them in the persistent file "log.txt".
    /// </summary>
    public class LogManager
    {
        public static readonly LogManager instance = new LogManager();
        /// <summary>How many of the latest lines are kept for WriteLog.</summary>
        private const int KEEP_LINES = 200;
        private readonly List<string> _lines = new List<string>();

        /// <summary>Turns on the detailed logs of the command modules.</summary>
        public bool OpenAllLog = false;

        public static void DebugLog(string msg)
        {
            instance.Log(msg, "DEBUG");
        }

        /// <summary>Writes one line at a level such as "NORMAL", "WARNING" or "ERROR".</summary>
        public void Log(string msg, string level)
        {
            string line = "[" + level + "] " + msg;
            lock (_lines)
            {
                _lines.Add(line);
                if (_lines.Count > KEEP_LINES)
                {
                    _lines.RemoveAt(0);
                }
            }
            if (level == "ERROR")
            {
                Debug.LogError(line);
            }
            else if (level == "WARNING")
            {
                Debug.LogWarning(line);
            }
            else
            {
                Debug.Log(line);
            }
        }

        public void LogNormal(string msg)
        {
            Log(msg, "NORMAL");
        }

        public void LogInfo(string msg)
        {
            Log(msg, "INFO");
        }

        public void LogWarning(string msg)
        {
            Log(msg, "WARNING");
        }

        public void LogError(string msg)
        {
            Log(msg, "ERROR");
        }

        /// <summary>Appends the kept lines to the persistent "log.txt"; isClear then forgets them.</summary>
        public void WriteLog(bool isClear)
        {
            string path = PersistentFileUtil.GetPersistentFilePath("log.txt");
            lock (_lines)
            {
                File.AppendAllLines(path, _lines);
                if (isClear)
                {
                    _lines.Clear();
                }
            }
        }
    }
}
