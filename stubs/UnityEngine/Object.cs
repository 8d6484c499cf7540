// Stand-in for UnityEngine.Object: identity, fake-null after destruction, Destroy, Instantiate, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        internal static readonly List<Object> s_PendingDestroy = new List<Object>();

        internal string m_Name = "";
        internal int m_InstanceID;
        internal bool m_Destroyed;
        internal bool m_PendingDestroy;

        public Object()
        {
            m_InstanceID = ++s_NextId;
        }

        public string name
        {
            get
            {
                Component c = this as Component;
                return c is not null && c.m_GameObject is not null ? c.m_GameObject.m_Name : m_Name;
            }
            set
            {
                Component c = this as Component;
                if (c is not null && c.m_GameObject is not null) c.m_GameObject.m_Name = value;
                else m_Name = value;
            }
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override int GetHashCode()
        {
            return m_InstanceID;
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (o is null && other != null) return false;
            return CompareBaseObjects(this, o);
        }

        static bool CompareBaseObjects(Object a, Object b)
        {
            bool aNull = a is null || a.m_Destroyed;
            bool bNull = b is null || b.m_Destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator ==(Object x, Object y) { return CompareBaseObjects(x, y); }
        public static bool operator !=(Object x, Object y) { return !CompareBaseObjects(x, y); }
        public static implicit operator bool(Object exists) { return !CompareBaseObjects(exists, null); }

        // Takes effect at the end of the current frame (Host.Step).
        public static void Destroy(Object obj)
        {
            if (obj is null || obj.m_Destroyed || obj.m_PendingDestroy) return;
            obj.m_PendingDestroy = true;
            s_PendingDestroy.Add(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj is null || obj.m_Destroyed) return;
            DestroyNow(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            if (obj is GameObject go) go.DestroyNow();
            else if (obj is Component c) c.DestroyComponentNow();
            else if (obj is ScriptableObject so)
            {
                Messages.Send(so, "OnDisable");
                Messages.Send(so, "OnDestroy");
                so.m_Destroyed = true;
                ScriptableObject.s_Live.Remove(so);
            }
            else obj.m_Destroyed = true;
        }

        internal static void FlushPendingDestroys()
        {
            while (s_PendingDestroy.Count > 0)
            {
                Object[] batch = s_PendingDestroy.ToArray();
                s_PendingDestroy.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go is null && target is Component c) go = c.m_GameObject;
            if (go is null) return;
            go.Root.m_DontDestroyOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, false, default(Vector3), default(Quaternion));
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Clone(original, true, position, rotation);
        }

        public static Object Instantiate(Object original)
        {
            return Clone(original, false, default(Vector3), default(Quaternion));
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            List<Object> found = FindAll(type, true);
            return found.Count > 0 ? found[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<Object> found = FindAll(typeof(T), false);
            T[] result = new T[found.Count];
            for (int i = 0; i < result.Length; i++) result[i] = (T)found[i];
            return result;
        }

        // Components (and GameObjects) on active GameObjects, then live ScriptableObjects.
        static List<Object> FindAll(Type type, bool firstOnly)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in GameObject.s_All.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.m_Components)
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) found.Add(c);
                if (firstOnly && found.Count > 0) return found;
            }
            foreach (ScriptableObject so in ScriptableObject.s_Live.ToArray())
                if (!so.m_Destroyed && type.IsInstanceOfType(so)) found.Add(so);
            return found;
        }

        // ---- Instantiate ----

        static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject;
            Component srcComp = original as Component;
            if (srcComp is not null) srcGo = srcComp.m_GameObject;
            if (srcGo is null) return CloneAsset(original);

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(srcGo, null, map);
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component sc) CopyComponent(sc, (Component)pair.Value, map);

            root.m_Name = srcGo.m_Name + "(Clone)";
            Transform rt = root.m_Transform, st = srcGo.m_Transform;
            rt.localScale = st.m_LocalScale;
            rt.position = placed ? position : st.position;
            rt.rotation = placed ? rotation : st.rotation;
            root.m_ActiveSelf = srcGo.m_ActiveSelf;
            if (root.activeInHierarchy) root.ActivateTree();
            return srcComp is not null ? map[srcComp] : root;
        }

        // Builds the clone hierarchy inactive (root) so no Awake runs before fields are copied.
        static GameObject CloneTree(GameObject src, GameObject parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.m_Name, parent is not null && src.m_ActiveSelf);
            go.m_Tag = src.m_Tag;
            map[src] = go;
            if (src.m_Transform is RectTransform) go.ReplaceTransformWithRect();
            map[src.m_Transform] = go.m_Transform;
            foreach (Component c in src.m_Components)
                if (!(c is Transform) && !c.m_Destroyed) map[c] = go.CreateComponent(c.GetType());
            if (parent is not null)
            {
                go.m_Transform.m_Parent = parent.m_Transform;
                parent.m_Transform.m_Children.Add(go.m_Transform);
            }
            foreach (Transform child in src.m_Transform.m_Children.ToArray())
                CloneTree(child.m_GameObject, go, map);
            return go;
        }

        static void CopyComponent(Component src, Component dst, Dictionary<Object, Object> map)
        {
            if (src is Transform st)
            {
                Transform dt = (Transform)dst;
                dt.m_LocalPosition = st.m_LocalPosition;
                dt.m_LocalRotation = st.m_LocalRotation;
                dt.m_LocalScale = st.m_LocalScale;
                if (st is RectTransform srt) ((RectTransform)dt).m_SizeDelta = srt.m_SizeDelta;
                return;
            }
            if (src is Behaviour sb) ((Behaviour)dst).m_Enabled = sb.m_Enabled;
            CopyFields(src, dst, src.GetType(), map, 0);
        }

        static bool IsCoreType(Type t)
        {
            return t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
                || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);
        }

        // Serialized state as Unity copies it: the game's public and [SerializeField] fields; for the
        // stand-in's own engine types every non-readonly field.
        static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = type; t != null && !IsCoreType(t); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (!IsSerializable(f.FieldType)) continue;
                    f.SetValue(dst, ConvertValue(f.GetValue(src), map, depth));
                }
            }
        }

        static bool IsSerializable(Type t)
        {
            // Every struct counts as serializable, so a custom struct field without [Serializable]
            // is copied whole, by value, into the clone. Unity's serializer skips such fields, and
            // the clone keeps their default value.
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(t.GetGenericArguments()[0]);
            return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly;
        }

        static object ConvertValue(object v, Dictionary<Object, Object> map, int depth)
        {
            // A null field whose type is a plain [Serializable] class stays null in the clone
            // here. Unity's serializer has no null for such fields and gives the clone a new
            // instance with default values.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Array a)
            {
                Type et = t.GetElementType();
                if (et.IsValueType) return a.Clone();
                Array r = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(ConvertValue(a.GetValue(i), map, depth), i);
                return r;
            }
            if (v is IList list)
            {
                IList r = (IList)Activator.CreateInstance(t);
                foreach (object e in list) r.Add(ConvertValue(e, map, depth));
                return r;
            }
            if (depth >= 8) return null;
            object inst = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, inst, t, map, depth + 1);
            return inst;
        }

        // Assets (Material, Texture2D, ScriptableObject, ...): a member-wise copy with its own arrays and collections.
        static Object CloneAsset(Object original)
        {
            // MemberwiseClone copies every field, including private fields without
            // [SerializeField], and nested class instances stay shared with the original. Unity's
            // Instantiate copies only serialized fields and gives the copy its own nested
            // serializable objects, so other fields keep their defaults there.
            Object c = (Object)original.MemberwiseClone();
            c.m_InstanceID = ++s_NextId;
            c.m_Destroyed = false;
            c.m_PendingDestroy = false;
            c.m_Name = original.m_Name + "(Clone)";
            for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    object v = f.GetValue(c);
                    if (v is Array a) { f.SetValue(c, a.Clone()); continue; }
                    if (v == null || !v.GetType().IsGenericType) continue;
                    Type vt = v.GetType(), def = vt.GetGenericTypeDefinition();
                    Type[] args = vt.GetGenericArguments();
                    Type param;
                    if (def == typeof(Dictionary<,>)) param = typeof(IDictionary<,>).MakeGenericType(args);
                    else if (def == typeof(List<>) || def == typeof(HashSet<>)) param = typeof(IEnumerable<>).MakeGenericType(args);
                    else continue;
                    f.SetValue(c, vt.GetConstructor(new[] { param }).Invoke(new[] { v }));
                }
            }
            if (c is ScriptableObject so)
            {
                ScriptableObject.s_Live.Add(so);
                Messages.Send(so, "Awake");
                Messages.Send(so, "OnEnable");
            }
            return c;
        }
    }
}
