// Unity stand-in (plain stand-in): GameObject with active state, tag, layer and components.
// Blank placeholders (rules A and C of the design) are made here: a component created at run time
// gets its still-null serialized object fields bound to children of the same name, and asking for a
// renderer, TextMesh, ParticleSystem, Animator or TrailRenderer that is not there adds a blank one.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal bool isAsset;
        private Transform _transform;

        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws when a tag that is not defined
        /// in the project is assigned.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool live)
        {
            this.name = name;
            _transform = new Transform();
            _transform.gameObjectField = this;
            components.Add(_transform);
            if (live) EngineLoop.Register(this);
        }

        public Transform transform
        {
            get { return _transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return activeSelfField; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = _transform; t != null; t = t.parentField)
                    if (!t.gameObjectField.activeSelfField) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            bool was = activeInHierarchy;
            activeSelfField = value;
            bool now = activeInHierarchy;
            if (was != now && !isAsset) EngineLoop.ActivationChanged(this, now);
        }

        /// <summary>
        /// An active object by name; with "/" in it, a path whose last parts must match the object
        /// and its parents (a leading "/" ties the first part to a root object).
        /// </summary>
        public static GameObject Find(string name)
        {
            bool rooted = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in EngineLoop.AllLiveObjects())
            {
                if (go.name != parts[parts.Length - 1] || !go.activeInHierarchy) continue;
                Transform t = go.transform;
                bool match = true;
                for (int i = parts.Length - 2; i >= 0 && match; i--)
                {
                    t = t.parentField;
                    match = t != null && t.name == parts[i];
                }
                if (match && (!rooted || t.parentField == null)) return go;
            }
            return null;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = AddComponentRaw(type);
            // Still-null serialized object fields of the new component are filled here with
            // children of the same name or with blank placeholders; Unity's AddComponent leaves
            // them null.
            Placeholders.BindFields(c);
            if (!isAsset) EngineLoop.ComponentAdded(c);
            return c;
        }

        internal Component AddComponentRaw(Type type)
        {
            var c = (Component)Cloner.Create(type);
            c.gameObjectField = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && c) return c;
            // A missing component of a type that Placeholders.CanMakeUp allows is added as a blank
            // one here, so the call gives a fresh component where Unity's GetComponent gives null.
            return Placeholders.MakeBlank(this, type);
        }

        internal Component FindOwn(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && c) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            return components.Where(c => c is T && c).Cast<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return (T)(object)GetComponentInChildren(typeof(T), false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            foreach (Component c in ComponentsInChildren(type, includeInactive))
                return c;
            // As with GetComponent, a type that can be made up gets a blank component added to
            // this object instead of the null Unity returns when nothing in the hierarchy matches.
            return Placeholders.MakeBlank(this, type);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return ComponentsInChildren(typeof(T), false).Cast<T>().ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return ComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        internal IEnumerable<Component> ComponentsInChildren(Type type, bool includeInactive)
        {
            // As current Unity does: the object asked is always searched, and below it only
            // children that are active themselves (unless inactive ones are asked for).
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && c) yield return c;
            foreach (Transform child in _transform.children.ToList())
            {
                if (!includeInactive && !child.gameObjectField.activeSelfField) continue;
                foreach (Component c in child.gameObjectField.ComponentsInChildren(type, includeInactive))
                    yield return c;
            }
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null);
        }

        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in components.ToList())
            {
                if (!(c is MonoBehaviour)) continue;
                MethodInfo m = Messages.Find(c.GetType(), methodName);
                // A method that no component has is skipped silently here, whereas Unity's default
                // SendMessageOptions.RequireReceiver logs an error when no receiver exists.
                if (m == null) continue;
                m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value });
            }
        }
    }

    /// <summary>The blank-placeholder rules A and C.</summary>
    internal static class Placeholders
    {
        private static readonly Type[] MadeUpComponents =
        {
            typeof(Renderer), typeof(TextMesh), typeof(ParticleSystem), typeof(Animator), typeof(Transform)
        };

        internal static bool CanMakeUp(Type type)
        {
            return MadeUpComponents.Any(t => t.IsAssignableFrom(type)) && !type.IsAbstract && type != typeof(Renderer);
        }

        internal static Component MakeBlank(GameObject go, Type type)
        {
            if (!CanMakeUp(type)) return null;
            return go.AddComponent(type);
        }

        internal static void BindFields(Component c)
        {
            foreach (FieldInfo f in Cloner.SerializedFields(c.GetType()))
            {
                Type t = f.FieldType;
                object value = f.GetValue(c);
                if (value is Object o && o) continue;
                if (value != null && !(value is Object)) continue;
                if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
                {
                    Transform child = c.transform.FindDeep(f.Name);
                    if (child == null)
                    {
                        if (t != typeof(GameObject) && t != typeof(Transform) && !CanMakeUp(t)) continue;
                        child = new GameObject(f.Name, !c.gameObject.isAsset).transform;
                        child.gameObjectField.isAsset = c.gameObject.isAsset;
                        child.SetParent(c.transform, false);
                    }
                    if (t == typeof(GameObject)) f.SetValue(c, child.gameObject);
                    else
                    {
                        Component found = child.gameObject.FindOwn(t);
                        if (found == null && CanMakeUp(t)) found = child.gameObject.AddComponent(t);
                        if (found != null) f.SetValue(c, found);
                    }
                }
                else if (Assets.IsArt(t))
                {
                    f.SetValue(c, Assets.Blank(t, f.Name));
                }
            }
        }
    }
}
