/*
 * Recycles CJsonVO message objects through one shared, synchronized queue so their byte buffers
 * can be reused. GetVO hands out a queued instance re-initialized with the new dest, cmd and
 * length, or a new one, and AddVO takes it back afterwards.
 */
using System.Collections;
using UnityEngine;
namespace GameFrameWork.MelneVel
{
    public class CJsonPool
    {
        public static readonly CJsonPool instance = new CJsonPool();
        public Queue _queue;
        public CJsonPool()
        {
            _queue = Queue.Synchronized(new Queue());
        }
       
        public void AddVO(CJsonVO data)
        {
            if (!data.isPool)
            {
                data.Dispose();
                data = null;
                return;
            }
			// The count is checked before enqueueing, so the queue can reach 21 entries; past
			// that, returned objects just drop their buffers.
			if(_queue.Count <= 20)
			{
            	_queue.Enqueue(data);
			}
			else
			{
				data.Dispose();
			}
        }

        public CJsonVO GetVO(int dest,int cmd,int length)
        {
            // Payloads above 102400 bytes get a fresh non-pooled object, which AddVO later
            // disposes instead of queueing.
            if (length > 102400)
            {
                CJsonVO newVo = new CJsonVO(dest, cmd, length,false);
                return newVo;
            }
            if (_queue.Count > 0)
            {
                CJsonVO vo = _queue.Dequeue() as CJsonVO;
                vo.Init(dest, cmd,length);
                return vo;
            }
            else
            {
                CJsonVO vo = new CJsonVO(dest, cmd, length);
                return vo;
            }
        }
    }
}
