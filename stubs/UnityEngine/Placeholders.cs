// Stand-in for UnityEngine (engine): what scenes and prefabs would provide (placeholder fill of serialized fields) and Instantiate's deep clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serial
    {
        static readonly Dictionary<Type, FieldInfo[]> s_Serialized = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, FieldInfo[]> s_Cloned = new Dictionary<Type, FieldInfo[]>();

        internal static bool IsUnityObject(Type t) => typeof(Object).IsAssignableFrom(t);
        internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        static bool IsEngineAssembly(Assembly a) => (a.GetName().Name ?? "").StartsWith("UnityEngine");

        internal static bool IsSerializableClass(Type t) =>
            t.IsClass && !t.IsAbstract && t != typeof(string) && !t.IsArray && !IsUnityObject(t)
            && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
            && !(t.Namespace ?? "").StartsWith("System");

        internal static bool IsSerializedField(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized
            && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
            && !f.IsDefined(typeof(CompilerGeneratedAttribute), false);

        static IEnumerable<FieldInfo> AllFields(Type type)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType) chain.Add(t);
            chain.Reverse();
            return chain.SelectMany(t => t.GetFields(flags));
        }

        // Unity's rules: public or [SerializeField], not static/readonly/[NonSerialized].
        internal static FieldInfo[] SerializedFields(Type type)
        {
            lock (s_Serialized)
            {
                if (!s_Serialized.TryGetValue(type, out var fs))
                    s_Serialized[type] = fs = AllFields(type).Where(IsSerializedField).ToArray();
                return fs;
            }
        }

        // What Instantiate copies: serialized fields, plus the private state of engine-side types (Unity's m_ fields).
        internal static FieldInfo[] ClonedFields(Type type)
        {
            lock (s_Cloned)
            {
                if (!s_Cloned.TryGetValue(type, out var fs))
                    s_Cloned[type] = fs = AllFields(type).Where(f => IsSerializedField(f)
                        || (!f.IsStatic && !f.IsLiteral && !f.IsNotSerialized && IsEngineAssembly(f.DeclaringType.Assembly))).ToArray();
                return fs;
            }
        }

        internal static object NewInstance(Type t)
        {
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(t);
            }
        }
    }

    internal static class Placeholders
    {
        const int MaxDepth = 3;
        static readonly List<Type> s_Filling = new List<Type>();

        internal static GameObject NewPlaceholder(string name, GameObject owner)
        {
            var g = new GameObject(name, false) { IsPlaceholder = true, m_PlaceholderDepth = owner == null ? 0 : owner.m_PlaceholderDepth + 1 };
            if (owner != null) g.m_Transform.SetParent(owner.m_Transform, false);
            return g;
        }

        internal static GameObject NewTemplate(string name) => new GameObject(name, true) { IsPlaceholder = true };

        internal static void Fill(Component c)
        {
            if (c is Transform) return;
            s_Filling.Add(c.GetType());
            try
            {
                FillObject(c, c.GetType(), c.m_GO, 0);
            }
            finally
            {
                s_Filling.RemoveAt(s_Filling.Count - 1);
            }
        }

        static void FillObject(object target, Type type, GameObject owner, int nesting)
        {
            foreach (var f in Serial.SerializedFields(type))
            {
                Type ft = f.FieldType;
                object v = f.GetValue(target);
                try
                {
                    if (ft == typeof(string))
                    {
                        if (v == null) f.SetValue(target, "");
                    }
                    else if (ft.IsArray)
                    {
                        if (v == null && ft.GetArrayRank() == 1) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                    }
                    else if (Serial.IsList(ft))
                    {
                        if (v == null) f.SetValue(target, Activator.CreateInstance(ft));
                    }
                    else if (Serial.IsUnityObject(ft))
                    {
                        if (Object.IsNull(v as Object) && owner.m_PlaceholderDepth < MaxDepth)
                        {
                            var p = Make(ft, f.Name, owner);
                            if (p != null) f.SetValue(target, p);
                        }
                    }
                    else if (Serial.IsSerializableClass(ft) && nesting < 4)
                    {
                        if (v == null) f.SetValue(target, v = Serial.NewInstance(ft));
                        FillObject(v, ft, owner, nesting + 1);
                    }
                }
                catch (Exception e)
                {
                    EngineHost.Report(e);
                }
            }
        }

        static Object Make(Type ft, string name, GameObject owner)
        {
            if (ft == typeof(GameObject)) return NewPlaceholder(name, owner);
            if (typeof(Component).IsAssignableFrom(ft))
            {
                if (typeof(Transform).IsAssignableFrom(ft)) return NewPlaceholder(name, owner).m_Transform;
                if (ft.IsAbstract || s_Filling.Any(ft.IsAssignableFrom)) return null;
                return NewPlaceholder(name, owner).AddComponent(ft);
            }
            return Assets.CreateBlank(ft, name);
        }
    }

    internal static class Cloner
    {
        sealed class RefEq : IEqualityComparer<object>
        {
            public new bool Equals(object a, object b) => ReferenceEquals(a, b);
            public int GetHashCode(object o) => RuntimeHelpers.GetHashCode(o);
        }

        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.m_GO;
            if (src == null)
            {
                var copy = original.ShallowCopy();
                copy.m_Name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(new RefEq());
            GameObject root;
            EngineHost.s_Defer++;
            try
            {
                root = CloneTree(src, map);
                root.m_Name = src.m_Name + "(Clone)";
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, pair.Value, sc.GetType(), map, 0);
                Transform rt = root.m_Transform, st = src.m_Transform;
                if (pos.HasValue)
                {
                    if (parent != null) rt.SetParent(parent, false);
                    rt.position = pos.Value;
                    rt.rotation = rot ?? Quaternion.identity;
                }
                else if (parent != null && !worldStays)
                {
                    rt.SetParent(parent, false);
                }
                else
                {
                    rt.position = st.position;
                    rt.rotation = st.rotation;
                    rt.m_LocalScale = st.lossyScale;
                    if (parent != null) rt.SetParent(parent, true);
                }
            }
            finally
            {
                EngineHost.s_Defer--;
            }
            EngineHost.RefreshTree(root);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var g = new GameObject(src.m_Name, false)
            {
                m_ActiveSelf = src.m_ActiveSelf, IsPlaceholder = src.IsPlaceholder, m_PlaceholderDepth = src.m_PlaceholderDepth,
                layer = src.layer, tag = src.tag,
            };
            map[src] = g;
            RectTransform s = src.m_Transform, d = g.m_Transform;
            map[s] = d;
            d.m_LocalPosition = s.m_LocalPosition;
            d.m_LocalRotation = s.m_LocalRotation;
            d.m_LocalScale = s.m_LocalScale;
            d.m_AnchorMin = s.m_AnchorMin;
            d.m_AnchorMax = s.m_AnchorMax;
            d.m_SizeDelta = s.m_SizeDelta;
            d.m_Pivot = s.m_Pivot;
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var nc = EngineHost.CreateComponent(g, c.GetType());
                if (c is Behaviour b) ((Behaviour)nc).m_Enabled = b.m_Enabled;
                g.m_Components.Add(nc);
                if (nc is MonoBehaviour mb) EngineHost.s_Behaviours.Add(mb);
                map[c] = nc;
            }
            foreach (var child in src.m_Transform.m_Children)
            {
                var cg = CloneTree(child.m_GO, map);
                cg.m_Transform.m_Parent = d;
                d.m_Children.Add(cg.m_Transform);
            }
            return g;
        }

        static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map, int depth)
        {
            foreach (var f in Serial.ClonedFields(type))
            {
                Type ft = f.FieldType;
                bool copyable = ft.IsValueType || ft == typeof(string) || Serial.IsUnityObject(ft) || ft.IsArray || Serial.IsList(ft) || Serial.IsSerializableClass(ft);
                if (!copyable && !Serial.IsSerializedField(f)) continue;
                try
                {
                    f.SetValue(dst, CloneValue(f.GetValue(src), map, depth));
                }
                catch (Exception e)
                {
                    EngineHost.Report(e);
                }
            }
        }

        static object CloneValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsValueType || v is Delegate) return v;
            if (v is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (depth > 8) return v;
            Type t = v.GetType();
            if (v is Array a)
            {
                if (a.Rank != 1) return a.Clone();
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CloneValue(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (Serial.IsList(t))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)v) nl.Add(CloneValue(item, map, depth + 1));
                return nl;
            }
            if (Serial.IsSerializableClass(t))
            {
                if (map.TryGetValue(v, out var done)) return done;
                var n = Serial.NewInstance(t);
                map[v] = n;
                CopyFields(v, n, t, map, depth + 1);
                return n;
            }
            return v;
        }
    }
}
