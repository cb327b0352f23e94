using System.Collections;

namespace GameFrameWork
{
    /// <summary>
    /// The values the game keeps while it runs, by key: RequestErorr's "DownOverTimeCount" and the
    /// chosen "LocalLanguageKey" that GameStart reads. InitData, at each start, keeps what was set before it,
    /// so a restart goes on with the values chosen while the game ran.
    /// </summary>
    public class LocalData
    {
        private static readonly LocalData _instance = new LocalData();
        public static Hashtable data = new Hashtable();

        public static LocalData instance()
        {
            return _instance;
        }

        public void InitData()
        {
            data = data ?? new Hashtable();
        }
    }
}
