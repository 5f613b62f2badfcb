// Stand-in for the Unity engine's player loop: object lifetimes, messages, coroutines, Invoke and the frame.
// Plain C# written from what the project's scripts call; the host drives it through StandIn.Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal MonoBehaviour Owner;
        internal IEnumerator Routine;
        internal int SteppedFrame;
        internal bool Done;
    }

    public class AsyncOperation
    {
        internal Action<AsyncOperation> Step;
        internal int CreatedFrame = Time.frameCount;

        public bool isDone { get; internal set; }

        public float progress { get; internal set; }

        public bool allowSceneActivation { get; set; } = true;
    }

    public static class Resources
    {
        /// <summary>
        /// Nothing is unloaded in this stub; the operation only reports done on the first frame
        /// after the one that made it, whereas Unity's call frees assets that nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => Engine.Operation(operation => operation.isDone = true);
    }

    /// <summary>Finds and calls Unity's messages by name, up the class hierarchy, whatever their access.</summary>
    internal static class Messages
    {
        private static readonly Dictionary<string, MethodInfo> Cache = new Dictionary<string, MethodInfo>();

        internal static bool Send(object target, string name, params object[] args)
        {
            var key = target.GetType().FullName + ":" + name + ":" + args.Length;
            MethodInfo method;
            if (!Cache.TryGetValue(key, out method))
            {
                for (var type = target.GetType(); type != null && method == null; type = type.BaseType)
                {
                    method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
                }

                Cache[key] = method;
            }

            if (method == null) return false;
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException exception)
            {
                Debug.LogException(exception.InnerException);
            }

            return true;
        }
    }

    /// <summary>Unity's serialization as far as the scripts rely on it: defaults for serialized classes, and copies on Instantiate.</summary>
    internal static class Serialization
    {
        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (; type != null && type != typeof(object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsInitOnly && !field.IsNotSerialized && (field.IsPublic || field.IsDefined(typeof(SerializeField), false))) yield return field;
                }
            }
        }

        internal static bool IsSerializableClass(Type type) =>
            type.IsClass && !type.IsArray && !type.IsAbstract && type.IsSerializable && !typeof(Object).IsAssignableFrom(type) &&
            !typeof(Delegate).IsAssignableFrom(type) && type.Assembly != typeof(object).Assembly;

        internal static void Populate(object target, int depth)
        {
            if (depth > 7) return;
            foreach (var field in Fields(target.GetType()))
            {
                var value = field.GetValue(target);
                if (value == null && IsSerializableClass(field.FieldType)) field.SetValue(target, value = Activator.CreateInstance(field.FieldType, true));
                if (value != null && IsSerializableClass(value.GetType())) Populate(value, depth + 1);
            }
        }

        internal static void Copy(object source, object target, Dictionary<Object, Object> map)
        {
            foreach (var field in Fields(source.GetType()))
            {
                object copy;
                if (TryCopy(field.GetValue(source), map, out copy)) field.SetValue(target, copy);
            }
        }

        private static bool TryCopy(object value, Dictionary<Object, Object> map, out object copy)
        {
            copy = value;
            Object mapped;
            if (value == null || value is string || value.GetType().IsValueType) return true;
            if (value is Object) { if (map.TryGetValue((Object)value, out mapped)) copy = mapped; return true; }
            if (!IsSerializableClass(value.GetType())) return false;
            copy = Activator.CreateInstance(value.GetType(), true);
            Copy(value, copy, map);
            return true;
        }
    }

    internal static class Engine
    {
        internal static readonly List<SceneData> Scenes = new List<SceneData>();
        internal static SceneData ActiveScene;
        internal static SceneData BuildingScene;
        private static readonly List<GameObject> PendingDestroy = new List<GameObject>();
        private static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<float, KeyValuePair<MonoBehaviour, string>>> Invokes = new List<KeyValuePair<float, KeyValuePair<MonoBehaviour, string>>>();
        private static readonly List<AsyncOperation> Operations = new List<AsyncOperation>();
        private static float fixedTimeLeft;

        internal static void Reset()
        {
            Scenes.Clear();
            ActiveScene = BuildingScene = null;
            PendingDestroy.Clear();
            Coroutines.Clear();
            Invokes.Clear();
            Operations.Clear();
            fixedTimeLeft = 0;
            Physics.Contacts.Clear();
        }

        internal static void Place(GameObject gameObject)
        {
            var scene = BuildingScene ?? ActiveScene;
            if (scene == null) return;
            gameObject.Scene = scene;
            scene.Roots.Add(gameObject);
        }

        internal static T[] Find<T>(bool includeInactive) => Scenes.ToArray().SelectMany(scene => scene.Roots.ToArray())
            .SelectMany(root => root.Descendants(includeInactive)).SelectMany(gameObject => gameObject.Components.OfType<T>()).ToArray();

        internal static List<MonoBehaviour> LiveBehaviours() => Scenes.Where(scene => scene.Live).ToArray()
            .SelectMany(scene => scene.Roots.ToArray()).SelectMany(root => root.Descendants(false))
            .SelectMany(gameObject => gameObject.Components.OfType<MonoBehaviour>()).ToList();

        internal static void Wake(GameObject gameObject)
        {
            if (!gameObject.IsLive || !gameObject.activeInHierarchy) return;
            foreach (var component in gameObject.Components.ToArray()) Wake(component);
            foreach (var child in gameObject.transform.Children.ToArray()) Wake(child.gameObject);
        }

        internal static void Wake(Component component)
        {
            var behaviour = component as MonoBehaviour;
            if (behaviour == null || behaviour.Destroyed || !behaviour.gameObject.activeInHierarchy) return;
            if (!behaviour.Awoken)
            {
                behaviour.Awoken = true;
                Messages.Send(behaviour, "Awake");
            }

            if (!behaviour.Enabled && behaviour.gameObject.activeInHierarchy)
            {
                behaviour.Enabled = true;
                Messages.Send(behaviour, "OnEnable");
            }
        }

        private static void Sleep(GameObject gameObject, bool destroying)
        {
            foreach (var behaviour in gameObject.Components.OfType<MonoBehaviour>().ToArray())
            {
                if (behaviour.Enabled)
                {
                    behaviour.Enabled = false;
                    Messages.Send(behaviour, "OnDisable");
                }

                StopCoroutines(c => c.Owner == behaviour);
                if (destroying && behaviour.Awoken) Messages.Send(behaviour, "OnDestroy");
            }

            foreach (var child in gameObject.transform.Children.ToArray())
            {
                if (destroying || child.gameObject.activeSelf) Sleep(child.gameObject, destroying);
            }
        }

        internal static void ActivationChanged(GameObject gameObject, bool wasActive)
        {
            var isActive = gameObject.IsLive && gameObject.activeInHierarchy;
            if (isActive && !wasActive) Wake(gameObject);
            if (wasActive && !isActive) Sleep(gameObject, false);
        }

        internal static void Destroy(GameObject obj)
        {
            if (!ReferenceEquals(obj, null) && !PendingDestroy.Contains(obj)) PendingDestroy.Add(obj);
        }

        internal static void DestroyNow(GameObject gameObject)
        {
            if (gameObject.Destroyed) return;
            if (gameObject.IsLive) Sleep(gameObject, true);
            if (gameObject.transform.parent != null) gameObject.transform.parent.Children.Remove(gameObject.transform);
            else gameObject.Scene?.Roots.Remove(gameObject);
            foreach (var each in gameObject.Descendants(true).ToArray())
            {
                each.Destroyed = true;
                foreach (var component in each.Components) component.Destroyed = true;
            }
        }

        internal static GameObject Instantiate(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            var clone = Clone(original, map);
            foreach (var pair in map.ToArray())
            {
                if (!(pair.Key is Transform) && pair.Key is Component) Serialization.Copy(pair.Key, pair.Value, map);
            }

            clone.name = original.name + "(Clone)";
            if (parent != null)
            {
                clone.transform.SetParent(parent, false);
            }
            else
            {
                clone.transform.localPosition = original.transform.position;
                clone.transform.localRotation = original.transform.rotation;
                Place(clone);
                Wake(clone);
            }

            return clone;
        }

        private static GameObject Clone(GameObject original, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(original.name, false) { tag = original.tag };
            if (!original.activeSelf) clone.SetActive(false);
            map[original] = clone;
            map[original.transform] = clone.transform;
            clone.transform.localPosition = original.transform.localPosition;
            clone.transform.localRotation = original.transform.localRotation;
            clone.transform.localScale = original.transform.localScale;
            foreach (var component in original.Components.Where(c => !(c is Transform)))
            {
                var copy = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.GameObject = clone;
                clone.Components.Add(copy);
                map[component] = copy;
            }

            foreach (var child in original.transform.Children) Clone(child.gameObject, map).transform.SetParent(clone.transform, false);
            return clone;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogErrorFormat("Coroutine couldn't be started because the game object '{0}' is inactive!", owner.name);
                return null;
            }

            var coroutine = new Coroutine { Owner = owner, Routine = routine };
            coroutine.Stack.Push(routine);
            Coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(Func<Coroutine, bool> match)
        {
            foreach (var coroutine in Coroutines.Where(match).ToArray())
            {
                coroutine.Done = true;
                Coroutines.Remove(coroutine);
            }
        }

        private static void Step(Coroutine coroutine)
        {
            coroutine.SteppedFrame = Time.frameCount;
            while (!coroutine.Done && coroutine.Stack.Count > 0)
            {
                var routine = coroutine.Stack.Peek();
                bool moved;
                try
                {
                    moved = routine.MoveNext();
                }
                catch (Exception exception)
                {
                    Debug.LogException(exception);
                    moved = false;
                    coroutine.Stack.Clear();
                }

                if (!moved)
                {
                    if (coroutine.Stack.Count > 0) coroutine.Stack.Pop();
                    continue;
                }

                var current = routine.Current as IEnumerator;
                // Any yielded value that is not an IEnumerator, such as a WaitForSeconds or a
                // Coroutine, only pauses the routine until the next frame's pass in this stub,
                // whereas Unity waits out the time or the other coroutine.
                if (current == null) return;
                coroutine.Stack.Push(current);
            }

            coroutine.Done = true;
            Coroutines.Remove(coroutine);
        }

        internal static void Invoke(MonoBehaviour owner, string methodName, float delay) =>
            Invokes.Add(new KeyValuePair<float, KeyValuePair<MonoBehaviour, string>>(Time.time + delay, new KeyValuePair<MonoBehaviour, string>(owner, methodName)));

        internal static void CancelInvoke(MonoBehaviour owner, string methodName) =>
            Invokes.RemoveAll(invoke => invoke.Value.Key == owner && invoke.Value.Value == methodName);

        internal static AsyncOperation Operation(Action<AsyncOperation> step)
        {
            var operation = new AsyncOperation { Step = step };
            Operations.Add(operation);
            return operation;
        }

        private static void Call(List<MonoBehaviour> behaviours, string message)
        {
            foreach (var behaviour in behaviours)
            {
                if (!behaviour.Destroyed && behaviour.Awoken && behaviour.Started && behaviour.isActiveAndEnabled && behaviour.gameObject.IsLive) Messages.Send(behaviour, message);
            }
        }

        internal static void Frame(float deltaTime)
        {
            Time.frameCount++;
            Time.renderedFrameCount++;
            Time.time += deltaTime;
            Input.BeginFrame();
            foreach (var camera in Engine.Find<Camera>(false))
            {
                camera.transform.localPosition = VR.InputTracking.GetLocalPosition(VR.VRNode.Head);
                camera.transform.localRotation = VR.InputTracking.GetLocalRotation(VR.VRNode.Head);
            }

            Time.deltaTime = deltaTime;
            foreach (var behaviour in LiveBehaviours())
            {
                if (behaviour.Started || !behaviour.Awoken || !behaviour.isActiveAndEnabled || behaviour.Destroyed) continue;
                behaviour.Started = true;
                Messages.Send(behaviour, "Start");
            }

            // The catch-up loop has no cap in this stub, unlike Unity, which limits the time fed
            // to fixed steps in one frame by Time.maximumDeltaTime.
            for (fixedTimeLeft += deltaTime; fixedTimeLeft >= Time.fixedDeltaTime; fixedTimeLeft -= Time.fixedDeltaTime)
            {
                Time.deltaTime = Time.fixedDeltaTime;
                Call(LiveBehaviours(), "FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
            }

            Time.deltaTime = deltaTime;
            Call(LiveBehaviours(), "Update");
            foreach (var coroutine in Coroutines.ToArray())
            {
                if (!coroutine.Done && coroutine.SteppedFrame != Time.frameCount) Step(coroutine);
            }

            foreach (var invoke in Invokes.Where(i => i.Key <= Time.time).ToArray())
            {
                Invokes.Remove(invoke);
                // A name with no matching method is dropped silently here, whereas Unity logs an
                // error that the invoked method couldn't be called.
                if (!invoke.Value.Key.Destroyed) Messages.Send(invoke.Value.Key, invoke.Value.Value);
            }

            Call(LiveBehaviours(), "LateUpdate");
            foreach (var operation in Operations.ToArray())
            {
                if (operation.CreatedFrame >= Time.frameCount) continue;
                operation.Step(operation);
                if (operation.isDone) Operations.Remove(operation);
            }

            while (PendingDestroy.Count > 0)
            {
                var obj = PendingDestroy[0];
                PendingDestroy.RemoveAt(0);
                DestroyNow(obj);
            }

            Input.EndFrame();
        }
    }
}
