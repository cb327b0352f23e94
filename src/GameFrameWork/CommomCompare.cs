using System.Collections;

namespace GameFrameWork
{
    public class CommomCompare : IComparer
    {
        public CommomCompare()
        {
        }

        /// <summary>
        /// Orders ints from small to large; equal values compare as 0.
        /// </summary>
        public int Compare(object x, object y)
        {
            int _x = (int)x;
            int _y = (int)y;
            if (_x > _y)
            {
                return 1;
            }
            if (_x == _y)
            {
                return 0;
            }
            return -1;
        }
    }
}
