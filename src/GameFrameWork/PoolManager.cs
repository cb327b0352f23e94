/*
 * Keeps recycled PoolData objects in lists keyed by a name string. Add runs Destory on an object
 * and stores it under its ToString() text or a given class name. GetData<T> looks up
 * typeof(T).ToString(), takes the oldest entry or makes a new one, and runs Init on it. The two
 * keys match only while ToString is not overridden, since Object.ToString returns the full type
 * name.
 */
using System.Collections.Generic;

namespace GameFrameWork
{
    public class PoolManager
    {
        public static readonly PoolManager instance = new PoolManager();

        private Dictionary<string, List<PoolData>> _dataDic;
        private Dictionary<string, List<UnityEngine.GameObject>> _gameObjectDic;

        public PoolManager()
        {
            _dataDic = new Dictionary<string, List<PoolData>>();
            _gameObjectDic = new Dictionary<string, List<UnityEngine.GameObject>>();
        }

        public void ClearPool()
        {
            _dataDic.Clear();
            _gameObjectDic.Clear();
        }

        public void Add(PoolData data, string className = "")
        {
            string data_Name;
            if (className == "")
            {
                data_Name = data.ToString();
            }
            else
            {
                data_Name = className;
            }
            // An object already marked removed is marked again and left out of the pool.
            if (data.isRemove)
            {
                data.RemoveFromMemory();
                return;
            }
            data.Destory();
            List<PoolData> dataList;
            if (!_dataDic.ContainsKey(data_Name))
            {
                dataList = new List<PoolData>();
                _dataDic[data_Name] = dataList;
            }
            else
            {
                dataList = _dataDic[data_Name];
            }
            // The cap is checked before adding, so a list of 100 still takes one more and holds at
            // most 101; after that each new object is marked removed and dropped.
            if (dataList.Count > 100)
            {
                data.RemoveFromMemory();
                if (dataList.IndexOf(data) != -1)
                {
                    dataList.Remove(data);
                }
                return;
            }

            // A duplicate add is ignored, so one object is never handed out twice.
            if (dataList.IndexOf(data) != -1)
            {
                return;
            }
            dataList.Add(data);
        }

        //获得池子用的具体数据结构
        public object GetData<T>()
        {
            System.Type type = typeof(T);
            string data_Name = type.ToString();
            PoolData data;
            List<PoolData> dataList;
            if (_dataDic.ContainsKey(data_Name))
            {
                dataList = _dataDic[data_Name];
            }
            else
            {
                dataList = new List<PoolData>();
                _dataDic.Add(data_Name, dataList);
            }
            if (dataList != null && dataList.Count > 0)
            {
                // Entries come out first in, first out.
                data = dataList[0];
                dataList.RemoveAt(0);
            }
            else
            {
                // T must be a PoolData type with a parameterless constructor for this to produce
                // an object.
                data = System.Activator.CreateInstance(type) as PoolData;
            }
            data.Init();
            return data;
        }
    }
}
