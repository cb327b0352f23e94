/*
 * Holds the resource version list as two dictionaries keyed by path name, one for asset-bundle
 * entries and one for other files, and turns them into JSON on demand. SetData rebuilds both
 * dictionaries from JSON, and the Add and Remove methods edit single entries. Every change clears
 * _isValidate, so the next read of text serializes again through the Serialization wrapper, while
 * reads between changes reuse the cached string.
 */
using System.Collections.Generic;
using System.Linq;
using GameFrameWork;
using UnityEngine;

namespace GameFrameWork
{
    public class ResText
    {
        private Dictionary<string, GameVersionABVO> _abDic = new Dictionary<string, GameVersionABVO>();
        private Dictionary<string, GameVersionNotABVO> _notABDic = new Dictionary<string, GameVersionNotABVO>();
        /// <summary>
        /// Valid only while _isValidate is true.
        /// </summary>
        private string _jsonString = string.Empty;
        private bool _isValidate = false;

        public string text
        {
            get
            {
                if (_isValidate == true)
                {
                    return _jsonString;
                }
                // Only the rebuild is inside the lock; the values are copied into lists in the
                // dictionaries' enumeration order before serializing.
                lock (this)
                {
                    List<GameVersionABVO> abLits = _abDic.Values.ToList<GameVersionABVO>();
                    List<GameVersionNotABVO> notABLits = _notABDic.Values.ToList<GameVersionNotABVO>();
                    Serialization ser = new Serialization(abLits, notABLits);
                    _jsonString = JsonUtility.ToJson(ser);
                    _isValidate = true;
                }
                return _jsonString;
            }
        }

        public void SetData(string data)
        {
            // Earlier entries are dropped even when data is empty, which leaves both dictionaries
            // empty.
            _isValidate = false;
            _abDic = new Dictionary<string, GameVersionABVO>();
            _notABDic = new Dictionary<string, GameVersionNotABVO>();
            if (string.IsNullOrEmpty(data))
            {
                return;
            }
            // Entries that share a pathName collapse to the last one in the list.
            Serialization ser = JsonUtility.FromJson<Serialization>(data);
            List<GameVersionABVO> voList = ser.ToABList();
            for (int i = 0; i < voList.Count; ++i)
            {
                _abDic[voList[i].pathName] = voList[i];
            }
            List<GameVersionNotABVO> notABList = ser.ToNotABList();
            for (int i = 0; i < notABList.Count; ++i)
            {
                _notABDic[notABList[i].pathName] = notABList[i];
            }
        }

        public void AddResVO(ResVO resVO)
        {
            GameVersionABVO vo = new GameVersionABVO();
            vo.pathName = resVO.name;
            vo.guidName = resVO.guidName;
            vo.abHash = resVO.abHashStr;
            vo.md5 = resVO.md5;
            vo.size = resVO.size;
            vo.dynamic = resVO.dynamic;

            PushTextVO(vo, false);
        }

        public void AddResName(string name, string guidName, string abHash, string md5, float size, bool dynamic)
        {
            GameVersionABVO vo = new GameVersionABVO();
            vo.pathName = name;
            vo.guidName = guidName;
            vo.abHash = abHash;
            vo.md5 = md5;
            // The float size is truncated, e.g. 12.9 becomes 12.
            vo.size = (int) size;
            vo.dynamic = dynamic;
            PushTextVO(vo, false);
        }

        public void RemoveResVO(ResVO resVO)
        {
            // Only pathName matters for removal; the other fields are filled in but never read by
            // PushTextVO.
            GameVersionABVO vo = new GameVersionABVO();
            vo.pathName = resVO.name;
            vo.guidName = resVO.guidName;
            vo.abHash = resVO.abHashStr;
            vo.md5 = resVO.md5;
            vo.size = resVO.size;
            vo.dynamic = resVO.dynamic;

            PushTextVO(vo, true);
        }

        public void AddNotABResVO(ResVO resVO)
        {
            GameVersionNotABVO vo = new GameVersionNotABVO();
            vo.pathName = resVO.name;
            vo.md5 = resVO.md5;
            vo.size = resVO.size;
            vo.dynamic = resVO.dynamic;

            PushNotABTextVO(vo, false);
        }

        public void AddNotABResName(string name, string md5, int size, bool dynamic)
        {
            GameVersionNotABVO vo = new GameVersionNotABVO();
            vo.pathName = name;
            vo.md5 = md5;
            vo.size = size;
            vo.dynamic = dynamic;

            PushNotABTextVO(vo, false);
        }

        public void RemoveNotABResVO(ResVO resVO)
        {
            GameVersionNotABVO vo = new GameVersionNotABVO();
            vo.pathName = resVO.name;
            vo.md5 = resVO.md5;
            vo.size = resVO.size;
            vo.dynamic = resVO.dynamic;

            PushNotABTextVO(vo, true);
        }

        /// <summary>
        /// Adding replaces any entry with the same pathName, and removing a missing name does
        /// nothing. If the dictionary is null, an add creates it and a remove is ignored.
        /// </summary>
        private void PushTextVO(GameVersionABVO vo, bool isRemove)
        {
            _isValidate = false;
            if (_abDic != null)
            {
                if (isRemove == false)
                {
                    _abDic[vo.pathName] = vo;
                }
                else
                {
                    if (_abDic.ContainsKey(vo.pathName) == true)
                    {
                        _abDic.Remove(vo.pathName);
                    }
                }
            }
            else
            {
                if (isRemove == false)
                {
                    _abDic = new Dictionary<string, GameVersionABVO>();
                    _abDic[vo.pathName] = vo;
                }
            }
        }

        /// <summary>
        /// Same rules as PushTextVO, applied to the non-bundle dictionary.
        /// </summary>
        private void PushNotABTextVO(GameVersionNotABVO vo, bool isRemove)
        {
            _isValidate = false;
            if (_notABDic != null)
            {
                if (isRemove == false)
                {
                    _notABDic[vo.pathName] = vo;
                }
                else
                {
                    if (_notABDic.ContainsKey(vo.pathName) == true)
                    {
                        _notABDic.Remove(vo.pathName);
                    }
                }
            }
            else
            {
                if (isRemove == false)
                {
                    _notABDic = new Dictionary<string, GameVersionNotABVO>();
                    _notABDic[vo.pathName] = vo;
                }
            }
        }
    }
}
