/*
 * Wraps lists of version records in Serializable classes with SerializeField fields so Unity's
 * serializer can store and restore them. Serialization pairs the bundle and non-bundle lists, and
 * PackageDecompress carries one bundle list.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GameFrameWork
{
    [System.Serializable]
    public class Serialization
    {
        [SerializeField]
        private List<GameVersionABVO> abList;
        [SerializeField]
        private List<GameVersionNotABVO> notABList;
        public Serialization(List<GameVersionABVO> ab, List<GameVersionNotABVO> notAB)
        {
            abList = ab;
            notABList = notAB;
        }
        /// <summary>
        /// Returns the stored list itself, so a caller's changes show up in this object.
        /// </summary>
        public List<GameVersionABVO> ToABList()
        {
            return abList;
        }

        public List<GameVersionNotABVO> ToNotABList()
        {
            return notABList;
        }
    }

    [System.Serializable]
    public class PackageDecompress
    {
        public List<GameVersionABVO> data;
        public PackageDecompress(List<GameVersionABVO> list)
        {
            this.data = list;
        }
    }
}
