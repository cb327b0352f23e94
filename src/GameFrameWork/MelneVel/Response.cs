/*
 * Holds a received reply's routing fields, sequence number, state code and instruction.
 */
namespace GameFrameWork.MelneVel
{
    public class Response
    {
        public int dest;
        public int cmd;
        public int	sn;
        public sbyte stateCode;
        public Instruction instruction;
        public bool isPool = true;
        public Response()
        {
        }

        /// <summary>
        /// Leaves stateCode and isPool untouched.
        /// </summary>
        public void Dispose()
        {
            dest = 0;
            cmd = 0;
            sn = 0;
            instruction = null;
        }
    }
}
