using System.Collections;

namespace GameFrameWork
{
    /// <summary>
    /// The smallest LocalData, for RequestErorr's timeout counter, until the issue that owns
    /// LocalData (downloads or the start) writes it whole: the values the game keeps, by key.
    /// </summary>
    public class LocalData
    {
        public static Hashtable data = new Hashtable();
    }
}
