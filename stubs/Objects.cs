// Stand-in for the Unity engine's object model: Object, GameObject, Component, Transform, Behaviour and
// MonoBehaviour, with the engine's messages sent by name. Engine.cs holds the frame loop that drives them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// GameObjects join the shared Engine.objects list when built. Activation, copying, destruction
    /// and messages go through Engine's Wake, Disable, Copy, Kill and Call. The destroyed flag
    /// makes an object test false and compare equal to null.
    /// </summary>
    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        // A destroyed object compares equal to null and tests false, as in the engine.
        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b) { bool liveA = a, liveB = b; return (!liveA && !liveB) || ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static T Instantiate<T>(T original) where T : Object
        {
            // Only a GameObject original is copied here: a component passed in gives null to
            // Engine.Copy. Unity copies the component's whole object and returns the copied
            // component.
            GameObject copy = Engine.Copy(original as GameObject, null);
            Engine.Wake(copy);
            return copy as T;
        }

        // Takes effect at the end of the frame, or at the end of the frame after the delay.
        public static void Destroy(Object obj, float t = 0) { if (obj) Engine.destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }

        public static void DestroyImmediate(Object obj) { Engine.Kill(obj); }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        // A prefab is not in the scene: it runs nothing and no tag finds it until it is instantiated.
        public bool prefab;
        public bool activeSelf { get; internal set; } = true;
        internal List<Component> components = new List<Component>();
        public Transform transform { get; private set; }

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Engine.objects.Add(this);
        }

        internal void Attach(Component c) { c.gameObject = this; components.Add(c); }

        internal bool inScene { get { Transform t = transform; while (t.parent) t = t.parent; return !t.gameObject.prefab && !destroyed; } }

        public bool activeInHierarchy { get { return activeSelf && (!transform.parent || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (value == activeSelf) return;
            if (!value) Engine.Disable(this);
            activeSelf = value;
            if (value) Engine.Wake(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            Attach(c);
            Engine.Wake(this);
            return c;
        }

        public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }
        public T GetComponentInChildren<T>() where T : Component { return GetComponentsInChildren<T>().FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return Engine.Tree(this).Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }

        public void SendMessage(string methodName, object value = null)
        {
            foreach (Behaviour b in components.OfType<Behaviour>().ToArray()) Engine.Call(b, methodName, value);
        }

        public void BroadcastMessage(string methodName, object value = null)
        {
            foreach (GameObject g in Engine.Tree(this).Where(g => g.activeInHierarchy).ToArray()) g.SendMessage(methodName, value);
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // Any tag string is accepted here, and an unknown one gives an empty array, unlike
            // Unity, which throws for a tag that is not defined.
            return Engine.objects.Where(g => g.tag == tag && g.inScene && g.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() where T : Component { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() where T : Component { return gameObject.GetComponentsInChildren<T>(); }

        internal virtual Component Clone() { return (Component)MemberwiseClone(); }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        internal bool awoken, started, onEnabled;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                if (awoken && gameObject.activeInHierarchy && value != onEnabled)
                {
                    onEnabled = value;
                    Engine.Call(this, value ? "OnEnable" : "OnDisable");
                }
            }
        }

        internal override Component Clone()
        {
            Behaviour b = (Behaviour)base.Clone();
            b.awoken = b.started = b.onEnabled = false;
            return b;
        }
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal object waitFor;
        internal float resumeAt;
        internal int frame;
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal List<Coroutine> coroutines = new List<Coroutine>();

        public static void print(object message) { Debug.Log(message); }

        // Runs to the first yield at once, then resumes each frame after Update.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { routine = routine };
            coroutines.Add(c);
            Engine.Resume(this, c);
            return c;
        }

        internal override Component Clone()
        {
            MonoBehaviour m = (MonoBehaviour)base.Clone();
            m.coroutines = new List<Coroutine>();
            return m;
        }
    }

    public enum Space { World, Self }

    public class Transform : Component
    {
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int i) { return children[i]; }

        // The world position and rotation stay as they were.
        public void SetParent(Transform p)
        {
            // Unlike Unity's SetParent, which by default also keeps the world scale, localScale is
            // left unchanged here, so the world scale changes under a scaled parent.
            Vector3 pos = position;
            Quaternion rot = rotation;
            if (parentTransform) parentTransform.children.Remove(this);
            parentTransform = p;
            if (p) p.children.Add(this);
            position = pos;
            rotation = rot;
        }

        Vector3 lossyScale { get { return parentTransform ? Vector3.Scale(parentTransform.lossyScale, localScale) : localScale; } }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = localPosition + localRotation * Vector3.Scale(localScale, p);
            return parentTransform ? parentTransform.TransformPoint(v) : v;
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(localRotation) * ((parentTransform ? parentTransform.InverseTransformPoint(p) : p) - localPosition);
            return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
        }

        public Vector3 position
        {
            get { return parentTransform ? parentTransform.TransformPoint(localPosition) : localPosition; }
            set { localPosition = parentTransform ? parentTransform.InverseTransformPoint(value) : value; }
        }

        public Quaternion rotation
        {
            get { return parentTransform ? parentTransform.rotation * localRotation : localRotation; }
            set { localRotation = parentTransform ? Quaternion.Inverse(parentTransform.rotation) * value : value; }
        }

        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public void Rotate(float x, float y, float z, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self) localRotation = localRotation * Quaternion.Euler(x, y, z);
            else rotation = Quaternion.Euler(x, y, z) * rotation;
        }

        public void LookAt(Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position); }
        public void LookAt(Transform target) { LookAt(target.position); }

        public void Translate(Vector3 translation) { position = position + TransformDirection(translation); }

        public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

        internal override Component Clone()
        {
            Transform t = (Transform)base.Clone();
            t.parentTransform = null;
            t.children = new List<Transform>();
            return t;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type argument is ignored, so this stub adds nothing; Unity adds the required
        /// component when the script is added.
        /// </summary>
        public RequireComponent(Type type) { }
    }
}
