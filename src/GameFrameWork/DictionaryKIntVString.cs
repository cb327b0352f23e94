/*
 * Declares a serializable dictionary type mapping int keys to string values.
 */
using System;

namespace GameFrameWork
{
    [Serializable]
    public class DictionaryKIntVString : SerializableDictionary<int, string>
    {
    }
}
