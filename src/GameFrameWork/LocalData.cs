using System.Collections;

namespace GameFrameWork
{
    /// <summary>
    /// The values the game keeps while it runs, by key: RequestErorr's "DownOverTimeCount" and the
    /// chosen "LocalLanguageKey" that GameStart reads. InitData, at each start, begins with none.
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
            data = new Hashtable();
        }
    }
}
