// Stand-in for the Unity engine's object model (Object, GameObject, components, behaviours, transforms, coroutines): plain C#, no engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            if (Alive(obj)) StandIn.doomed.Add(obj);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            // Only a GameObject can be copied here; any other original throws an
            // InvalidCastException, whereas Unity also accepts a component, copies its object and
            // returns the copied component.
            var source = (GameObject)original;
            var copy = source.Copy();
            copy.name = source.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.Refresh();
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in StandIn.objects)
                if (go.activeInHierarchy)
                    foreach (var c in go.components)
                        if (c is T t) return t;
            return null;
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            var t = (obj as GameObject ?? ((Component)obj).gameObject).transform;
            while (t.parent != null) t = t.parent;
            t.gameObject.kept = true;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        bool active = true;
        internal bool kept;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = (Transform)Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            StandIn.objects.Add(this);
            foreach (var t in components)
                if (t != typeof(RectTransform)) AddComponent(t);
        }

        public Transform transform { get; }
        public bool activeSelf => active;
        internal bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Refresh();
        }

        // Brings every behaviour below this object in line with its active state (Awake, OnEnable, OnDisable).
        internal void Refresh()
        {
            foreach (var b in components.OfType<Behaviour>().ToList()) b.Refresh();
            foreach (var child in transform.children.ToList()) child.gameObject.Refresh();
        }

        Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            // As the engine's serializer does, serialized strings start empty rather than null.
            for (var t = type; t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.FieldType == typeof(string) && f.GetValue(c) == null && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        f.SetValue(c, "");
            Attach(c);
            (c as Behaviour)?.Refresh();
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (c is T t) return t;
            return default;
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public void SendMessage(string methodName, object value)
        {
            // Every behaviour gets the call even when the object is inactive, and a message no
            // behaviour has is dropped silently; Unity sends nothing to an inactive object and by
            // default logs an error when there is no receiver.
            foreach (var b in components.OfType<Behaviour>().ToList()) b.Send(methodName, value);
        }

        public static GameObject Find(string name) => StandIn.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        // A copy with its children and components, not yet woken.
        internal GameObject Copy()
        {
            var copy = new GameObject(name, transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            copy.active = active;
            copy.tag = tag;
            copy.layer = layer;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            foreach (var c in components)
                if (c != transform) copy.Attach(c.Clone());
            foreach (var child in transform.children)
                child.gameObject.Copy().transform.Link(copy.transform);
            return copy;
        }

        // Immediate destruction of this object and its children.
        internal void Kill()
        {
            if (destroyed) return;
            foreach (var child in transform.children.ToList()) child.gameObject.Kill();
            foreach (var c in components.ToList())
            {
                if (c is Behaviour b)
                {
                    b.Off();
                    if (b.awoken) b.Send("OnDestroy");
                }
                c.destroyed = true;
            }
            destroyed = true;
            StandIn.objects.Remove(this);
            transform.parent?.children.Remove(transform);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal virtual Component Clone()
        {
            var c = (Component)MemberwiseClone();
            c.destroyed = false;
            return c;
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        internal bool awoken, on, started;

        public bool enabled
        {
            get => isEnabled;
            set { isEnabled = value; Refresh(); }
        }

        internal override Component Clone()
        {
            var b = (Behaviour)base.Clone();
            b.awoken = b.on = b.started = false;
            return b;
        }

        internal void Refresh()
        {
            if (destroyed) return;
            if (!awoken && gameObject.activeInHierarchy)
            {
                awoken = true;
                Send("Awake");
            }
            if (awoken && isEnabled && gameObject.activeInHierarchy && !on)
            {
                on = true;
                Send("OnEnable");
            }
            else if (!(isEnabled && gameObject.activeInHierarchy)) Off();
        }

        internal void Off()
        {
            if (!on) return;
            on = false;
            // Every coroutine of the behaviour stops whenever it turns off, including through
            // enabled = false, and so do InvokeRepeating loops, which run as coroutines here; in
            // Unity, disabling a behaviour does not stop its coroutines, and only deactivating or
            // destroying its object does.
            StandIn.routines.RemoveAll(c => c.owner == this);
            Send("OnDisable");
        }

        static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();

        // Calls the engine message of that name, private and inherited ones included, the most derived first.
        internal object Send(string message, params object[] args)
        {
            var key = (GetType(), message, args.Length);
            if (!messages.TryGetValue(key, out var method))
            {
                for (var t = GetType(); method == null && t != typeof(Behaviour); t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                messages[key] = method;
            }
            try
            {
                return method?.Invoke(this, args);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException);
                return null;
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Send(methodName));

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine(this, routine);
            StandIn.routines.Add(c);
            c.Step();
            return c;
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate) => StartCoroutine(Repeat(methodName, time, repeatRate));

        IEnumerator Repeat(string methodName, float time, float repeatRate)
        {
            yield return new WaitForSeconds(time);
            while (true)
            {
                Send(methodName);
                yield return new WaitForSeconds(repeatRate);
            }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine
    {
        internal readonly Behaviour owner;
        readonly IEnumerator routine;
        Coroutine inner, waiter;
        bool done, timed;
        double until;
        int frame;

        internal Coroutine(Behaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool Due => inner == null && (timed ? Time.now >= until - 1e-6 : StandIn.frame >= frame);

        // Runs the routine to its next yield and records what it waits for.
        internal void Step()
        {
            inner = null;
            while (true)
            {
                bool more;
                try { more = routine.MoveNext(); }
                catch (Exception e) { Console.WriteLine(e); more = false; }
                if (!more)
                {
                    done = true;
                    StandIn.routines.Remove(this);
                    if (waiter != null && StandIn.routines.Contains(waiter)) waiter.Step();
                    return;
                }
                var current = routine.Current;
                if (current is Coroutine c && c.done) continue;
                timed = current is WaitForSeconds;
                if (current is WaitForSeconds w) until = Time.now + w.seconds;
                else if (current is Coroutine started) { inner = started; started.waiter = this; }
                else frame = StandIn.frame + 1;
                return;
            }
        }
    }

    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        internal Quaternion localRotation = Quaternion.identity;
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value);
        }

        // Keeps the world position and rotation, as the engine does.
        public void SetParent(Transform newParent)
        {
            var p = position;
            var r = rotation;
            Link(newParent);
            position = p;
            rotation = r;
            gameObject.Refresh();
        }

        internal void Link(Transform newParent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : parent.rotation.Inverse() * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : parent.rotation.Inverse() * value;
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 forward => rotation * Vector3.forward;
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }
}
