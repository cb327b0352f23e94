/*
 * Base for objects that PoolManager recycles; after RemoveFromMemory sets the flag,
 * PoolManager.Add stops pooling the object.
 */
namespace GameFrameWork
{
    /// <summary>
    /// 池子数据基类 可被用于对象池管理
    /// </summary>
    public class PoolData
    {
        public PoolData()
        {
        }

        /// <summary>
        /// Nothing in this class clears it again.
        /// </summary>
        protected bool _isRemove;
        public bool isRemove
        {
            get { return _isRemove; }
        }

        public virtual void Init()
        {

        }

        public virtual void Destory()
        {
        }

        public virtual void RemoveFromMemory()
        {
            _isRemove = true;
        }
    }
}
