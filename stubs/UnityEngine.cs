// Stand-in for the Unity engine's object model: objects, components, scripts, coroutines and the
// frame loop. A plain stand-in written from what src/ calls, not the engine: nothing is rendered,
// and a host (example/) builds the scene in code and runs the frames with EngineLoop.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        // As in the engine, a destroyed object compares equal to null.
        static bool Gone(Object o) => (object)o == null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Gone(a) ? Gone(b) : (object)a == (object)b;
        public static bool operator !=(Object a, Object b) => !(a == b);
        /// <summary>
        /// Only reference equality here: in Unity, Equals treats a destroyed object as equal to
        /// null, but in this stub a destroyed object's Equals(null) is false.
        /// </summary>
        public override bool Equals(object other) => (object)this == other;
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>Clones a GameObject with its children and its components' field values.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // Only GameObjects can be cloned in this stub, and a component throws an invalid cast;
            // Unity also clones a component together with its object and returns the copy's
            // component.
            GameObject copy = ((GameObject)(Object)original).Clone(null);
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return (T)(Object)copy;
        }

        /// <summary>Marks the object; it goes at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            // Likewise, only GameObjects can be destroyed in this stub; Unity's Destroy also
            // removes a single component.
            EngineLoop.doomed.Add((GameObject)obj);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return EngineLoop.objects.Where(o => o.activeInHierarchy)
                .Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            components.Add(new RectTransform { gameObject = this });
            EngineLoop.objects.Add(this);
        }

        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public Transform transform => (Transform)components[0];

        /// <summary>
        /// Only the flag changes in this stub; Unity also sends OnEnable or OnDisable to the
        /// object's scripts.
        /// </summary>
        public void SetActive(bool value) { activeSelf = value; }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>Adds a component; as in a scene, its public strings are "" and its arrays and lists empty.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (field.GetValue(component) != null) continue;
                if (field.FieldType == typeof(string)) field.SetValue(component, "");
                else if (field.FieldType.IsArray) field.SetValue(component, System.Array.CreateInstance(field.FieldType.GetElementType(), 0));
                else if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                    field.SetValue(component, System.Activator.CreateInstance(field.FieldType));
            }
            // Awake waits for the next frame in this stub, while Unity calls it inside
            // AddComponent on an active object.
            components.Add(component);
            return component;
        }

        public static GameObject Find(string name)
        {
            return EngineLoop.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return EngineLoop.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
        }

        internal GameObject Clone(Transform parent)
        {
            GameObject copy = new GameObject(name) { tag = tag, activeSelf = activeSelf };
            copy.transform.SetParent(parent, false);
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            copy.transform.rotation = transform.rotation;
            foreach (Component component in components.Skip(1))
            {
                // Fields are copied as they are, so references still point into the source object;
                // Unity redirects references within the cloned hierarchy to the clones.
                Component clone = component.Copy();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.Clone(copy.transform);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal Component Copy()
        {
            Component copy = (Component)MemberwiseClone();
            if (copy is MonoBehaviour script) script.awoken = script.started = false;
            return copy;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation = Quaternion.identity;
        public int childCount => children.Count;

        public Vector3 position
        {
            // Parent rotation and scale are ignored in this stub, so the world position is the sum
            // of the local positions; Unity applies them.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            // Only the position is kept in this stub; Unity also keeps world rotation and scale.
            if (worldPositionStays) position = world;
        }

        public void SetSiblingIndex(int index)
        {
            parent.children.Remove(this);
            parent.children.Insert(index, this);
        }
    }

    public class RectTransform : Transform { }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine)
        {
            Timer timer = new Timer { routine = routine };
            EngineLoop.timers.Add(timer);
            EngineLoop.Step(timer);
        }

        /// <summary>Calls the named method after time seconds, then every rate seconds.</summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineLoop.timers.Add(new Timer
            {
                owner = this, method = methodName, rate = repeatRate,
                due = EngineLoop.time + time, frame = EngineLoop.frame + 1
            });
        }

        public void CancelInvoke(string methodName)
        {
            EngineLoop.timers.RemoveAll(t => t.owner == this && t.method == methodName);
        }

        public static void print(object message) => Debug.Log(message);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>A coroutine, an Invoke, or an action put off to a later frame.</summary>
    class Timer
    {
        public IEnumerator routine;
        public MonoBehaviour owner;
        public string method;
        public float rate;
        public System.Action action;
        public double due;
        public int frame;
    }

    /// <summary>
    /// The host's side of the engine (not part of its API): the objects of the scene and the frame
    /// loop. A frame sends Awake and Start to new scripts, Update to every active one, hands the
    /// pointer to the object under it, runs the coroutines and invokes whose time has come, and
    /// removes what Destroy marked.
    /// </summary>
    public static class EngineLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        internal static readonly List<Timer> timers = new List<Timer>();
        internal static double time;
        internal static int frame;
        static GameObject lastOver;

        /// <summary>The object under the pointer, as the renderer's raycast would find it; set by the host.</summary>
        public static GameObject pointerOver;

        /// <summary>Empties the scene, the clock, the input and the log, for a new launch.</summary>
        public static void Clear()
        {
            objects.Clear(); doomed.Clear(); timers.Clear();
            time = 0; frame = 0; pointerOver = lastOver = null;
            Input.mouseHeld = Input.heldBefore = false;
            Input.touches.Clear();
            Application.platform = RuntimePlatform.WindowsEditor;
            Debug.Messages.Clear();
        }

        public static void Frame(float seconds)
        {
            time += seconds;
            frame++;
            List<MonoBehaviour> scripts = Scripts();
            foreach (MonoBehaviour script in scripts.Where(s => !s.awoken))
            {
                script.awoken = true;
                Send(script, "Awake");
            }
            foreach (MonoBehaviour script in scripts.Where(s => !s.started && s.enabled))
            {
                script.started = true;
                Send(script, "Start");
            }
            foreach (MonoBehaviour script in scripts.Where(s => s.started))
            {
                if (script.enabled && script.gameObject.activeInHierarchy) Send(script, "Update");
            }

            GameObject over = pointerOver != null && pointerOver.activeInHierarchy ? pointerOver : null;
            if (over != null && over != lastOver)
                foreach (IPointerEnterHandler handler in over.components.OfType<IPointerEnterHandler>().ToList())
                    handler.OnPointerEnter(new PointerEventData());
            if (over != null && Input.GetMouseButtonDown(0))
                foreach (IPointerDownHandler handler in over.components.OfType<IPointerDownHandler>().ToList())
                    handler.OnPointerDown(new PointerEventData());
            lastOver = over;

            foreach (Timer timer in timers.ToList())
            {
                if (!timers.Contains(timer) || frame < timer.frame || time + 1e-6 < timer.due) continue;
                if (timer.routine != null) Step(timer);
                else if (timer.action != null) { timers.Remove(timer); timer.action(); }
                else
                {
                    timer.due += timer.rate;
                    Call(() => timer.owner.GetType().GetMethod(timer.method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(timer.owner, null));
                }
            }

            foreach (GameObject gone in doomed.ToList()) Remove(gone);
            doomed.Clear();
            Input.heldBefore = Input.Held;
        }

        /// <summary>Runs an action on the next frame, as an answer from a network would come.</summary>
        internal static void Later(System.Action action)
        {
            timers.Add(new Timer { action = action, due = time, frame = frame + 1 });
        }

        internal static void Step(Timer timer)
        {
            bool more = false;
            Call(() => more = timer.routine.MoveNext());
            if (!more) { timers.Remove(timer); return; }
            timer.due = time + (timer.routine.Current is WaitForSeconds wait ? wait.seconds : 0);
            timer.frame = frame + 1;
        }

        static List<MonoBehaviour> Scripts()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        }

        static void Send(MonoBehaviour script, string message)
        {
            MethodInfo method = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, System.Type.EmptyTypes);
            if (method != null) Call(() => method.Invoke(script, null));
        }

        // As in the engine, an exception in a script is logged and the frame goes on.
        static void Call(System.Action action)
        {
            try { action(); }
            catch (System.Exception e)
            {
                System.Exception inner = e is TargetInvocationException ? e.InnerException : e;
                Debug.Log(inner.GetType().Name + ": " + inner.Message);
            }
        }

        static void Remove(GameObject gone)
        {
            // No OnDestroy is sent to the removed scripts, as Unity would send.
            gone.destroyed = true;
            objects.Remove(gone);
            foreach (Transform child in gone.transform.children.ToList()) Remove(child.gameObject);
            gone.transform.SetParent(null, false);
        }
    }
}
