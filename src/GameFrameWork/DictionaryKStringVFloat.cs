/*
 * Declares a serializable dictionary type mapping string keys to float values.
 */
using System;

namespace GameFrameWork
{
    [Serializable]
    public class DictionaryKStringVFloat : SerializableDictionary<string, float>
    {
    }
}
