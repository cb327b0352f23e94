using System.Collections.Generic;

namespace GameFrameWork
{
    /// <summary>
    /// One registered handler: what AddHandler hands back and DelHandler takes.
    /// </summary>
    public class EventData
    {
        public EventManager.EventHandler handler;
    }

    /// <summary>
    /// The game's event bus: handlers registered by event name, called at once, in the order they
    /// were added, by SendEvent.
    /// </summary>
    public class EventManager
    {
        public delegate void EventHandler(object pSelf, string type, params object[] parms);

        public static readonly EventManager instance = new EventManager();
        private readonly Dictionary<string, List<EventData>> _handlers = new Dictionary<string, List<EventData>>();

        /// <summary>Forgets every handler.</summary>
        public void Init()
        {
            _handlers.Clear();
        }

        /// <summary>target and param come in GameStart's form (null, null) and nothing reads them.</summary>
        public EventData AddHandler(string type, EventHandler handler, object target = null, object param = null)
        {
            EventData data = new EventData { handler = handler };
            if (!_handlers.TryGetValue(type, out List<EventData> list))
            {
                list = new List<EventData>();
                _handlers[type] = list;
            }
            list.Add(data);
            return data;
        }

        public void DelHandler(string type, EventData data)
        {
            if (data != null && _handlers.TryGetValue(type, out List<EventData> list))
            {
                list.Remove(data);
            }
        }

        /// <summary>
        /// Calls the handlers of type with the sender and the values. A handler added while the
        /// event is sent is first called on the next send; one removed is not called any more.
        /// </summary>
        public void SendEvent(string type, object pSelf = null, params object[] parms)
        {
            if (!_handlers.TryGetValue(type, out List<EventData> list))
            {
                return;
            }
            foreach (EventData data in list.ToArray())
            {
                if (list.Contains(data) && data.handler != null)
                {
                    data.handler(pSelf, type, parms);
                }
            }
        }
    }
}
