using System.Collections;

namespace GameFrameWork
{
    public class CommomCompare : IComparer
    {
        public CommomCompare()
        {
        }

        /// <summary>
        /// Never returns 0, so equal values compare as "less". Sorting an ArrayList of ints with
        /// this comparer is therefore not stable for equal values.
        /// </summary>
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
