/*
 * Declares a serializable dictionary type mapping string keys to string values.
 */
using System;

namespace GameFrameWork
{
    [Serializable]
    public class DictionaryKStringVString : SerializableDictionary<string, string>
    {
    }
}
