namespace GameFrameWork
{
    /// <summary>
    /// The frame's time, copied from Time by GameStart each frame, for the code that runs outside
    /// the behaviours.
    /// </summary>
    public class TimeUtil
    {
        public static float unscaledTime;
        public static float timeScale = 1f;
    }
}
