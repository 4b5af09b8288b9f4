// Stand-in for the engine's Object: null once destroyed, Destroy, Instantiate, FindObjectOfType (UnityEngine).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int _nextId;
        readonly int _id = ++_nextId;
        internal bool _destroyed;
        string _name = "";

        public virtual string name { get => _name; set => _name = value; }

        static bool Dead(Object o) => ReferenceEquals(o, null) || o._destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && _destroyed;
        public override int GetHashCode() => _id;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj, float t = 0) => World.Destroy(obj, t);

        /// <summary>
        /// In this stub a component or child object marks its root as kept; Unity logs a warning
        /// and keeps nothing when the target is not a root object.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject._kept = true;
        }

        public static T Instantiate<T>(T original) where T : Object => World.Clone(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays = false) where T : Object =>
            World.Clone(original, parent, worldPositionStays, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            World.Clone(original, null, false, position, rotation);

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in World.Objects)
                if (go.activeInHierarchy)
                    foreach (Component c in go._components)
                        if (c is T t && !c._destroyed) return t;
            return null;
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in World.Objects)
                if (go.activeInHierarchy && go.GetComponent(type) is Component c && !c._destroyed) return c;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (GameObject go in World.Objects)
                if (go.activeInHierarchy)
                    foreach (Component c in go._components)
                        if (c is T t && !c._destroyed) found.Add(t);
            return found.ToArray();
        }
    }
}
