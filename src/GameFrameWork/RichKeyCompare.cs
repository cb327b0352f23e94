/*
 * IComparer over boxed ints that returns 1 when x is larger and -1 otherwise, equal values
 * included.
 */
using System.Collections;

namespace GameFrameWork
{
    class RichKeyCompare : IComparer
    {
        public RichKeyCompare()
        {
        }
        public int Compare(object x, object y)
        {
            int _x = (int)x;
            int _y = (int)y;
            if (_x > _y)
            {
                return 1;
            }
            return -1;
        }
    }
}
