// Stand-in for the Unity engine's cameras, canvases, renderers, particles and animators: state only, nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public static Camera main => allCameras.FirstOrDefault(camera => camera.tag == "MainCamera");

        public static Camera[] allCameras => Engine.Find<Camera>(false).Where(camera => camera.gameObject.IsLive && camera.isActiveAndEnabled).ToArray();

        public static int allCamerasCount => allCameras.Length;

        public int pixelWidth => StandIn.Host.ScreenWidth;

        public int pixelHeight => StandIn.Host.ScreenHeight;

        public float aspect => (float)pixelWidth / pixelHeight;

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var height = 2f * position.z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            var local = new Vector3((position.x - 0.5f) * height * aspect, (position.y - 0.5f) * height, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 ViewportToScreenPoint(Vector3 position) => new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z);

        public Ray ScreenPointToRay(Vector3 position)
        {
            var tangent = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            var local = new Vector3((position.x / pixelWidth - 0.5f) * 2f * tangent * aspect, (position.y / pixelHeight - 0.5f) * 2f * tangent, 1f);
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private float alphaValue = 1f;

        public float alpha { get => alphaValue; set => alphaValue = Mathf.Clamp01(value); }
    }

    public enum LineAlignment
    {
        View,
        TransformZ
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public sealed class LineRenderer : Renderer
    {
        public LineAlignment alignment;
        [SerializeField] private Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) => positions[index] = position;

        public Vector3 GetPosition(int index) => positions[index];
    }

    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;
    }

    public sealed class Animator : Behaviour
    {
        private readonly Dictionary<int, bool> parameters = new Dictionary<int, bool>();

        public float speed { get; set; } = 1f;

        public static int StringToHash(string name)
        {
            unchecked
            {
                var hash = (int)2166136261;
                foreach (var character in name) hash = (hash ^ character) * 16777619;
                return hash;
            }
        }

        /// <summary>
        /// Any id becomes a parameter when first set; in Unity the parameters come from the
        /// Animator's controller, and an unknown one only draws a warning.
        /// </summary>
        public void SetBool(int id, bool value) => parameters[id] = value;

        public bool GetBool(int id)
        {
            bool value;
            return parameters.TryGetValue(id, out value) && value;
        }

        /// <summary>
        /// The trigger stays on until ResetTrigger, unlike Unity, where a transition that uses it
        /// resets it.
        /// </summary>
        public void SetTrigger(int id) => parameters[id] = true;

        public void ResetTrigger(int id) => parameters[id] = false;
    }
}
