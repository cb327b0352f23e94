/*
 * Carries a protocol outcome as a read-only record: an event type string, a numeric state, an
 * error description and the Response it concerns. All four values are fixed by the constructor and
 * exposed only through getters; PROTOCOL_STATE_ERROR is a predefined value for the type.
 */
using UnityEngine;
namespace GameFrameWork.MelneVel
{
    public class ProtocolEvent
    {
        public const string PROTOCOL_STATE_ERROR = "PROTOCOL_STATE_ERROR";
        private string _type;
        private int _state;
        private string _errorDesc;
        private Response _response;

        public ProtocolEvent(string type, int state, string errorDesc,Response resp)
        {
            _type = type;
            _state = state;
            _errorDesc = errorDesc;
            _response = resp;
        }

        public string type
        {
            get
            {
                return _type;
            }
        }

        public int state
        {
            get
            {
                return _state;
            }
        }

        public string errorDesc
        {
            get
            {
                return _errorDesc;
            }
        }

        public Response response
        {
            get
            {
                return _response;
            }
        }
    }

}
