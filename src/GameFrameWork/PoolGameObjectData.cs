using UnityEngine;

namespace GameFrameWork
{
    /// <summary>
    /// 池子数据基类 可被用于对象池管理
    /// </summary>
    public class PoolGameObjectData : MonoBehaviour
    {
        public PoolGameObjectData()
        {
        }

        protected Transform _transform;

        /// <summary>
        /// _transform is null until Start runs, so it cannot be used in Init or Awake on first
        /// spawn.
        /// </summary>
        void Start()
        {
            _transform = transform;
        }


        /// <summary>
        /// 类ID 每个子类要自己独立维护
        /// </summary>
        /// <returns></returns>
        public virtual string DataName()
        {
            return string.Empty;
        }

        /// <summary>
        /// 初始化，当类又重新开始启用时执行
        /// </summary>
        /// <param name="data">传递的数据</param>
        public virtual void Init(object data = null)
        {

        }

        /// <summary>
        /// 关闭，析构时执行
        /// </summary>
        public virtual void Destory()
        {
        }
    }
}
