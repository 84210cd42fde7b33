// Stand-in for Unity's Instantiate: deep copy of a GameObject tree; references into the tree point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Type[] engineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) return original.CloneAsset();

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var scene = parent != null ? parent.go.sceneData : Engine.NewObjectScene();
            var root = CopyTree(src, scene, map);
            root.name = src.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
                else if (pair.Key is RectTransform rt) CopyFields(rt, pair.Value, map);

            var t = root.transform;
            if (parent != null)
            {
                t.parentT = parent;
                parent.children.Add(t);
                if (worldStays && !position.HasValue)
                {
                    t.position = src.transform.position;
                    t.rotation = src.transform.rotation;
                }
            }
            else if (src.transform.parentT != null && !position.HasValue)
            {
                t.position = src.transform.position;
                t.rotation = src.transform.rotation;
            }
            if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
            Engine.Activate(root);
            return map[original] as Object;
        }

        static GameObject CopyTree(GameObject src, SceneManagement.SceneData scene, Dictionary<object, object> map)
        {
            var dst = new GameObject(src.name, scene, src.transform.GetType());
            dst.activeSelfFlag = src.activeSelfFlag;
            dst.layer = src.layer;
            var st = src.transform;
            var dt = dst.transform;
            dt.localPos = st.localPos; dt.localRot = st.localRot; dt.localScl = st.localScl;
            map[src] = dst;
            map[st] = dt;
            foreach (var c in src.components.Skip(1)) map[c] = dst.AddComponentRaw(c.GetType(), false);
            foreach (var ch in st.children)
            {
                var cc = CopyTree(ch.go, scene, map);
                cc.transform.parentT = dt;
                dt.children.Add(cc.transform);
            }
            return dst;
        }

        // Stand-in (engine) types keep all their state; the game's types copy what Unity serializes.
        static bool IsEngineType(Type t) => t.Assembly == typeof(Object).Assembly;

        static bool Serialized(FieldInfo f) =>
            !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && SerializableType(f.FieldType);

        static bool SerializableType(Type t)
        {
            // Arrays and Lists recurse here, so T[][] or List<List<T>> counts as serializable.
            // Unity's serializer does not handle such nested collections.
            if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsEngineType(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsGenericType) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) && (t.IsValueType || t.Assembly != typeof(object).Assembly);
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            if (src is Behaviour b) ((Behaviour)dst).enabledFlag = b.enabledFlag;
            for (var t = src.GetType(); t != null && t != typeof(object) && !engineBases.Contains(t); t = t.BaseType)
            {
                bool all = IsEngineType(t);
                foreach (var f in t.GetFields(Fields))
                    if (all || Serialized(f)) f.SetValue(dst, CopyValue(f.GetValue(src), map));
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            // A null field stays null in the copy. Unity's serializer gives a null field of a
            // serializable class, array or List type a new default value instead.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var type = v.GetType();
            if (type.IsValueType || v is string) return v;
            if (v is Delegate d) return Remap(d, map);
            // An object reached twice maps to the one copy, so shared references and cycles stay
            // shared in the clone. Unity serializes plain serializable classes by value, so each
            // field gets its own copy.
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Array a)
            {
                var na = Array.CreateInstance(type.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            if (type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(List<>) || type.GetGenericTypeDefinition() == typeof(Dictionary<,>)))
            {
                var n = Activator.CreateInstance(type);
                map[v] = n;
                if (v is IDictionary dict) foreach (DictionaryEntry e in dict) ((IDictionary)n)[e.Key] = CopyValue(e.Value, map);
                else foreach (var e in (IList)v) ((IList)n).Add(CopyValue(e, map));
                return n;
            }
            if ((type.IsDefined(typeof(SerializableAttribute), false) || IsEngineType(type)) && type.Assembly != typeof(object).Assembly)
            {
                var n = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
                map[v] = n;
                CopyFields(v, n, map);
                return n;
            }
            return v;
        }

        static Delegate Remap(Delegate d, Dictionary<object, object> map)
        {
            Delegate result = null;
            foreach (var x in d.GetInvocationList())
            {
                var nx = x.Target is Object o && map.TryGetValue(o, out var m) ? Delegate.CreateDelegate(x.GetType(), m, x.Method) : x;
                result = Delegate.Combine(result, nx);
            }
            return result;
        }
    }
}
