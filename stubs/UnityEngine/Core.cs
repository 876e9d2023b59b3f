// Stand-in for the Unity engine: objects, components, behaviours and the frame loop that the host
// program drives through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        internal virtual bool gone => destroyed;

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b) => a is null || a.gone ? b is null || b.gone : !(b is null || b.gone) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Only GameObjects are destroyed here; a component passed in is ignored, whereas Unity
        /// removes that component. With no delay, the object goes at once here, while Unity
        /// destroys it after the current Update loop.
        /// </summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            GameObject target = obj as GameObject;
            if (target == null)
            {
                return;
            }
            if (t > 0f)
            {
                Engine.doomed.Add((target, Time.now + t));
                return;
            }
            if (target.activeInHierarchy)
            {
                target.Disable();
            }
            target.transform.parent?.children.Remove(target.transform);
            target.Kill();
        }

        /// <summary>
        /// The copy is always made active here. Unity's Instantiate keeps the original's active
        /// state, so a copy of an inactive prefab stays inactive there.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = original.Copy(null);
            copy.activeSelf = true;
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.Wake();
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => GameObject.live.SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();

        /// <summary>
        /// Any string is accepted as a tag here, whereas Unity throws when a tag is not defined in
        /// its tag list.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            all.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        internal static List<GameObject> live => all.Where(g => g.activeInHierarchy).ToList();

        public static GameObject Find(string name) => live.FirstOrDefault(g => g.name == name);
        public static GameObject[] FindGameObjectsWithTag(string tag) => live.Where(g => g.tag == tag).ToArray();

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();
        /// <summary>
        /// Inactive children and an inactive self are searched here too, whereas Unity's default
        /// GetComponentInChildren skips inactive objects.
        /// </summary>
        public T GetComponentInChildren<T>() where T : class => GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

        public void SetActive(bool value)
        {
            if (value == activeSelf)
            {
                return;
            }
            if (!value && activeInHierarchy)
            {
                Disable();
            }
            activeSelf = value;
            Wake();
        }

        // Awake the first time, then OnEnable, for every behaviour that is now active.
        internal void Wake()
        {
            if (!activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
            {
                if (!b.awoken)
                {
                    b.awoken = true;
                    b.Call("Awake");
                }
                b.Call("OnEnable");
            }
            transform.children.ToList().ForEach(c => c.gameObject.Wake());
        }

        internal void Disable()
        {
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().Where(b => b.awoken).ToList())
            {
                b.Call("OnDisable");
            }
            transform.children.Where(c => c.gameObject.activeSelf).ToList().ForEach(c => c.gameObject.Disable());
        }

        internal void Kill()
        {
            destroyed = true;
            all.Remove(this);
            transform.children.ForEach(c => c.gameObject.Kill());
        }

        internal GameObject Copy(Transform parent)
        {
            GameObject copy = new GameObject(name) { tag = tag, layer = layer, activeSelf = activeSelf };
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            foreach (Component c in components.Skip(1))
            {
                Component clone = c.Clone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            transform.children.ForEach(c => c.gameObject.Copy(copy.transform));
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        internal override bool gone => gameObject.destroyed;

        internal Component Clone() => (Component)MemberwiseClone();

        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() where T : class => gameObject.GetComponentInChildren<T>();
    }

    public class Transform : Component
    {
        internal Vector3 localPosition;
        internal Quaternion localRotation = Quaternion.identity;
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        // A new parent keeps the child where it stands in the world.
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = p;
                rotation = r;
            }
        }

        public Vector3 position
        {
            get => parentTransform is null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition;
            set => localPosition = parentTransform is null ? value : parentTransform.rotation.inverse * (value - parentTransform.position);
        }

        public Quaternion rotation
        {
            get => parentTransform is null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform is null ? value.normalized : parentTransform.rotation.inverse * value.normalized;
        }

        public Vector3 forward
        {
            get => rotation * Vector3.forward;
            set
            {
                if (value.magnitude > 1e-5f)
                {
                    rotation = Quaternion.LookRotation(value.normalized);
                }
            }
        }

        public Vector3 right => rotation * Vector3.right;

        public void Translate(Vector3 translation) => position += rotation * translation;
        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        // Messages are sent by name, private or public, as the engine sends them.
        internal void Call(string message, params object[] args)
        {
            try
            {
                GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        public void StartCoroutine(IEnumerator routine) => Engine.Resume(new Engine.Timer { owner = this, steps = routine });
        public void StopAllCoroutines() => Engine.timers.RemoveAll(t => t.owner == this && t.steps != null);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.timers.Add(new Engine.Timer { owner = this, method = methodName, due = Time.now + time, rate = repeatRate });
    }

    /// <summary>
    /// The host's side: loads a scene with the host's builder and runs one frame at a time.
    /// </summary>
    public static class Engine
    {
        internal class Timer
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public string method;
            public double due;
            public float rate;
        }

        public static Action<int> build;
        public static readonly List<string> played = new List<string>();
        internal static int scene, next = -1;
        internal static readonly List<Timer> timers = new List<Timer>();
        internal static readonly List<(GameObject target, double due)> doomed = new List<(GameObject, double)>();

        public static void Load(int index)
        {
            ForRoots(g => Object.Destroy(g));
            timers.Clear();
            doomed.Clear();
            scene = index;
            build(index);
            ForRoots(g => g.Wake());
        }

        static void ForRoots(Action<GameObject> action) => GameObject.all.Where(g => g.transform.parent is null).ToList().ForEach(action);

        // Runs a coroutine to its next yield; game time is scaled, so a pause holds it.
        internal static void Resume(Timer routine)
        {
            timers.Remove(routine);
            bool more;
            try
            {
                more = routine.steps.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                more = false;
            }
            if (more)
            {
                // A coroutine started during this frame's Update that yields null resumes later in
                // the same Step here, since its due time is now; Unity resumes it on the next
                // frame.
                routine.due = Time.now + (routine.steps.Current is WaitForSeconds wait ? wait.seconds : 0f);
                timers.Add(routine);
            }
        }

        public static void Step(float step)
        {
            Time.deltaTime = step * Time.timeScale;
            Time.now += Time.deltaTime;
            double due = Time.now + 1e-6;
            List<MonoBehaviour> behaviours = Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.awoken).ToList();
            foreach (MonoBehaviour b in behaviours.Where(b => !b.started))
            {
                if (b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    b.Call("Start");
                }
            }
            foreach (MonoBehaviour b in behaviours)
            {
                if (b.started && b.gameObject.activeInHierarchy)
                {
                    b.Call("Update");
                }
            }
            foreach (Timer t in timers.ToList())
            {
                if (t.owner == null || t.steps != null && !t.owner.gameObject.activeInHierarchy)
                {
                    timers.Remove(t);
                }
                else if (!timers.Contains(t) || t.due > due)
                {
                    continue;
                }
                else if (t.steps != null)
                {
                    Resume(t);
                }
                else
                {
                    t.due += t.rate;
                    t.owner.Call(t.method);
                }
            }
            doomed.Where(d => d.due <= due).ToList().ForEach(d => Object.Destroy(d.target));
            doomed.RemoveAll(d => d.due <= due);
            // Physics runs here after Update and coroutines, whereas Unity runs its physics step
            // before Update.
            Physics.Simulate();
            Input.last = new HashSet<KeyCode>(Input.held);
            if (next >= 0)
            {
                int index = next;
                next = -1;
                Load(index);
            }
        }
    }
}
