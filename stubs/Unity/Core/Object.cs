// Stand-in for Unity's UnityEngine.Object and ScriptableObject: names, null-on-destroy, Instantiate, Destroy, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId = 1;
        internal bool destroyed;
        readonly int id = nextId++;
        string m_Name = "";

        public virtual string name { get => m_Name; set => m_Name = value ?? ""; }
        public int GetInstanceID() => id;
        public override string ToString() => name;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => id;

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;

        #region Instantiate
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent);

        static Object Clone(Object original, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                var map0 = new Dictionary<object, object>();
                Serializer.CopyFields(so, copy, map0);
                copy.name = so.name + "(Clone)";
                return copy;
            }
            var sourceObject = original is Component c ? c.gameObject : (GameObject)original;
            var map = new Dictionary<object, object>();
            GameObject clone;
            Engine.BeginDefer();
            try
            {
                clone = Serializer.CloneTree(sourceObject, parent, map);
                clone.name = sourceObject.name + "(Clone)";
            }
            finally { Engine.EndDefer(); }
            return original is Component ? (Object)map[original] : clone;
        }
        #endregion

        #region Destroy
        public static void Destroy(Object obj) { if (obj != null) Engine.QueueDestroy(obj); }
        public static void DestroyImmediate(Object obj) { if (obj != null) Engine.DestroyNow(obj); }
        /// <summary>
        /// Moves the root of whatever tree the object sits in to the don't-destroy scene, unlike
        /// Unity, which only accepts root GameObjects or components on them and otherwise just logs
        /// a warning.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target is Component c ? c.gameObject : target as GameObject;
            if (go == null) return;
            var root = go.transform.root.gameObject;
            root.scene = SceneManagement.SceneManager.dontDestroyOnLoadScene;
        }
        #endregion

        #region Find
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T FindFirstObjectByType<T>() where T : Object => FindObjectOfType<T>();
        public static Object FindObjectOfType(Type type) => Find(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Find(typeof(T)).Cast<T>().ToArray();

        static IEnumerable<Object> Find(Type type)
        {
            foreach (var go in GameObject.All.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) { yield return go; continue; }
                foreach (var comp in go.components)
                    if (type.IsInstanceOfType(comp) && !comp.destroyed) yield return comp;
            }
        }
        #endregion
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            Engine.Invoke(so, "Awake");
            Engine.Invoke(so, "OnEnable");
            return so;
        }
    }

    // What Unity's serializer does for the stand-in: sets serialized fields of a component or asset (the setup code's
    // "inspector"), and copies serialized fields when a GameObject tree or asset is cloned.
    public static class Serializer
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // Sets the field `path` ("m_Field" or "m_Data.inner") of target, converting lists and arrays to the field's type.
        public static T SetField<T>(this T target, string path, object value) where T : class
        {
            object owner = target;
            var parts = path.Split('.');
            for (int i = 0; i < parts.Length - 1; i++)
            {
                var f = FindField(owner.GetType(), parts[i]);
                var inner = f.GetValue(owner);
                if (inner == null) { inner = Activator.CreateInstance(f.FieldType, true); f.SetValue(owner, inner); }
                owner = inner;
            }
            var field = FindField(owner.GetType(), parts[parts.Length - 1]);
            field.SetValue(owner, Convert(value, field.FieldType));
            return target;
        }

        public static object GetField(this object target, string name) => FindField(target.GetType(), name).GetValue(target);

        static FieldInfo FindField(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var f = t.GetField(name, Fields);
                if (f != null) return f;
            }
            throw new MissingFieldException(type.Name, name);
        }

        static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            if (value is IEnumerable items && !(value is string))
            {
                var element = type.IsArray ? type.GetElementType() : type.GetGenericArguments().FirstOrDefault() ?? typeof(object);
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                foreach (var item in items) list.Add(Convert(item, element));
                if (!type.IsArray) return list;
                var array = Array.CreateInstance(element, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            if (type.IsEnum) return Enum.ToObject(type, value);
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type)) return System.Convert.ChangeType(value, type);
            return value;
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized) return false;
            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        internal static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (var t = from.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                if (t.Assembly == typeof(Object).Assembly && (t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour))) continue;
                bool native = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(Fields))
                    if (IsSerialized(f) || native && !f.IsStatic && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
            }
        }

        static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            // A value reached at depth 9 or deeper is returned as it is and stays shared with the
            // source, unlike Unity, whose serializer copies nested data down to a depth of 10.
            if (value == null || depth > 8) return value;
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string) return value;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in list) copy.Add(CopyValue(item, map, depth + 1));
                return copy;
            }
            // A struct comes back as the same boxed value, so a list or array held in one of its
            // fields stays shared between source and copy, unlike Unity, which copies the fields
            // of a serializable struct deeply.
            if (type.IsValueType || !type.IsDefined(typeof(SerializableAttribute), false) || value is Delegate) return value;
            // As Unity does, without a constructor (a [Serializable] class may have none without parameters); every field is set below.
            var obj = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                    f.SetValue(obj, IsSerialized(f) || t.Assembly == typeof(Object).Assembly ? CopyValue(f.GetValue(value), map, depth + 1) : f.GetValue(value));
            return obj;
        }

        internal static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var pairs = new List<(Component, Component)>();
            var root = CloneObject(source, parent, map, pairs);
            foreach (var (from, to) in pairs) CopyFields(from, to, map);
            foreach (var (_, to) in pairs) Engine.ComponentAdded(to);
            return root;
        }

        static GameObject CloneObject(GameObject source, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            go.SetActiveSilently(source.activeSelf);
            go.layer = source.layer;
            go.tag = source.tag;
            map[source] = go;
            map[source.transform] = go.transform;
            source.transform.CopyLocalTo(go.transform);
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (var comp in source.components.ToArray())
            {
                if (comp is Transform || comp.destroyed) continue;
                var copy = go.AddComponentSilently(comp.GetType());
                if (comp is Behaviour b) ((Behaviour)copy).SetEnabledSilently(b.enabled);
                map[comp] = copy;
                pairs.Add((comp, copy));
            }
            foreach (var child in source.transform.children.ToArray())
                CloneObject(child.gameObject, go.transform, map, pairs);
            return go;
        }
    }
}
