namespace GameFrameWork
{
    /// <summary>
    /// Where resources are downloaded from.
    /// </summary>
    public class ResManager
    {
        public static readonly ResManager instance = new ResManager();
        /// <summary>The resource server's base URL, ending with '/': a setting the host points at its server.</summary>
        public string resIPAddress = "http://127.0.0.1/";

        /// <summary>Readies the manager at each start; the address is the host's setting, so there is nothing to reset.</summary>
        public void Init()
        {
        }
    }
}
