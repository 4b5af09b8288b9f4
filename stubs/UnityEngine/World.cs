// Stand-in-only world of the engine stand-in: object list, lifecycle calls, messages, destruction, cloning (UnityEngine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class World
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static bool Building;
        static readonly List<(Object obj, float at)> _doomed = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), (MethodInfo m, bool arg)> _methods = new Dictionary<(Type, string), (MethodInfo, bool)>();

        internal static void Clear()
        {
            Objects.Clear();
            Coroutines.Clear();
            _doomed.Clear();
            Building = false;
        }

        // A script method by name (private ones and those of base scripts too), with no or one parameter.
        static (MethodInfo m, bool arg) Lookup(Type type, string name)
        {
            if (_methods.TryGetValue((type, name), out var found)) return found;
            for (Type t = type; found.m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1)
                    {
                        found = (m, m.GetParameters().Length == 1);
                        break;
                    }
            return _methods[(type, name)] = found;
        }

        internal static bool Call(Component c, string name, object arg = null)
        {
            if (!(c is MonoBehaviour mb) || c._destroyed) return false;
            var (m, hasArg) = Lookup(c.GetType(), name);
            if (m == null) return false;
            try
            {
                object r = m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, hasArg ? new[] { arg } : null, null);
                // Any message that returns an IEnumerator runs as a coroutine, Awake and Update
                // included, while Unity starts coroutines this way only for messages such as
                // Start, not for Awake or Update.
                if (r is IEnumerator e && mb._gameObject.activeInHierarchy) mb.StartCoroutine(e);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
            return true;
        }

        internal static bool SendTo(GameObject go, string name, object arg)
        {
            if (!go.activeInHierarchy) return false;
            bool got = false;
            foreach (Component c in go._components.ToArray()) got |= Call(c, name, arg);
            return got;
        }

        internal static void CallAll(string name)
        {
            foreach (GameObject go in Objects.ToArray())
                foreach (Component c in go._components.ToArray())
                    if (c._onEnabled && c._started && !c._destroyed) Call(c, name);
        }

        internal static void RunStarts()
        {
            foreach (GameObject go in Objects.ToArray())
                foreach (Component c in go._components.ToArray())
                    if (c._onEnabled && !c._started && !c._destroyed)
                    {
                        c._started = true;
                        Call(c, "Start");
                    }
        }

        internal static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in Coroutines.ToArray())
                if (!co._done && co.Ready(endOfFrame)) co.Advance();
        }

        internal static void StopCoroutines(Component c)
        {
            foreach (Coroutine co in Coroutines.ToArray())
                if (co._owner == (object)c) co.Stop();
        }

        internal static void Added(Component c) => Wake(c);

        // Awake once, then OnEnable if enabled, for a component on an active object.
        internal static void Wake(Component c)
        {
            GameObject go = c._gameObject;
            if (Building || c._destroyed || go._asset || !go.activeInHierarchy) return;
            if (!c._awoken)
            {
                c._awoken = true;
                Call(c, "Awake");
            }
            if (c is Behaviour b && b._enabled && !c._onEnabled && !c._destroyed && go.activeInHierarchy)
            {
                c._onEnabled = true;
                Call(c, "OnEnable");
            }
        }

        internal static void WakeAll()
        {
            foreach (GameObject go in Objects.ToArray())
                foreach (Component c in go._components.ToArray()) Wake(c);
        }

        internal static void Disable(Component c)
        {
            if (!c._onEnabled) return;
            c._onEnabled = false;
            Call(c, "OnDisable");
        }

        internal static List<GameObject> Subtree(GameObject go, List<GameObject> into = null)
        {
            into ??= new List<GameObject>();
            into.Add(go);
            foreach (Transform t in go._transform._children) Subtree(t._gameObject, into);
            return into;
        }

        // Applies a change of activity or parent, then sends OnEnable/OnDisable where activeInHierarchy changed.
        internal static void ChangeHierarchy(GameObject go, Action change)
        {
            List<GameObject> tree = Subtree(go);
            bool[] was = tree.ConvertAll(g => g.activeInHierarchy).ToArray();
            change();
            for (int i = 0; i < tree.Count; i++)
            {
                GameObject g = tree[i];
                if (g.activeInHierarchy == was[i] || g._destroyed) continue;
                foreach (Component c in g._components.ToArray())
                {
                    if (was[i])
                    {
                        Disable(c);
                        StopCoroutines(c);
                    }
                    else Wake(c);
                }
            }
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (obj != null) _doomed.Add((obj, Time.time + delay));
        }

        internal static void RunDestroys()
        {
            while (true)
            {
                List<(Object obj, float at)> due = _doomed.FindAll(d => d.at <= Time.time);
                if (due.Count == 0) return;
                _doomed.RemoveAll(d => d.at <= Time.time);
                foreach (var d in due) DestroyNow(d.obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                List<GameObject> tree = Subtree(go);
                foreach (GameObject g in tree)
                    foreach (Component c in g._components.ToArray()) Disable(c);
                foreach (GameObject g in tree)
                    foreach (Component c in g._components.ToArray()) Kill(c);
                go._transform._parent?._children.Remove(go._transform);
                foreach (GameObject g in tree)
                {
                    g._destroyed = true;
                    Objects.Remove(g);
                }
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted.");
            else if (obj is Component c)
            {
                Disable(c);
                Kill(c);
                c._gameObject._components.Remove(c);
            }
            else obj._destroyed = true;
        }

        static void Kill(Component c)
        {
            if (c._destroyed) return;
            StopCoroutines(c);
            if (c._awoken) Call(c, "OnDestroy");
            c._destroyed = true;
        }

        internal static void MarkDestroyed(GameObject go)
        {
            go._destroyed = true;
            foreach (Component c in go._components) c._destroyed = true;
        }

        // Takes a hierarchy out of the scene: it is neither updated nor found, and survives scene loads.
        internal static void MakeAsset(GameObject go)
        {
            foreach (GameObject g in Subtree(go))
            {
                foreach (Component c in g._components)
                {
                    Disable(c);
                    StopCoroutines(c);
                }
                g._asset = true;
                Objects.Remove(g);
            }
        }

        // Copies the hierarchy: each component gets its source's field values, with references into the copied
        // hierarchy pointed at the copies; lists and arrays are copied. As with the engine's serializer, delegates,
        // dictionaries and other non-[Serializable] objects are not copied: the clone keeps its constructor's value.
        internal static T Clone<T>(T original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?._gameObject;
            if (src == null) throw new ArgumentException("Only game objects and components can be instantiated.");
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            bool wasBuilding = Building;
            Building = true;
            GameObject copy;
            try
            {
                copy = CopyTree(src, map);
                foreach (var pair in map)
                    if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
                copy.name = src.name + "(Clone)";
                // A clone of a registered prefab is active even when the prefab is not, whereas a
                // Unity clone keeps its prefab's active state.
                if (src._asset) copy._activeSelf = true;
                Transform ct = copy._transform;
                if (parent != null)
                {
                    ct._parent = parent;
                    parent._children.Add(ct);
                }
                if (pos != null)
                {
                    ct.position = pos.Value;
                    ct.rotation = rot.Value;
                }
                else if (parent == null || worldStays)
                {
                    ct.position = src._transform.position;
                    ct.rotation = src._transform.rotation;
                }
            }
            finally
            {
                Building = wasBuilding;
            }
            foreach (GameObject g in Subtree(copy))
                foreach (Component c in g._components.ToArray()) Wake(c);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = src._transform is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
            g.tag = src.tag;
            g.layer = src.layer;
            g._activeSelf = src._activeSelf;
            map[src] = g;
            map[src._transform] = g._transform;
            foreach (Component c in src._components)
                if (!(c is Transform) && !c._destroyed) map[c] = g.AddComponent(c.GetType());
            foreach (Transform child in src._transform._children)
            {
                Transform t = CopyTree(child._gameObject, map)._transform;
                t._parent = g._transform;
                g._transform._children.Add(t);
            }
            return g;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Transform ft)
            {
                var tt = (Transform)to;
                tt._localPosition = ft._localPosition;
                tt._localRotation = ft._localRotation;
                tt._localScale = ft._localScale;
            }
            if (from is Behaviour fb) ((Behaviour)to)._enabled = fb._enabled;
            // Every instance field is copied, private and [NonSerialized] ones too, while Unity's
            // Instantiate copies only the public or [SerializeField] fields it can serialize.
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Transform); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(to, CopyValue(f.GetValue(from), f.GetValue(to), map));
        }

        static object CopyValue(object v, object fresh, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object m) ? m : o;
                case Array a when a.Rank == 1:
                    var na = (Array)a.Clone();
                    if (!a.GetType().GetElementType().IsValueType)
                        for (int i = 0; i < na.Length; i++) na.SetValue(CopyValue(na.GetValue(i), null, map), i);
                    return na;
                case IList l when v.GetType().IsGenericType:
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object e in l) nl.Add(CopyValue(e, null, map));
                    return nl;
                case string _:
                    return v;
                case Delegate _:
                    return fresh;
                default:
                    // A [Serializable] class instance is shared by reference with the source,
                    // where Unity gives the clone its own copy.
                    return v.GetType().IsValueType || v.GetType().IsSerializable && !(v is IEnumerable) ? v : fresh;
            }
        }
    }
}
