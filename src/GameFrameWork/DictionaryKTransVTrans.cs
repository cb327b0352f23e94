/*
 * Declares a serializable dictionary type mapping Transform keys to Transform values.
 */
using System;
using UnityEngine;

namespace GameFrameWork
{
    [Serializable]
    public class DictionaryKTransVTrans : SerializableDictionary<Transform, Transform>
    {
    }
}
