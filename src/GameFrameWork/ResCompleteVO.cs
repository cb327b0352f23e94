/*
 * Completion report: whether the queue is done, and the batch size.
 */
namespace GameFrameWork
{
    public class ResCompleteVO
    {
        public int allRes;
        public bool isEnd;

        public ResCompleteVO(bool end, int all)
        {
            this.isEnd = end;
            this.allRes = all;
        }
    }
}
