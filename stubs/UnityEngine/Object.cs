// Stand-in for Unity's engine: UnityEngine.Object (Unity's null semantics, Instantiate, Destroy,
// DontDestroyOnLoad, FindObjectOfType) and ScriptableObject. Unity itself is not on these machines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int nextId;
        private readonly int instanceId = ++nextId;
        internal bool destroyed;
        private string objectName;

        public virtual string name { get => objectName; set => objectName = value; }

        public override string ToString() => name + " (" + GetType().Name + ")";

        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static implicit operator bool(Object o) => !IsNull(o);

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);

        public override int GetHashCode() => instanceId;

        #region Destroy

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            if (t > 0f)
            {
                Host.After(t, () => Destroy(obj));
                return;
            }
            switch (obj)
            {
                case GameObject go:
                    Host.DestroyGameObject(go);
                    break;
                case Transform _:
                    Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
                    break;
                case Component c:
                    Host.DestroyComponent(c);
                    break;
                // From here on the ScriptableObject compares equal to null at once, and so does
                // any other non-component object in the default case. Unity instead delays the
                // actual destruction until after the current Update loop.
                case ScriptableObject so:
                    Host.Message(so, "OnDisable");
                    Host.Message(so, "OnDestroy");
                    so.destroyed = true;
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go) go.transform.root.gameObject.dontDestroy = true;
        }

        #endregion

        #region Find

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in Host.objects.ToArray())
            {
                if (!go || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.components)
                {
                    if (c && type.IsInstanceOfType(c)) found.Add(c);
                }
            }
            return found.ToArray();
        }

        #endregion

        #region Instantiate

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, null, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, null, null);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            (T)Clone(original, parent, worldPositionStays, null, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Clone(original, null, false, position, rotation);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)Clone(original, parent, false, position, rotation);

        public static Object Instantiate(Object original) => Clone(original, null, false, null, null);

        private static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType());
                CopyFields(so, copy, new Dictionary<object, object>(), true);
                copy.name = so.name + "(Clone)";
                Host.Message(copy, "Awake");
                Host.Message(copy, "OnEnable");
                return copy;
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>();
            GameObject root;
            Host.building++;
            try
            {
                root = CloneTree(source, map);
                foreach (var pair in map.ToArray())
                {
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map, IsEngineType(from.GetType()));
                }
                root.name = source.name + "(Clone)";
                if (!parent)
                {
                    root.transform.position = source.transform.position;
                    root.transform.rotation = source.transform.rotation;
                }
                if (parent) root.transform.SetParent(parent, worldStays);
                if (position.HasValue) root.transform.position = position.Value;
                if (rotation.HasValue) root.transform.rotation = rotation.Value;
            }
            finally
            {
                Host.building--;
            }
            if (Host.building == 0) Host.Refresh(root);
            return original is GameObject ? root : (Object)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name, false);
            go.tag = source.tag;
            go.layer = source.layer;
            go.activeSelfValue = source.activeSelf;
            map[source] = go;
            Transform st = source.transform;
            if (st is RectTransform) go.AddComponentSilently(typeof(RectTransform));
            st.CopyTo(go.transform);
            map[st] = go.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform || !c) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType());
                if (c is Behaviour b) ((Behaviour)copy).enabledValue = b.enabledValue;
                go.Attach(copy);
                map[c] = copy;
            }
            for (int i = 0; i < st.childCount; i++)
            {
                GameObject child = CloneTree(st.GetChild(i).gameObject, map);
                child.transform.SetParent(go.transform, false);
                st.GetChild(i).CopyTo(child.transform);
            }
            return go;
        }

        internal static bool IsEngineType(Type t) => t.Assembly == typeof(Object).Assembly;

        private static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    yield return f;
                }
            }
        }

        // Copies what Unity would serialize: every field of the engine's own types, and public or
        // [SerializeField] fields of the game's; references into the cloned hierarchy point at the clones.
        private static void CopyFields(object from, object to, Dictionary<object, object> map, bool all)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
            {
                if (f.IsInitOnly || f.DeclaringType == typeof(Component) || f.DeclaringType == typeof(Behaviour)
                    || f.DeclaringType == typeof(MonoBehaviour) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                if (!all && (f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)))) continue;
                f.SetValue(to, Remap(f.GetValue(from), map, 0));
            }
        }

        private static object Remap(object value, Dictionary<object, object> map, int depth)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out object clone) ? clone : o;
                case string _:
                    return value;
                case Array array:
                    var newArray = (Array)array.Clone();
                    for (int i = 0; i < newArray.Length; i++) newArray.SetValue(Remap(array.GetValue(i), map, depth + 1), i);
                    return newArray;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) newList.Add(Remap(item, map, depth + 1));
                    return newList;
            }
            Type t = value.GetType();
            // Dictionaries, hash sets and other types from System namespaces come back as the same
            // reference, so the clone shares them with the original. Unity does not serialize
            // dictionaries, so in a Unity clone such a field keeps whatever its field initializer
            // gives it.
            if (t.IsValueType || depth > 7 || t.Namespace != null && t.Namespace.StartsWith("System") || !t.IsSerializable && !IsEngineType(t))
            {
                return value;
            }
            // Reuses the copy already made for this object, so two fields that share one object
            // still share one copy in the clone. Unity's plain serialization gives each field its
            // own copy unless [SerializeReference] is used.
            if (map.TryGetValue(value, out object done)) return done;
            object copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
            map[value] = copy;
            // Every instance field of a nested object is carried over, private and [NonSerialized]
            // ones included: value-type fields come through MemberwiseClone and reference fields
            // are remapped here. Unity copies only the fields it serializes.
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!f.FieldType.IsValueType && !typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(copy, Remap(f.GetValue(value), map, depth + 1));
            }
            return copy;
        }

        #endregion
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type);
            so.name = type.Name;
            Host.Message(so, "Awake");
            Host.Message(so, "OnEnable");
            return so;
        }
    }
}
