// A stand-in for Unity's engine API: what Unity's serializer does for components, here by reflection.
// A new component gets empty arrays, lists, strings and [Serializable] objects in its serialized fields;
// Instantiate copies the serialized fields of a whole hierarchy, pointing references inside it at the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    static class Cloning
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static bool Engine(Type t) { return t.Assembly == typeof(Object).Assembly; }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    if (Engine(t) || ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serializable(f.FieldType))) yield return f;
                }
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType());
            // Nested containers pass these checks: a list of lists or of arrays, and an array of
            // lists, count as serializable here and are copied and filled in, while Unity
            // serializes no nested container type.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (Engine(t)) return t.IsValueType || t == typeof(AnimationCurve);
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t);
        }

        static object EmptyValue(Type t)
        {
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t == typeof(string)) return "";
            if (t.IsValueType || typeof(Object).IsAssignableFrom(t)) return null;
            object value = Activator.CreateInstance(t, true);
            if (!(value is IList)) InitFields(value);
            return value;
        }

        /// <summary>
        /// Descends into every nested [Serializable] class with no depth limit, whereas Unity stops
        /// such nesting at a fixed depth.
        /// </summary>
        static void InitFields(object target)
        {
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                if (Engine(f.DeclaringType) || f.GetValue(target) != null) continue;
                object empty = EmptyValue(f.FieldType);
                if (empty != null) f.SetValue(target, empty);
            }
        }

        internal static void InitSerializedFields(Component c) { InitFields(c); }

        internal static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            List<Component[]> pairs = new List<Component[]>();
            GameObject clone = CloneObject(source, map, pairs);
            foreach (Component[] pair in pairs) CopyFields(pair[0], pair[1], map);
            return clone;
        }

        static GameObject CloneObject(GameObject source, Dictionary<Object, Object> map, List<Component[]> pairs)
        {
            GameObject clone = new GameObject(source.name);
            clone.tag = source.tag;
            clone.layer = source.layer;
            clone.activeFlag = source.activeFlag;
            map[source] = clone;
            foreach (Component c in source.components)
            {
                Component copy = c is Transform && !(c is RectTransform) ? clone.transform : (Component)Activator.CreateInstance(c.GetType(), true);
                if (copy != clone.transform) clone.Attach(copy);
                map[c] = copy;
                pairs.Add(new[] { c, copy });
            }
            Transform t = clone.transform;
            t.localPosition = source.transform.localPosition;
            t.localRotation = source.transform.localRotation;
            t.localScale = source.transform.localScale;
            foreach (Transform child in source.transform.children)
            {
                GameObject childClone = CloneObject(child.gameObject, map, pairs);
                Transform ct = childClone.transform;
                Vector3 p = ct.localPosition, s = ct.localScale;
                Quaternion r = ct.localRotation;
                ct.SetParent(t, false);
                ct.localPosition = p;
                ct.localRotation = r;
                ct.localScale = s;
            }
            return clone;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Transform) return;
            foreach (FieldInfo f in SerializedFields(from.GetType())) f.SetValue(to, Copy(f.GetValue(from), map));
        }

        static object Copy(object value, Dictionary<Object, Object> map)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string) return value;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Copy(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IDictionary dict)
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in dict) copy[e.Key] = Copy(e.Value, map);
                return copy;
            }
            if (value is IList list)
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list) copy.Add(Copy(item, map));
                return copy;
            }
            if (t.IsValueType || Engine(t) || !t.IsDefined(typeof(SerializableAttribute), false)) return value;
            object clone = Activator.CreateInstance(t, true);
            foreach (FieldInfo f in SerializedFields(t)) f.SetValue(clone, Copy(f.GetValue(value), map));
            return clone;
        }
    }
}
