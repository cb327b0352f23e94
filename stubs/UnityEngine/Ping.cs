// Stand-in for the Unity engine (UnityEngine.Ping): an ICMP echo to an address, sent at once through
// System.Net.NetworkInformation.Ping; done when the reply or the failure is in.
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class Ping
    {
        private readonly Task<PingReply> _reply;

        public Ping(string address)
        {
            _reply = new System.Net.NetworkInformation.Ping().SendPingAsync(address, 4000);
        }

        public bool isDone
        {
            get { return _reply.IsCompleted; }
        }

        /// <summary>The round trip in milliseconds, or -1 while waiting or when there was no reply.</summary>
        public int time
        {
            get { return _reply.IsCompletedSuccessfully && _reply.Result.Status == IPStatus.Success ? (int)_reply.Result.RoundtripTime : -1; }
        }
    }
}
