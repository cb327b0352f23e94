/*
 * Holds one outgoing call's dest, cmd, payload, sequence number and send time; sn starts at -1.
 */
using UnityEngine;
namespace GameFrameWork.MelneVel
{
    public class Request
    {
        public int sn = -1;
		public double sendSysTime;
        public int dest;
        public int cmd;
        public object value;
        public Request()
        {
        }

    }
}
