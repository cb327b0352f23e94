/*
 * Declares a serializable dictionary type mapping Component keys to int values.
 */
using System;
using UnityEngine;

namespace GameFrameWork
{
    [Serializable]
    public class DictionaryKComponentVInt : SerializableDictionary<Component, int>
    {
    }
}
