// Stand-in for Unity's Instantiate and prefab placeholders (UnityEngine is not here): deep copy with references remapped, blank filled assets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
    static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly Own = typeof(Object).Assembly;

        internal static bool Serialized(FieldInfo f)
            => !f.IsInitOnly && !f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType)
               && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? pos, Quaternion? rot)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo is null)
            {
                var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.Reid();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var root = CopyTree(srcGo, map);
            foreach (var kv in map.ToList())
                if (kv.Key is Component sc) CopyComponent(sc, (Component)kv.Value, map);
            root.name = srcGo.name + "(Clone)";
            if (!(parent is null)) root.transform.SetParent(parent, worldSpace && !pos.HasValue);
            if (pos.HasValue) root.transform.position = pos.Value;
            if (rot.HasValue) root.transform.rotation = rot.Value;
            Adopt(root, parent is null ? false : parent.gameObject.isAsset);
            return (Object)map[original];
        }

        // Turns a hierarchy built as an asset into scene objects (or keeps it an asset) and sends Awake/OnEnable.
        internal static void Adopt(GameObject root, bool asAsset)
        {
            if (asAsset) return;
            var all = root.SelfAndDescendants(true).ToList();
            foreach (var g in all)
            {
                g.isAsset = false;
                Engine.Register(g);
                foreach (var c in g.components) Engine.Track(c);
            }
            if (root.activeInHierarchy) Engine.Activate(new[] { root });
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var g = new GameObject(src.name, true) { tag = src.tag, layer = src.layer, placeholder = src.placeholder, blank = src.blank };
            g.SetActiveRaw(src.activeSelf);
            map[src] = g;
            if (src.transform is RectTransform rt) g.UseRectTransform().sizeDelta = rt.sizeDelta;
            map[src.transform] = g.transform;
            var t = g.transform;
            t.localPosition = src.transform.localPosition;
            t.localRotation = src.transform.localRotation;
            t.localScale = src.transform.localScale;
            foreach (var c in src.components.Skip(1))
            {
                if (c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = g;
                g.components.Add(n);
                map[c] = n;
            }
            foreach (var child in src.transform.children)
            {
                var cg = CopyTree(child.gameObject, map);
                cg.transform.parentRaw = t;
                t.children.Add(cg.transform);
            }
            return g;
        }

        static void CopyComponent(Component src, Component dst, Dictionary<object, object> map)
        {
            if (src is Transform) return;
            if (src is Behaviour b) ((Behaviour)dst).SetEnabledRaw(b.enabled);
            for (var t = src.GetType(); t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                    if (t.Assembly == Own ? !f.IsInitOnly : Serialized(f))
                        f.SetValue(dst, Convert(f.GetValue(src), map, 0));
        }

        static object Convert(object v, Dictionary<object, object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var r) ? r : o;
                case string _: return v;
                case Array a:
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(Convert(a.GetValue(i), map, depth + 1), i);
                    return na;
            }
            var type = v.GetType();
            if (type.IsValueType) return v;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(type);
                foreach (var e in (IList)v) nl.Add(Convert(e, map, depth + 1));
                return nl;
            }
            if (type.IsSerializable && depth < 8 && !typeof(Delegate).IsAssignableFrom(type))
            {
                if (map.TryGetValue(v, out var done)) return done;
                var n = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                    ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
                map[v] = n;
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(Fields))
                        if (Serialized(f)) f.SetValue(n, Convert(f.GetValue(v), map, depth + 1));
                return n;
            }
            return v;
        }
    }

    public static class Placeholders
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        // Elements: the length of a null array or list of parts (the project indexes such arrays by a decimal digit, up to [9]: Panel_Character_Creator._go10digits).
        const int MaxDepth = 3, MaxChildren = 1000, Elements = 10;
        static int budget;
        // Serialized fields that the game's prefabs leave empty (the host names them): not filled.
        public static Func<FieldInfo, bool> LeftEmpty;
        // Serialized fields (a GameObject or a component's) that the game's prefabs hold inactive (the host names them): filled inactive.
        public static Func<FieldInfo, bool> LeftInactive;
        // Serialized array elements that the game's prefabs hold with more on them (the host adds it): the field, the index, the element made.
        public static Action<FieldInfo, int, object> Held;

        // A blank prefab asset named name, holding the project's MonoBehaviour of that name where one exists (filled).
        public static GameObject Prefab(string name)
        {
            return Create(name, Engine.FindProjectType(name, typeof(MonoBehaviour)), true);
        }

        // A new object named name holding type (when not null) with its null serialized fields filled; a scene object gets Awake/OnEnable.
        public static GameObject Create(string name, Type type, bool asset)
        {
            var go = new GameObject(name, true) { placeholder = true, blank = type == null || Stub(type) };
            budget = MaxChildren;
            if (type != null) Fill(go.AddComponent(type), 0);
            Cloner.Adopt(go, asset);
            return go;
        }

        static bool Stub(Type t) => t.Assembly == typeof(Object).Assembly || t.Assembly.GetName().Name == "NGUI";

        // A concrete component type, which a placeholder gives when asked for it (as its prefab would have held it): an engine or
        // NGUI one, or, on a blank placeholder, a project one too.
        internal static bool Supplied(Type t, bool blank) => typeof(Component).IsAssignableFrom(t) && Part(t) && (blank || Stub(t));

        // A project component given by a blank placeholder gets its null serialized fields filled, as a placeholder's do.
        internal static void Filled(Component c)
        {
            if (Stub(c.GetType())) return;
            budget = MaxChildren;
            var t = c.transform;
            int before = t.childCount;
            Fill(c, 1);
            for (int i = before; i < t.childCount; i++) Cloner.Adopt(t.GetChild(i).gameObject, c.gameObject.isAsset);
        }

        static bool Part(Type t) => t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters;

        static Type ElementOf(Type t) => t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        static void Fill(Component c, int depth) => Fill(c, c, "", depth);

        // Fills the null serialized fields of o (the component c or a [Serializable] value it holds), as a prefab holds them; the
        // prefab's lists and arrays stand for the class's initializers, so empty ones are filled too.
        static void Fill(object o, Component c, string prefix, int depth)
        {
            for (var t = o.GetType(); t != null && !Stub(t) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                {
                    if (!Cloner.Serialized(f) || LeftEmpty != null && LeftEmpty(f)) continue;
                    var ft = f.FieldType;
                    var v = f.GetValue(o);
                    var el = ElementOf(ft);
                    string name = prefix + f.Name;
                    if (el != null)
                    {
                        bool parts = (Part(el) || Value(el)) && depth < MaxDepth;
                        var items = (IList)v;
                        if (items == null || items.Count == 0)
                        {
                            items = ft.IsArray ? Array.CreateInstance(el, parts ? Elements : 0) : (IList)Activator.CreateInstance(ft);
                            for (int i = 0; parts && !ft.IsArray && i < Elements; i++) items.Add(null);
                            f.SetValue(o, items);
                        }
                        for (int i = 0; parts && i < items.Count; i++)
                            if (items[i] == null)
                            {
                                items[i] = Element(c, $"{name}[{i}]", el, depth);
                                Held?.Invoke(f, i, items[i]);
                            }
                    }
                    else if (v != null) continue;
                    else if (ft == typeof(string)) f.SetValue(o, "");
                    else if (ft == typeof(AnimationClip)) f.SetValue(o, AnimationClip.Placeholder(f.Name));
                    else if (Value(ft) || Part(ft)) f.SetValue(o, Element(c, name, ft, depth));
                    if (LeftInactive != null && LeftInactive(f)) (f.GetValue(o) as GameObject ?? (f.GetValue(o) as Component)?.gameObject)?.SetActiveRaw(false);
                }
        }

        // A [Serializable] project class that a prefab holds by value (a component marked so is still held by reference).
        static bool Value(Type t) => t.IsClass && t.IsSerializable && !typeof(Object).IsAssignableFrom(t) && !t.IsGenericType && !Stub(t) && t.Assembly != typeof(object).Assembly && t.GetConstructor(Type.EmptyTypes) != null;

        static object Element(Component c, string name, Type type, int depth)
        {
            if (!Value(type)) return Blank(c, name, type, depth);
            var v = Activator.CreateInstance(type);
            Fill(v, c, name + ".", depth + 1);
            return v;
        }

        // A blank placeholder's child that its prefab would hold, asked for by name (Transform.Find).
        internal static Transform BlankChild(Transform parent, string name)
        {
            var child = new GameObject(name, true) { placeholder = true, blank = true };
            child.transform.parentRaw = parent;
            parent.children.Add(child.transform);
            Cloner.Adopt(child, parent.gameObject.isAsset);
            return child.transform;
        }

        // A blank child of c named name: the GameObject itself, or its component of type filled in turn (null past the depth or the budget).
        static object Blank(Component c, string name, Type type, int depth)
        {
            if (depth >= MaxDepth || budget-- <= 0) return null;
            var child = new GameObject(name, true) { placeholder = true, blank = type == typeof(GameObject) || Stub(type) };
            child.transform.parentRaw = c.transform;
            c.transform.children.Add(child.transform);
            if (type == typeof(GameObject)) return child;
            var n = type == typeof(Transform) ? child.transform : child.AddComponent(type);
            Fill(n, depth + 1);
            return n;
        }
    }
}
