// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform). It is not Unity: it keeps Unity's rules for activity, Awake, Start,
// Instantiate and Destroy so the project's scripts run, and nothing else.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Unity-like objects that live in one static scene list: constructing a GameObject registers
    /// it, Instantiate copies a tree and remaps references into it, and Destroy queues objects that
    /// the host's frame finishes with DestroyNow. A null comparison counts destroyed objects as
    /// null. Activity and parent changes go through Scene.ActivityChanged, which wakes newly active
    /// scripts or stops the coroutines of newly inactive ones. Awake and other messages reach
    /// scripts by reflection, with a cached method lookup.
    /// </summary>
    public class Object
    {
        internal bool destroyed;

        /// <summary>
        /// Each object keeps its own name here, so a component's name is not its GameObject's name.
        /// In Unity, Component.name reads and sets the GameObject's name.
        /// </summary>
        public string name { get; set; }

        public static bool operator ==(Object x, Object y)
        {
            bool xGone = (object)x == null || x.destroyed;
            bool yGone = (object)y == null || y.destroyed;
            if (xGone || yGone)
            {
                return xGone && yGone;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return exists != null;
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            // Only a GameObject original is copied in this stub, and a component passed here
            // reaches Clone as null. Unity also accepts a component: it copies the component's
            // whole object and returns the copy's matching component.
            return (T)(Object)Scene.Clone(original as GameObject, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject copy = Scene.Clone(original as GameObject, transform =>
            {
                transform.position = position;
                transform.rotation = rotation;
            });
            return (T)(Object)copy;
        }

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj != null)
            {
                Scene.pendingDestroy.Add(obj);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here: changing it, calling SetActive or destroying an object sends no
        /// OnEnable, OnDisable or OnDestroy, which Unity sends to the scripts.
        /// </summary>
        public bool enabled = true;

        public bool isActiveAndEnabled
        {
            get { return enabled && gameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + gameObject.name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(this, routine);
            Scene.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool asset;
        private bool active = true;

        /// <summary>
        /// Any string is accepted here, whereas Unity throws when a tag that is not defined in the
        /// project is set.
        /// </summary>
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Scene.objects.Add(this);
        }

        public Transform transform { get; }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get
            {
                return active && !asset && !destroyed
                    && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
            }
        }

        internal bool inAsset
        {
            get { return asset || (transform.parent != null && transform.parent.gameObject.inAsset); }
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            Scene.ActivityChanged(this, was);
        }

        internal void SetActiveQuietly(bool value)
        {
            active = value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component component = Attach((Component)Activator.CreateInstance(type));
            Scene.EmptyLists(component);
            if (component is MonoBehaviour behaviour && activeInHierarchy && !Scene.loading)
            {
                Scene.Awake(behaviour);
            }
            return component;
        }

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        /// <summary>
        /// Like Unity, only components on objects active in the hierarchy are found.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            T[] found = GetComponentsInChildren<T>();
            return found.Length > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            foreach (GameObject go in Scene.Tree(this))
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component component in go.components)
                    {
                        if (component is T match)
                        {
                            found.Add(match);
                        }
                    }
                }
            }
            return found.ToArray();
        }

        /// <summary>
        /// Calls the method of that name, with no arguments, on every MonoBehaviour of this object.
        /// </summary>
        public void SendMessage(string methodName)
        {
            // A method name that no script has is ignored in this stub, while Unity's default
            // options log an error that the message has no receiver.
            foreach (Component component in components.ToArray())
            {
                if (component is MonoBehaviour behaviour)
                {
                    Scene.Call(behaviour, methodName);
                }
            }
        }
    }

    public sealed class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
        }

        private Vector3 lossyScale
        {
            get { return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + parent.rotation * Vector3.Scale(parent.lossyScale, localPosition); }
            set { localPosition = parent == null ? value : Vector3.Divide(Quaternion.Inverse(parent.rotation) * (value - parent.position), parent.lossyScale); }
        }

        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public void SetParent(Transform newParent)
        {
            bool was = gameObject.activeInHierarchy;
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Reparent(newParent);
            // Only world position and rotation are kept, and localScale stays as it was. Unity,
            // when it keeps the world position, also adjusts the local scale against the new
            // parent's scale.
            position = worldPosition;
            rotation = worldRotation;
            Scene.ActivityChanged(gameObject, was);
        }

        internal void Reparent(Transform newParent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
        }

        /// <summary>
        /// Turns by the given Euler angles in the object's own space.
        /// </summary>
        public void Rotate(Vector3 eulers)
        {
            localRotation = localRotation * Quaternion.Euler(eulers);
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            rotation = Quaternion.LookRotation(worldPosition - position, worldUp);
        }
    }

    /// <summary>
    /// The loaded scene: its objects, running coroutines and pending destructions.
    /// </summary>
    internal static class Scene
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static bool loading;
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static IEnumerable<GameObject> Tree(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform.children.ToArray())
            {
                foreach (GameObject go in Tree(child.gameObject))
                {
                    yield return go;
                }
            }
        }

        internal static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> found = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component component in go.components)
                    {
                        if (component is MonoBehaviour behaviour)
                        {
                            found.Add(behaviour);
                        }
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// Awake for what has just become active; the coroutines of what has just become inactive
        /// stop.
        /// </summary>
        internal static void ActivityChanged(GameObject go, bool wasActive)
        {
            bool isActive = go.activeInHierarchy;
            if (isActive && !wasActive && !loading)
            {
                AwakeTree(go);
            }
            else if (wasActive && !isActive)
            {
                StopCoroutines(go);
            }
        }

        internal static void AwakeTree(GameObject root)
        {
            foreach (GameObject go in Tree(root))
            {
                foreach (Component component in go.components.ToArray())
                {
                    if (component is MonoBehaviour behaviour && !behaviour.awoken && go.activeInHierarchy)
                    {
                        Awake(behaviour);
                    }
                }
            }
        }

        internal static void Awake(MonoBehaviour behaviour)
        {
            behaviour.awoken = true;
            Call(behaviour, "Awake");
        }

        internal static void StopCoroutines(GameObject root)
        {
            HashSet<GameObject> tree = new HashSet<GameObject>(Tree(root));
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (tree.Contains(coroutine.owner.gameObject))
                {
                    coroutine.Stop();
                }
            }
        }

        internal static void Call(MonoBehaviour behaviour, string methodName)
        {
            MethodInfo method = Method(behaviour.GetType(), methodName);
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        private static MethodInfo Method(Type type, string methodName)
        {
            if (!methods.TryGetValue((type, methodName), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                methods[(type, methodName)] = method;
            }
            return method;
        }

        /// <summary>
        /// Serialized fields: public or [SerializeField], not [NonSerialized], not read-only.
        /// </summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != typeof(Component) && t != null; t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsDefined(typeof(NonSerializedAttribute)) && !field.IsInitOnly)
                    {
                        yield return field;
                    }
                }
            }
        }

        /// <summary>
        /// Unity's serializer leaves serialized lists of a new component empty, not null.
        /// </summary>
        internal static void EmptyLists(Component component)
        {
            foreach (FieldInfo field in SerializedFields(component.GetType()))
            {
                if (typeof(IList).IsAssignableFrom(field.FieldType) && !field.FieldType.IsArray && field.GetValue(component) == null)
                {
                    field.SetValue(component, Activator.CreateInstance(field.FieldType));
                }
            }
        }

        /// <summary>
        /// Copies the object with its children and components; references into the original point
        /// into the copy. The copy is a scene object and gets Awake if it is active.
        /// </summary>
        internal static GameObject Clone(GameObject original, Action<Transform> place)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(original, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component source && !(source is Transform))
                {
                    CopyFields(source, (Component)pair.Value, map);
                }
            }
            copy.name = original.name + "(Clone)";
            place?.Invoke(copy.transform);
            if (copy.activeInHierarchy)
            {
                AwakeTree(copy);
            }
            return copy;
        }

        private static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(original.name) { tag = original.tag };
            copy.SetActiveQuietly(original.activeSelf);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component component in original.components)
            {
                if (!(component is Transform))
                {
                    map[component] = copy.Attach((Component)Activator.CreateInstance(component.GetType()));
                }
            }
            foreach (Transform child in original.transform.children)
            {
                CloneTree(child.gameObject, map).transform.Reparent(copy.transform);
            }
            return copy;
        }

        private static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo field in SerializedFields(source.GetType()))
            {
                object value = field.GetValue(source);
                if (value is IList list && !field.FieldType.IsArray)
                {
                    IList copy = (IList)Activator.CreateInstance(field.FieldType);
                    foreach (object item in list)
                    {
                        copy.Add(Mapped(item, map));
                    }
                    value = copy;
                }
                field.SetValue(target, Mapped(value, map));
            }
        }

        private static object Mapped(object value, Dictionary<Object, Object> map)
        {
            return value is Object obj && map.TryGetValue(obj, out Object copy) ? copy : value;
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                StopCoroutines(go);
                go.transform.Reparent(null);
                foreach (GameObject part in new List<GameObject>(Tree(go)))
                {
                    objects.Remove(part);
                    part.destroyed = true;
                    part.components.ForEach(component => component.destroyed = true);
                }
            }
            else
            {
                // A destroyed component stays in its object's list, so GetComponent still returns
                // it, though it then compares equal to null. Unity removes the destroyed component
                // from its object.
                obj.destroyed = true;
            }
        }
    }
}
