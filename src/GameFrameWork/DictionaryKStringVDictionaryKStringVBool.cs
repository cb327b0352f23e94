/*
 * Declares a serializable dictionary mapping string keys to string-to-bool dictionaries.
 */
using System;

namespace GameFrameWork
{
    [Serializable]
    public class DictionaryKStringVDictionaryKStringVBool : SerializableDictionary<string, DictionaryKStringVBool>
    {
    }
}
