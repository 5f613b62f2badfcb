// Stand-in for the Unity engine (UnityEngine): objects, game objects, components and transforms.
// Plain C# written from what the project's scripts call; it keeps Unity's names and meaning and renders nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        private string objectName;

        internal bool Destroyed;

        public string name
        {
            get { var component = this as Component; return component != null ? component.gameObject.name : objectName; }
            set { var component = this as Component; if (component != null) component.gameObject.name = value; else objectName = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object ? this == (Object)other : other == null && IsNull(this);

        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(GameObject obj) => Engine.Destroy(obj);

        public static GameObject Instantiate(GameObject original) => Engine.Instantiate(original, null);

        public static GameObject Instantiate(GameObject original, Transform parent) => Engine.Instantiate(original, parent);

        private static bool IsNull(Object obj) => ReferenceEquals(obj, null) || obj.Destroyed;
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();

        internal SceneData Scene;

        private bool active = true;

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool place)
        {
            this.name = name;
            transform = new Transform { GameObject = this };
            Components.Add(transform);
            if (place) Engine.Place(this);
        }

        public Transform transform { get; }

        public string tag { get; set; } = "Untagged";

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public Scene scene => new Scene(transform.root.gameObject.Scene);

        internal bool IsLive => transform.root.gameObject.Scene != null && transform.root.gameObject.Scene.Live && !Destroyed;

        public void SetActive(bool value)
        {
            if (active == value) return;
            var was = IsLive && activeInHierarchy;
            active = value;
            Engine.ActivationChanged(this, was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var required in require.Types)
                {
                    if (required != null && !required.IsAbstract && GetComponent(required) == null) AddComponent(required);
                }
            }

            var component = (Component)Activator.CreateInstance(type, true);
            component.GameObject = this;
            Serialization.Populate(component, 0);
            Components.Add(component);
            if (IsLive && activeInHierarchy) Engine.Wake(component);
            return component;
        }

        public Component GetComponent(Type type) => Components.FirstOrDefault(type.IsInstanceOfType);

        public T GetComponent<T>() => Components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => Components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            GetComponentsInChildren(includeInactive, result);
            return result.ToArray();
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result)
        {
            result.Clear();
            foreach (var gameObject in Descendants(includeInactive)) result.AddRange(gameObject.Components.OfType<T>());
        }

        public T GetComponentInParent<T>()
        {
            for (var current = transform; current != null; current = current.parent)
            {
                if (!current.gameObject.activeInHierarchy) continue;
                var found = current.gameObject.GetComponent<T>();
                if (found != null) return found;
            }

            return default(T);
        }

        /// <summary>Calls the method of that name on every component of this object, whatever its access.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var component in Components.OfType<MonoBehaviour>().ToArray())
            {
                Messages.Send(component, methodName, value == null ? new object[0] : new[] { value });
            }
        }

        internal IEnumerable<GameObject> Descendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var child in transform.Children.ToArray())
            {
                foreach (var descendant in child.gameObject.Descendants(includeInactive)) yield return descendant;
            }
        }
    }

    public class Component : Object
    {
        internal GameObject GameObject;

        public GameObject gameObject => GameObject;

        public Transform transform => GameObject.transform;

        public string tag => GameObject.tag;

        public T GetComponent<T>() => GameObject.GetComponent<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GameObject.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => GameObject.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>() => GameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// In this stub this is only activeInHierarchy and ignores whether the behaviour is
        /// enabled; in Unity it is true only when the object is active in the hierarchy and the
        /// behaviour is enabled.
        /// </summary>
        public bool isActiveAndEnabled => GameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool Awoken;
        internal bool Enabled;
        internal bool Started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(c => c.Owner == this && c.Routine == routine);

        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutines(c => c == routine);

        public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time);

        public void CancelInvoke(string methodName) => Engine.CancelInvoke(this, methodName);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var instance = (T)Activator.CreateInstance(typeof(T), true);
            Serialization.Populate(instance, 0);
            return instance;
        }
    }

    public sealed class Transform : Component
    {
        internal readonly List<Transform> Children = new List<Transform>();

        private Transform parentTransform;

        public Vector3 localPosition { get; set; }

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent => parentTransform;

        public Transform root => parentTransform == null ? this : parentTransform.root;

        public int childCount => Children.Count;

        public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 eulerAngles => rotation.eulerAngles;

        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

        public Vector3 forward => rotation * Vector3.forward;

        public Transform GetChild(int index) => Children[index];

        public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var scale = lossyScale;
            var local = Quaternion.Inverse(rotation) * (point - position);
            return new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
        }

        public void SetPositionAndRotation(Vector3 worldPosition, Quaternion worldRotation)
        {
            position = worldPosition;
            rotation = worldRotation;
        }

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (parentTransform == newParent) return;
            var go = gameObject;
            var was = go.IsLive && go.activeInHierarchy;
            var oldScene = root.gameObject.Scene;
            Vector3 worldPosition = position, worldScale = lossyScale;
            var worldRotation = rotation;

            if (parentTransform != null) parentTransform.Children.Remove(this);
            else oldScene?.Roots.Remove(go);
            parentTransform = newParent;
            go.Scene = null;
            if (newParent != null) newParent.Children.Add(this);
            else if ((go.Scene = oldScene) != null) oldScene.Roots.Add(go);

            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                var parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(worldScale.x / parentScale.x, worldScale.y / parentScale.y, worldScale.z / parentScale.z);
            }

            Engine.ActivationChanged(go, was);
        }
    }
}
