// Stand-in for Unity's GameObject (UnityEngine is not here): components, active state, tag, layer, Find, SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityStandIn;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        // placeholder: made by Placeholders, it gives the engine or NGUI component it is asked for (as its prefab would hold it);
        // blank: a placeholder with no project component, which gives a project component too.
        internal bool isAsset, keepOnLoad, placeholder, blank;
        internal string sceneName = Engine.sceneForNew;
        bool m_Active = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            var t = new Transform();
            t.gameObject = this;
            components.Add(t);
            if (!asset) Engine.Register(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is kept as a tag here, whereas Unity rejects a tag that is not defined in the
        /// project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is kept as a layer here, whereas Unity only accepts layers 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => m_Active;
        public bool activeInHierarchy
        {
            get
            {
                for (var t = transform; !(t is null); t = t.parentRaw)
                    if (!t.gameObject.m_Active) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            bool was = activeInHierarchy;
            m_Active = value;
            if (was != activeInHierarchy) Engine.ActiveChanged(this, !was);
        }

        internal void SetActiveRaw(bool value) => m_Active = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) => AddComponent(type, null);
        // before: runs on the new component before it is added (and awoken), as a prefab's fields are set before Awake.
        internal Component AddComponent(Type type, Action<Component> before)
        {
            if (type == typeof(Transform)) return transform;
            if (type == typeof(RectTransform)) return transform as RectTransform ?? UseRectTransform();
            // Only each attribute's first type is added here, whereas Unity also adds the second
            // and third types that a RequireComponent names.
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            before?.Invoke(c);
            components.Add(c);
            Engine.ComponentAdded(c);
            return c;
        }

        // A UI object's RectTransform takes its Transform's place (parent, children, position), as Unity's does.
        internal RectTransform UseRectTransform()
        {
            var old = transform;
            var rt = new RectTransform { localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale };
            rt.gameObject = this;
            rt.parentRaw = old.parentRaw;
            if (!(old.parentRaw is null)) old.parentRaw.children[old.parentRaw.children.IndexOf(old)] = rt;
            foreach (var c in old.children) { c.parentRaw = rt; rt.children.Add(c); }
            components[0] = rt;
            return rt;
        }

        public T GetComponent<T>() => (T)(object)(GetComponent(typeof(T)) ?? Supply(typeof(T)));
        Component Supply(Type type) => placeholder && !destroyed && Placeholders.Supplied(type, blank) ? AddComponent(type, Placeholders.Filled) : null;
        internal Component GetComponent(Type type)
        {
            foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();

        internal IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var child in transform.children.ToArray())
                foreach (var g in child.gameObject.SelfAndDescendants(includeInactive)) yield return g;
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (var g in SelfAndDescendants(includeInactive))
            {
                var c = g.GetComponent(typeof(T));
                if (c != null) return (T)(object)c;
            }
            var s = includeInactive || activeInHierarchy ? Supply(typeof(T)) : null;
            // else the first blank object below (a model prefab's clone) holds it, as its prefab would
            if (s == null) foreach (var g in SelfAndDescendants(includeInactive)) if (g.blank && (s = g.Supply(typeof(T))) != null) break;
            return (T)(object)s;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => SelfAndDescendants(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
        public T GetComponentInParent<T>()
        {
            for (var t = transform; !(t is null); t = t.parentRaw)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                var c = t.gameObject.GetComponent(typeof(T));
                if (c != null) return (T)(object)c;
            }
            return default;
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Engine.SendMessage(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError($"SendMessage {methodName} has no receiver!");
        }
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool any = false;
            foreach (var g in SelfAndDescendants(false).ToList()) any |= Engine.SendMessage(g, methodName, parameter);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError($"BroadcastMessage {methodName} has no receiver!");
        }

        public static GameObject Find(string name) => Engine.Find(name);
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
