/*
 * Keeps this object at the camera's position and lets its rotation trail the camera's within a
 * band of angles. Each LateUpdate picks the camera, where an assigned TargetCamera wins over
 * Camera.main. It copies the camera's position unless a parent is set, then measures the angle
 * between this rotation and the camera's. Under the minimum nothing turns; past the maximum it
 * snaps so the gap is exactly the maximum. In between it eases toward the rotation that sits the
 * minimum away, at a rate blended from the two smooth speeds.
 */
using UnityEngine;

namespace LannoLor.Application.UI
{
    public class PlayerSpace : MonoBehaviour
    {
        /// <summary>
        /// Upper bound for both smooth speeds and, through the MaxDegreesOffCamera setter, for the
        /// maximum angle too.
        /// </summary>
        internal const float MaxSmoothTime = 360.0f;

        /// <summary>
        /// When false, roll is zeroed after each unparented easing step so the object stays level.
        /// </summary>
        public bool MatchCameraZAxisOrientation;

        /// <summary>
        /// The range attribute names the maximum field as this field's upper-bound path; the
        /// property setter enforces 0 to the current maximum.
        /// </summary>
        [SerializeField]
        [Attributes.PropertyRange(0.0f, 360, null, ".maxDegreesOffCamera")]
#pragma warning disable 0414
        [JetBrains.Annotations.UsedImplicitly]
        private float minDegreesOffCamera = 0.0f;
#pragma warning restore 0414
        /// <summary>
        /// Mirrors the minimum field, naming it as the lower-bound path.
        /// </summary>
        [SerializeField]
        [Attributes.PropertyRange(0.0f, 360, ".minDegreesOffCamera", null)]
#pragma warning disable 0414
        [JetBrains.Annotations.UsedImplicitly]
        private float maxDegreesOffCamera = 360.0f;
#pragma warning restore 0414

        [SerializeField, Range(0, MaxSmoothTime)]
#pragma warning disable 0414
        [JetBrains.Annotations.UsedImplicitly]
        private float smoothInSpeed;
#pragma warning restore 0414

        [SerializeField, Range(0, MaxSmoothTime)]
#pragma warning disable 0414
        [JetBrains.Annotations.UsedImplicitly]
        private float smoothOutSpeed;
#pragma warning restore 0414

        private Camera targetCamera;
        /// <summary>
        /// Camera.main as of the last LateUpdate; never stored while targetCamera is set.
        /// </summary>
        private Camera currentCamera;
        private Transform targetParent;

        /// <summary>
        /// Degrees from this rotation to the camera's, 0 to 180 as Quaternion.Angle returns,
        /// refreshed every frame.
        /// </summary>
        private float anglesOff;

        public Transform TargetParent
        {
            get => targetParent;
            set
            {
                targetParent = value;

                // SetParent keeps the world position; once a parent is set, LateUpdate stops
                // copying the camera position.
                transform.SetParent(targetParent);
            }
        }

        public Camera TargetCamera
        {
            get => targetCamera;
            set
            {
                // Null is stored but moves nothing; a camera snaps this object to its position at
                // once.
                if ((targetCamera = value) == null)
                    return;

                transform.position = targetCamera.transform.position;
            }
        }

        public float MinDegreesOffCamera
        {
            get => minDegreesOffCamera;
            // Clamped against the current maximum, so raise the maximum first when widening both;
            // with max 40, setting 50 stores 40.
            set => minDegreesOffCamera = Mathf.Clamp(value, 0, MaxDegreesOffCamera);
        }

        public float MaxDegreesOffCamera
        {
            get => maxDegreesOffCamera;
            // Clamped between the current minimum and 360.
            set => maxDegreesOffCamera = Mathf.Clamp(value, MinDegreesOffCamera, MaxSmoothTime);
        }

        public float SmoothInSpeed
        {
            get => smoothInSpeed;
            set => smoothInSpeed = Mathf.Clamp(value, 0, MaxSmoothTime);
        }

        public float SmoothOutSpeed
        {
            get => smoothOutSpeed;
            set => smoothOutSpeed = Mathf.Clamp(value, 0, MaxSmoothTime);
        }

        private Camera CurrentCamera
        {
            get => TargetCamera != null ? TargetCamera : currentCamera;
            set
            {
                // While a target camera exists, Camera.main is neither stored nor snapped to.
                if (TargetCamera != null)
                    return;

                if ((currentCamera = value) == null)
                    return;

                transform.position = currentCamera.transform.position;
            }
        }

        private void LateUpdate()
        {
            // The assignment's value is Camera.main itself, so a missing main camera ends the
            // frame even when a target camera is set.
            if ((CurrentCamera = Camera.main) == null)
                return;

            // Parented objects keep the position their parent gives them.
            if (targetParent == null)
                transform.position = CurrentCamera.transform.position;

            UpdateCheckScreen();
        }

        private void UpdateCheckScreen()
        {
            anglesOff = Quaternion.Angle(transform.rotation, CurrentCamera.transform.rotation);

            // Exactly at the minimum falls through to the easing branch with nothing to move.
            if (anglesOff < MinDegreesOffCamera)
                return;

            if (anglesOff > MaxDegreesOffCamera)
            {
                // Example: max 40 and 55 off gives 15, and turning 15 leaves exactly 40 off; this
                // snap is immediate, not smoothed.
                var amountToMove = anglesOff - MaxDegreesOffCamera;

                var targetRotate =
                    Quaternion.RotateTowards(transform.rotation, CurrentCamera.transform.rotation, amountToMove);
                transform.rotation = targetRotate;
            }
            else
            {
                // Turning by this amount targets the rotation that sits exactly the minimum off
                // the camera.
                var amountToMove = anglesOff - MinDegreesOffCamera;

                var targetRotate =
                    Quaternion.RotateTowards(transform.rotation, CurrentCamera.transform.rotation, amountToMove);

                // 0 at the minimum, 1 at the maximum; min 10, max 40 and 25 off give 0.5.
                var lerp = Mathf.InverseLerp(MinDegreesOffCamera, MaxDegreesOffCamera, anglesOff);

                if (targetParent == null)
                {
                    // The rate runs from SmoothInSpeed near the minimum to SmoothOutSpeed near the
                    // maximum, times frame time; speeds 2 and 6 at 0.5 give 4, so 0.064 of the way
                    // at 16 ms. Quaternion.Lerp clamps t to 1.
                    transform.rotation =
                        Quaternion.Lerp(
                            transform.rotation,
                            targetRotate,
                            Mathf.SmoothStep(SmoothInSpeed, SmoothOutSpeed, lerp) * UnityEngine.Time.deltaTime);

                    if (!MatchCameraZAxisOrientation)
                        transform.rotation = Quaternion.Euler(
                            transform.rotation.eulerAngles.x,
                            transform.rotation.eulerAngles.y,
                            0);
                }
                else
                {
                    // With a parent, only roll eases toward the camera's local z angle, at
                    // SmoothInSpeed alone.
                    transform.localRotation = Quaternion.Lerp(transform.localRotation,
                        Quaternion.Euler(0, 0, CurrentCamera.transform.localEulerAngles.z),
                        smoothInSpeed * UnityEngine.Time.deltaTime);
                }
            }
        }
    }
}
