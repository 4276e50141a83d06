// Stand-in for the Unity engine's object model (Object, GameObject, Component, MonoBehaviour,
// Transform): plain C# objects, driven by the frame loop in Engine.cs. Nothing is drawn.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum HideFlags
    {
        None,
        HideInHierarchy
    }

    public class Object
    {
        string objectName = "";
        public HideFlags hideFlags;
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        internal virtual bool Alive => !destroyed;

        /// <summary>
        /// As in Unity, a destroyed object compares equal to null.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || !a.Alive;
            bool bNull = (object)b == null || !b.Alive;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => base.Equals(other);

        public override int GetHashCode() => base.GetHashCode();

        public static GameObject Instantiate(GameObject original) => Engine.Clone(original);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject clone = Engine.Clone(original);
            clone.transform.position = position;
            clone.transform.eulerAngles = new Vector3(0, 0, rotation.z);
            return clone;
        }

        /// <summary>
        /// The object and its children go at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj) => Engine.Destroy((GameObject)obj);

        /// <summary>
        /// Takes only a GameObject: a component passed here throws on the cast, whereas Unity keeps
        /// that component's object.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).keep = true;
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep;
        bool active = true;
        public int layer;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            Add(new Transform());
            Engine.objects.Add(this);
        }

        public Transform transform { get; private set; }

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only sets the flag. No OnEnable or OnDisable is sent to behaviours, as Unity would send.
        /// </summary>
        public void SetActive(bool value) => active = value;

        /// <summary>
        /// A behaviour added at run time to an active object wakes at once; one added while a scene
        /// is built wakes when the builder is done.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = (T)Add(new T());
            if (component is MonoBehaviour behaviour && !Engine.building && activeInHierarchy)
            {
                Engine.Awake(behaviour);
            }
            return component;
        }

        internal Component Add(Component component)
        {
            component.gameObject = this;
            if (component is Transform t)
            {
                components.Remove(transform);
                transform = t;
            }
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return default;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        internal override bool Alive => gameObject.Alive;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        /// <summary>
        /// Runs the routine to its first yield at once; the engine resumes it on later frames.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float wakeAt;
        internal int frame;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// 2D only: a local position, a rotation about z and a scale, applied parent over child.
    /// </summary>
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public float localAngle;
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent => parentTransform;

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.TransformPoint(localPosition); }
            set { localPosition = parent == null ? value : parent.InverseTransformPoint(value); }
        }

        public Vector3 eulerAngles
        {
            get { return new Vector3(0, 0, WorldAngle); }
            set { localAngle = value.z - (parent == null ? 0 : parent.WorldAngle); }
        }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = parent == null ? Vector3.one : parent.lossyScale;
                return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
            }
        }

        float WorldAngle => localAngle + (parent == null ? 0 : parent.WorldAngle);

        /// <summary>
        /// Keeps the world position, rotation and scale, as Unity does.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            Vector3 worldPosition = position;
            Vector3 worldScale = lossyScale;
            float worldAngle = WorldAngle;
            Attach(newParent);
            position = worldPosition;
            eulerAngles = new Vector3(0, 0, worldAngle);
            // A null parent throws here, after the transform has already been detached and moved.
            // Unity's SetParent(null) moves it to the root.
            Vector3 s = newParent.lossyScale;
            localScale = new Vector3(worldScale.x / s.x, worldScale.y / s.y, localScale.z);
        }

        internal void Attach(Transform newParent)
        {
            parent?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
        }

        internal Vector3 TransformPoint(Vector3 p)
        {
            Vector2 v = Vector2.Rotate(new Vector2(p.x * localScale.x, p.y * localScale.y), localAngle);
            Vector3 local = new Vector3(v.x + localPosition.x, v.y + localPosition.y, p.z + localPosition.z);
            return parent == null ? local : parent.TransformPoint(local);
        }

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = parent == null ? p : parent.InverseTransformPoint(p);
            Vector2 v = Vector2.Rotate(new Vector2(local.x - localPosition.x, local.y - localPosition.y), -localAngle);
            return new Vector3(v.x / localScale.x, v.y / localScale.y, local.z - localPosition.z);
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// A plain field with no link to position, whereas in Unity setting anchoredPosition moves
        /// the transform.
        /// </summary>
        public Vector2 anchoredPosition;
    }
}
