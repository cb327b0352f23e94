namespace GameFrameWork
{
    /// <summary>One address's ping result, as PingManager caches it.</summary>
    public class PingVO
    {
        public string ip;
        public int port;
        /// <summary>Round trip in milliseconds; -2 when there was no reply in time.</summary>
        public int ms;
        /// <summary>1 for a result of this round, 2 for a ping that failed, -1 for a result kept from an earlier round.</summary>
        public int isvalide;

        public PingVO(string ip)
        {
            this.ip = ip;
        }
    }
}
