// Unity stand-in (plain stand-in, no rendering): the object model. UnityEngine.Object with
// Unity's null semantics (a destroyed object compares equal to null and is false as a bool),
// Destroy at the end of the frame, Instantiate as Unity does it (serialized fields copied, lists and
// [Serializable] classes by value, references into the cloned hierarchy re-pointed into the clone),
// and the Find* lookups over active scene objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string _name = "";

        public string name
        {
            get { return GetName(); }
            set { SetName(value ?? ""); }
        }

        internal virtual string GetName()
        {
            return _name;
        }

        internal virtual void SetName(string value)
        {
            _name = value;
        }

        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : (other == null && !this);
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public int GetInstanceID()
        {
            // Hash codes from RuntimeHelpers can repeat across live objects, so two objects may
            // share an ID here, while Unity's instance IDs are unique.
            return RuntimeHelpers.GetHashCode(this);
        }

        public static void Destroy(Object obj)
        {
            if (obj) EngineLoop.ScheduleDestroy(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj) EngineLoop.DestroyNow(obj);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static Object Instantiate(Object original)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return Cloner.CloneGameObject(go);
            if (original is Component c)
            {
                GameObject clone = Cloner.CloneGameObject(c.gameObject);
                int index = c.gameObject.components.IndexOf(c);
                return clone.components[index];
            }
            if (original is ScriptableObject so) return Cloner.CloneScriptableObject(so);
            // Other objects, such as art assets, come back as the same instance here, while
            // Unity's Instantiate makes a new copy of them.
            return original;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in EngineLoop.FindLive(type)) return o;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return EngineLoop.FindLive(typeof(T)).Cast<T>().ToArray();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return EngineLoop.FindLive(type).ToArray();
        }
    }

    /// <summary>Serialized-field copying as Unity's Instantiate does it.</summary>
    internal static class Cloner
    {
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.GetCustomAttribute<NonSerializedAttribute>() != null || f.IsInitOnly || f.IsLiteral) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!IsSerializable(f.FieldType)) continue;
                    yield return f;
                }
            }
        }

        internal static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            // The element check recurses, so jagged arrays and lists of lists count as
            // serializable here, while Unity's serializer skips such nested collections.
            if (t.IsArray) return IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
            return t.GetCustomAttribute<SerializableAttribute>() != null || (t.IsValueType && t.Namespace == "UnityEngine");
        }

        internal static GameObject CloneGameObject(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            GameObject clone = CopyTree(original, null, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component src && pair.Value is Component dst && !(src is Transform))
                    CopyFields(src, dst, map);
            }
            clone.name = original.name + "(Clone)";
            clone.transform.localPosition = original.transform.position;
            clone.transform.localRotation = original.transform.rotation;
            EngineLoop.Register(clone);
            return clone;
        }

        private static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, false);
            go.activeSelfField = src.activeSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.CopyLocal(src.transform);
            if (parent != null) go.transform.AttachTo(parent);
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                Component copy = go.AddComponentRaw(c.GetType());
                if (c is Behaviour b) ((Behaviour)copy).enabledField = b.enabledField;
                map[c] = copy;
            }
            foreach (Transform child in src.transform.children.ToList())
                CopyTree(child.gameObject, go.transform, map);
            return go;
        }

        internal static ScriptableObject CloneScriptableObject(ScriptableObject original)
        {
            var copy = (ScriptableObject)Create(original.GetType());
            CopyFields(original, copy, null);
            copy.name = original.name + "(Clone)";
            ScriptableObject.SendOnEnable(copy);
            return copy;
        }

        internal static object Create(Type type)
        {
            try
            {
                return Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(type);
            }
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            if (src is ISerializationCallbackReceiver before) before.OnBeforeSerialize();
            foreach (FieldInfo f in SerializedFields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), map));
            if (dst is ISerializationCallbackReceiver after) after.OnAfterDeserialize();
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            // A null field value stays null in the copy here, while Unity's serializer fills null
            // fields of serializable classes, arrays and lists with new empty values.
            if (value == null) return null;
            if (value is Object uo)
            {
                if (map != null && map.TryGetValue(uo, out Object mapped)) return mapped;
                return uo;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || value is decimal) return value;
            if (type.IsArray)
            {
                var array = (Array)value;
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)value;
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (type.IsValueType) return value;
            object clone = Create(type);
            CopyFields(value, clone, map);
            return clone;
        }
    }
}
