// Stand-in for Unity: Object (null semantics of destroyed objects, Destroy, Instantiate with tree cloning, DontDestroyOnLoad)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string objName = "";

        public virtual string name { get => objName; set => objName = value; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : (other == null && IsNull(this));
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";
        public int GetInstanceID() => GetHashCode();

        // ---- Destroy ----
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Loop.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj)) return;
            Loop.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // As in Unity, only a root object can be kept across scene loads.
            if (go == null || go.transform.parent != null) return;
            go.dontDestroyOnLoad = true;
        }

        // ---- Instantiate ----
        public static Object Instantiate(Object original) => Instantiate(original, null);
        public static Object Instantiate(Object original, Transform parent)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return Cloner.CloneTree(go, parent, out _);
            if (original is Component c)
            {
                Cloner.CloneTree(c.gameObject, parent, out var map);
                return map[c];
            }
            if (original is Sprite s) return new Sprite { name = s.name + "(Clone)" };
            throw new NotSupportedException("Instantiate of " + original.GetType());
        }
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in Loop.SceneObjects())
                if (go.activeInHierarchy)
                    foreach (var c in go.components) if (c is T t) return t;
            return null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var go in Loop.SceneObjects())
                if (go.activeInHierarchy)
                    foreach (var c in go.components) if (c is T t) list.Add(t);
            return list.ToArray();
        }
    }

    // Copies a GameObject tree the way Unity's serializer does: new components, serialized fields copied,
    // references into the copied tree remapped to the copies.
    static class Cloner
    {
        static readonly Assembly standIn = typeof(Object).Assembly;

        public static GameObject CloneTree(GameObject src, Transform parent, out Dictionary<Object, Object> map)
        {
            map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance as IEqualityComparer<Object>);
            var pairs = new List<(Component, Component)>();
            GameObject root = CloneObjects(src, map, pairs);
            root.name = src.name + "(Clone)";
            foreach (var (s, d) in pairs) CopyFields(s, d, s.GetType(), map);
            if (parent != null) root.transform.SetParent(parent, false);
            Loop.WakeTree(root);
            return root;
        }

        static GameObject CloneObjects(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name, false);
            go.tag = src.tag; go.layer = src.layer; go.activeSelfRaw = src.activeSelf;
            if (src.transform is RectTransform) go.UseRectTransform();
            map[src] = go;
            map[src.transform] = go.transform;
            pairs.Add((src.transform, go.transform));
            foreach (var c in src.components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.AttachComponent(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (Transform child in src.transform.children)
            {
                GameObject cg = CloneObjects(child.gameObject, map, pairs);
                cg.transform.SetParent(go.transform, false);
            }
            return go;
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        static FieldInfo[] SerializedFields(Type t)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(t, out var fs)) return fs;
                var list = new List<FieldInfo>();
                for (Type cur = t; cur != null && cur != typeof(Object); cur = cur.BaseType)
                {
                    bool unityType = cur.Assembly == standIn && cur.Namespace != null && cur.Namespace.StartsWith("UnityEngine");
                    foreach (var f in cur.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral) continue;
                        if (!unityType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                        if (!unityType && !Serializable(f.FieldType)) continue;
                        list.Add(f);
                    }
                }
                fs = list.ToArray();
                fieldCache[t] = fs;
                return fs;
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t == typeof(object) || t.IsAbstract) return false;
            if (t.IsGenericType) return false;
            if (typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(t)) return true;
            return t.IsSerializable || (t.IsValueType && t.Assembly == standIn);
        }

        static void CopyFields(object src, object dst, Type t, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(t))
                f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map));
        }

        static object CopyValue(object v, Type declared, Dictionary<Object, Object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (v is Array arr)
            {
                var copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), t.GetElementType(), map), i);
                return copy;
            }
            if (v is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (var e in list) copy.Add(CopyValue(e, t.GetGenericArguments()[0], map));
                return copy;
            }
            if (v is Events.UnityEventBase) return Activator.CreateInstance(t, true); // runtime listeners are not serialized
            if (t.IsValueType && t.Assembly == standIn) return v;
            if (v is Delegate) return v;
            // [Serializable] plain class or struct: deep copy of its serialized fields
            object dst = Activator.CreateInstance(t, true);
            CopyFields(v, dst, t, map);
            return dst;
        }
    }
}
