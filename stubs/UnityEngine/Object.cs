// Stand-in for the Unity engine (UnityEngine.Object): names, destroyed objects that compare equal
// to null, Destroy at the end of the frame, DontDestroyOnLoad, and Instantiate cloning an object tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string _name = string.Empty;
        internal bool destroyed;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            return other is Object obj ? this == obj : other == null && this == null;
        }

        /// <summary>By reference, as equality is.</summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = ReferenceEquals(x, null) || x.destroyed;
            bool yNull = ReferenceEquals(y, null) || y.destroyed;
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object obj)
        {
            return obj != null;
        }

        /// <summary>Destroys at the end of the current frame.</summary>
        public static void Destroy(Object obj)
        {
            if (obj != null)
            {
                EngineLoop.ScheduleDestroy(obj);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj != null)
            {
                EngineLoop.DestroyNow(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = GameObjectOf(target);
            if (go != null)
            {
                // A child object marks its root here, so the whole tree survives a load, where
                // Unity applies this only to a root object or a component on one and warns about a
                // child.
                go.transform.root.gameObject.dontDestroyOnLoad = true;
            }
        }

        /// <summary>The object itself if it is a GameObject, the object a component sits on, else null.</summary>
        private static GameObject GameObjectOf(Object obj)
        {
            return obj as GameObject ?? (obj as Component)?.gameObject;
        }

        /// <summary>A copy of the object; a GameObject or component brings a copy of its whole object tree.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceObject = GameObjectOf(original);
            if (sourceObject == null)
            {
                // The copy is shallow: a list, array or dictionary the original holds is shared
                // with the copy, so a change through one shows in the other, where Unity's copy of
                // an asset such as a material owns its own data.
                T copy = (T)original.MemberwiseClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject cloneObject;
            EngineLoop.building++;
            try
            {
                cloneObject = CloneTree(sourceObject, map);
                cloneObject.name = sourceObject.name + "(Clone)";
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Component && !(pair.Key is Transform))
                    {
                        CopySerializedFields(pair.Key, pair.Value, map, 0);
                    }
                }
            }
            finally
            {
                EngineLoop.building--;
            }
            EngineLoop.RefreshTree(cloneObject);
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(source.name, false);
            clone.activeSelfValue = source.activeSelf;
            clone.layer = source.layer;
            clone.tag = source.tag;
            map[source] = clone;
            Transform sourceTransform = source.transform;
            clone.transform.localPosition = sourceTransform.localPosition;
            clone.transform.localRotation = sourceTransform.localRotation;
            clone.transform.localScale = sourceTransform.localScale;
            map[sourceTransform] = clone.transform;
            foreach (Component component in source.components)
            {
                if (component is Transform)
                {
                    continue;
                }
                Component copy = clone.AttachComponent(component.GetType());
                if (component is Behaviour behaviour)
                {
                    ((Behaviour)copy).enabledValue = behaviour.enabledValue;
                }
                map[component] = copy;
            }
            for (int i = 0; i < sourceTransform.childCount; i++)
            {
                GameObject child = CloneTree(sourceTransform.GetChild(i).gameObject, map);
                child.transform.SetParent(clone.transform, false);
            }
            return clone;
        }

        /// <summary>The fields the engine serializes: public or [SerializeField], not static, const or [NonSerialized].</summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsDefined(typeof(NonSerializedAttribute), false) && !field.IsInitOnly && (field.IsPublic || field.IsDefined(typeof(SerializeField), true)))
                    {
                        yield return field;
                    }
                }
            }
        }

        private static void CopySerializedFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo field in SerializedFields(source.GetType()))
            {
                field.SetValue(target, CopyValue(field.GetValue(source), map, depth));
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
            {
                return value;
            }
            if (value is Object obj)
            {
                return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth), i);
                }
                return copy;
            }
            Type type = value.GetType();
            if (value is IList list && type.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, map, depth));
                }
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !(value is IDictionary) && depth < 8)
            {
                object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                CopySerializedFields(value, copy, map, depth + 1);
                return copy;
            }
            // Other values, such as dictionaries and classes without [Serializable], are shared
            // with the original, where Unity copies only serialized data and leaves such a field
            // of the clone as its own constructor made it.
            return value;
        }
    }
}
