/*
 * Declares a serializable dictionary type mapping string keys to bool values.
 */
using System;

namespace GameFrameWork
{
    [Serializable]
    public class DictionaryKStringVBool : SerializableDictionary<string, bool>
    {
    }
}
