using UnityEngine;

namespace GameFrameWork
{
    /// <summary>
    /// The game's log, written through the engine's Debug.
    /// </summary>
    public class LogManager
    {
        public static readonly LogManager instance = new LogManager();

        public void LogError(string msg)
        {
            Debug.LogError(msg);
        }
    }
}
