// Stand-in for the Unity engine (UnityEngine.JsonUtility): reads and writes the fields the engine
// serializes (public ones and [SerializeField] private ones) of plain classes and structs, their
// [Serializable] nested classes, lists and arrays; properties, engine objects, dictionaries and
// Hashtables are left out. A class without a parameterless constructor is built without one.
// ISerializationCallbackReceiver is called before writing and after reading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private const int MaxDepth = 10;

        public static string ToJson(object obj)
        {
            return obj == null ? string.Empty : WriteObject(obj, 0).ToJsonString();
        }

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return default(T);
            }
            // Malformed text throws the JsonException of System.Text.Json here, where Unity's
            // FromJson throws an ArgumentException.
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                // A T derived from UnityEngine.Object is built and filled here like a plain class,
                // where Unity's FromJson refuses it with an ArgumentException.
                return (T)ReadObject(typeof(T), document.RootElement, 0);
            }
        }

        private static JsonObject WriteObject(object obj, int depth)
        {
            (obj as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            JsonObject json = new JsonObject();
            foreach (FieldInfo field in Object.SerializedFields(obj.GetType()))
            {
                if (IsSupported(field.FieldType, depth))
                {
                    json[field.Name] = WriteValue(field.FieldType, field.GetValue(obj), depth + 1);
                }
            }
            return json;
        }

        private static JsonNode WriteValue(Type type, object value, int depth)
        {
            if (type == typeof(string))
            {
                return JsonValue.Create((string)value ?? string.Empty);
            }
            if (type.IsEnum)
            {
                return JsonValue.Create(Convert.ToInt64(value));
            }
            if (type.IsPrimitive)
            {
                return JsonNode.Parse(JsonSerializer.Serialize(value, type));
            }
            Type element = ElementType(type);
            if (element != null)
            {
                JsonArray array = new JsonArray();
                foreach (object item in (IEnumerable)value ?? Array.Empty<object>())
                {
                    array.Add(WriteValue(element, item, depth));
                }
                return array;
            }
            return WriteObject(value ?? Create(type), depth);
        }

        private static object ReadObject(Type type, JsonElement json, int depth)
        {
            object obj = Create(type);
            foreach (FieldInfo field in Object.SerializedFields(type))
            {
                if (!IsSupported(field.FieldType, depth))
                {
                    continue;
                }
                if (json.ValueKind == JsonValueKind.Object && json.TryGetProperty(field.Name, out JsonElement value))
                {
                    field.SetValue(obj, ReadValue(field.FieldType, value, depth + 1));
                }
                else if (field.GetValue(obj) == null && field.FieldType != typeof(string))
                {
                    field.SetValue(obj, ReadValue(field.FieldType, default(JsonElement), depth + 1));
                }
            }
            (obj as ISerializationCallbackReceiver)?.OnAfterDeserialize();
            return obj;
        }

        private static object ReadValue(Type type, JsonElement json, int depth)
        {
            if (type == typeof(string))
            {
                return json.ValueKind == JsonValueKind.String ? json.GetString() : json.ValueKind == JsonValueKind.Null ? null : json.GetRawText();
            }
            if (type.IsEnum)
            {
                return json.ValueKind == JsonValueKind.String ? Enum.Parse(type, json.GetString()) : Enum.ToObject(type, json.GetInt64());
            }
            if (type == typeof(bool))
            {
                return json.ValueKind == JsonValueKind.True || json.ValueKind == JsonValueKind.Number && json.GetDouble() != 0;
            }
            if (type.IsPrimitive)
            {
                string raw = json.ValueKind == JsonValueKind.String ? json.GetString() : json.GetRawText();
                if (type == typeof(float) || type == typeof(double))
                {
                    return Convert.ChangeType(double.Parse(raw, CultureInfo.InvariantCulture), type);
                }
                return Convert.ChangeType(decimal.Parse(raw, NumberStyles.Float, CultureInfo.InvariantCulture), type);
            }
            Type element = ElementType(type);
            if (element != null)
            {
                IList items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                if (json.ValueKind == JsonValueKind.Array)
                {
                    foreach (JsonElement item in json.EnumerateArray())
                    {
                        items.Add(ReadValue(element, item, depth));
                    }
                }
                if (!type.IsArray)
                {
                    return items;
                }
                Array array = Array.CreateInstance(element, items.Count);
                items.CopyTo(array, 0);
                return array;
            }
            return ReadObject(type, json, depth);
        }

        /// <summary>The element type of an array or a List, else null.</summary>
        internal static Type ElementType(Type type)
        {
            if (type.IsArray)
            {
                return type.GetElementType();
            }
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
        }

        /// <summary>Whether a field of this type is serialized: primitives, strings, enums, lists and arrays of them, and [Serializable] classes and structs.</summary>
        private static bool IsSupported(Type type, int depth)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
            {
                return true;
            }
            Type element = ElementType(type);
            if (element != null)
            {
                return ElementType(element) == null && IsSupported(element, depth);
            }
            return depth < MaxDepth && type.IsDefined(typeof(SerializableAttribute), false) && !type.IsAbstract && !type.IsInterface && !typeof(IEnumerable).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type)
                && (type.IsValueType || type.Namespace == null || !type.Namespace.StartsWith("System"));
        }

        private static object Create(Type type)
        {
            if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(type, true);
            }
            return RuntimeHelpers.GetUninitializedObject(type);
        }
    }
}
