// Unity stand-in (plain stand-in): Component, Behaviour, MonoBehaviour (coroutines by IEnumerator
// or by name, Invoke, SendMessage) and ScriptableObject (CreateInstance calls OnEnable).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObjectField;

        public GameObject gameObject
        {
            get { return gameObjectField; }
        }

        public Transform transform
        {
            get { return gameObjectField.transform; }
        }

        internal override string GetName()
        {
            return gameObjectField.name;
        }

        internal override void SetName(string value)
        {
            gameObjectField.name = value;
        }

        public string tag
        {
            get { return gameObjectField.tag; }
            set { gameObjectField.tag = value; }
        }

        public T GetComponent<T>()
        {
            return gameObjectField.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return gameObjectField.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return gameObjectField.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObjectField.GetComponentInChildren<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return gameObjectField.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObjectField.GetComponentsInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return gameObjectField.GetComponentsInChildren<T>(includeInactive);
        }

        public void SendMessage(string methodName)
        {
            gameObjectField.SendMessage(methodName);
        }

        public void SendMessage(string methodName, object value)
        {
            gameObjectField.SendMessage(methodName, value);
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (!gameObject.isAsset && gameObject.activeInHierarchy) EngineLoop.EnabledChanged(this, value);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return enabledField && gameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Coroutines.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Messages.Find(GetType(), methodName);
            // A method that is not found throws here, where Unity logs an error and starts no
            // coroutine.
            if (m == null) throw new MissingMethodException(GetType().Name, methodName);
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            return Coroutines.Start(this, routine, methodName);
        }

        public void StopCoroutine(string methodName)
        {
            Coroutines.StopByName(this, methodName);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Coroutines.Stop(routine);
        }

        public void StopAllCoroutines()
        {
            Coroutines.StopAll(this);
        }

        public void Invoke(string methodName, float time)
        {
            Coroutines.Invoke(this, methodName, time);
        }

    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Cloner.Create(type);
            so.name = "";
            // Only OnEnable is called here, where Unity also calls Awake on a new ScriptableObject
            // before OnEnable.
            SendOnEnable(so);
            return so;
        }

        internal static void SendOnEnable(ScriptableObject so)
        {
            Messages.Find(so.GetType(), "OnEnable")?.Invoke(so, null);
        }
    }

    /// <summary>Finds the message methods that Unity calls by name, as the most derived class declares them.</summary>
    internal static class Messages
    {
        private static readonly Dictionary<(Type, string), MethodInfo> Cache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            lock (Cache)
            {
                if (Cache.TryGetValue((type, name), out MethodInfo cached)) return cached;
                MethodInfo found = null;
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name != name || m.IsGenericMethod || m.GetParameters().Length > 1) continue;
                        if (found == null || m.GetParameters().Length < found.GetParameters().Length) found = m;
                    }
                    if (found != null) break;
                }
                Cache[(type, name)] = found;
                return found;
            }
        }
    }
}
