using System;
using System.Diagnostics;

namespace GameFrameWork
{
    /// <summary>
    /// The game's clock, in milliseconds since 1970 (UTC). InitTime reads the wall clock once; from
    /// then on the time runs on a steady timer, so a change of the device's clock does not move it.
    /// </summary>
    public class ServerTimeManager
    {
        public static readonly ServerTimeManager instance = new ServerTimeManager();
        private readonly Stopwatch _watch = new Stopwatch();
        private double _startTime;

        public ServerTimeManager()
        {
            InitTime();
        }

        public void InitTime()
        {
            _startTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            _watch.Restart();
        }

        /// <summary>The time now, in milliseconds.</summary>
        public double curTime
        {
            get { return _startTime + _watch.Elapsed.TotalMilliseconds; }
        }
    }
}
