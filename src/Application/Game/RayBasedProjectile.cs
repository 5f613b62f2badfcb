using System.Collections;
using LannoLor.Application.Pools;
using JetBrains.Annotations;
using UnityEngine;

namespace LannoLor.Application.Game
{
    /// <summary>
    /// Launches a ray based projectile. Can use muzzle flash, hit impact particle effects and
    /// render a line.
    /// </summary>
    [RequireComponent(typeof (LineRenderer))]
    public class RayBasedProjectile : MonoBehaviour
    {
        /// <summary>
        /// Amount of damage the projectile does.
        /// </summary>
        public int Damage;

        /// <summary>
        /// Seconds rate to fire the ray based projectile.
        /// </summary>
        public float FireRate = 1f;

        /// <summary>
        /// Maximum distance the projectile can travel.
        /// </summary>
        /// <remarks>
        /// This is used to trigger a ray cast distance which determines the full travel length.
        /// </remarks>
        public float MaxRayDistance = 1000f;

        /// <summary>
        /// Does a single shot.
        /// </summary>
        public void SingleShot()
        {
            FireRayProjectile();
        }

        /// <summary>
        /// Starts a continuous fire.
        /// </summary>
        public void ContinuousFiring()
        {
            // Prevents a second firing coroutine while one is running.
            if (lockContinuousFire)
            {
                return;
            }

            lockContinuousFire = true;
            // The setter stops the previous coroutine before starting this one.
            ProjectileProcess = ContinuousRayProjectile();
        }

        /// <summary>
        /// Stops a continuous fire that has started.
        /// </summary>
        public void StopContinuousFiring()
        {
            lockContinuousFire = false;
            // Clearing the flag ends the firing loop, and the assignment stops the firing
            // coroutine right away.
            ProjectileProcess = StopRayProjectile();
        }

        /// <summary>
        /// Sets the Projectile process and ends the former projectile process.
        /// </summary>
        private IEnumerator ProjectileProcess
        {
            set
            {
                // StopCoroutine needs the same IEnumerator instance that was started, so it is
                // kept in the field.
                if (projectileProcess != null)
                {
                    StopCoroutine(projectileProcess);
                    projectileProcess = null;
                }

                // Assigning null only stops the current coroutine.
                if (value == null)
                {
                    return;
                }

                StartCoroutine(projectileProcess = value);
            }
        }

        /// <summary>
        /// Returns true if the  emitter point and direction hit something, otherwise false.
        /// </summary>
        protected bool RaycastHit
        {
            // Each read casts a new ray and overwrites hit as a side effect.
            get { return Physics.Raycast(emitterPoint.position, emitterDirection.forward, out hit, MaxRayDistance); }
        }

        protected void OnDisable()
        {
            // Clears the flag and the coroutine, so enabling again starts from an idle state.
            lockContinuousFire = false;
            ProjectileProcess = null;
        }

        /// <summary>
        /// Fires the ray projectile.
        /// </summary>
        /// <remarks>
        /// Override if you want to add different variants of this method.
        /// </remarks>
        protected virtual void FireRayProjectile()
        {
            if (muzzleFlash != null)
            {
                muzzleFlash.Spawn(emitterPoint.position, emitterPoint.rotation);
            }

            // lineRenderer is only fetched in Awake when useLineRenderer was true then.
            if (useLineRenderer)
            {
                if (lineRenderer == null)
                {
                    return;
                }

                lineRenderer.SetPosition(0, emitterPoint.position);
                // The line is always drawn at full MaxRayDistance, whether or not the ray hits.
                lineRenderer.SetPosition(1, emitterPoint.position + emitterDirection.forward*MaxRayDistance);
                lineRenderer.enabled = true;
                // The duration is in milliseconds, e.g. 50 gives 0.05 s; Invoke finds the method
                // by name, so renaming InvokeLineRenderer breaks it without a compile error.
                Invoke("InvokeLineRenderer", lineRenderDuration/1000f);
            }

            if (!RaycastHit)
            {
                return;
            }

            if (hit.collider == null)
            {
                return;
            }

            var objectsHealth = hit.collider.GetComponent<ObjectHealth>();

            if (objectsHealth != null)
            {
                // No lower bound is applied here; ObjectHealth receives whatever the subtraction
                // gives.
                objectsHealth.Health -= Damage;
            }

            if (hitImpact != null)
            {
                // Spawned with identity rotation, not aligned to the hit normal.
                hitImpact.Spawn(hit.point, Quaternion.identity);
            }
        }

        protected void InvokeLineRenderer()
        {
            if (lineRenderer != null)
            {
                lineRenderer.enabled = false;
            }
        }

        /// <summary>
        /// Continuously calls the FireRayProjectile while lockContinuousFire is true.
        /// </summary>
        /// <remarks>
        /// Override this method to change the processing time a projectile is fired.
        /// </remarks>
        protected virtual IEnumerator ContinuousRayProjectile()
        {
            while (lockContinuousFire)
            {
                FireRayProjectile();


                // The wait follows the Chronos timeline's time scale; timeline is null when the
                // root object has no Timeline.
                yield return timeline.WaitForSeconds(FireRate);
            }
        }

        /// <summary>
        /// Increments the stop of a ray projectile.
        /// </summary>
        protected virtual IEnumerator StopRayProjectile()
        {
            yield return null;
        }

        private void Awake()
        {
            // The timeline is taken from the root object, not from this object.
            timeline = gameObject.transform.root.gameObject.GetComponent<Chronos.Timeline>();

            if (!useLineRenderer)
            {
                return;
            }

            // Replaces any inspector value with this object's own transform.
            lineRenderDirection = GetComponent<Transform>();
            lineRenderer = GetComponent<LineRenderer>();

            if (lineRenderer == null ||
                emitterPoint == null)
            {
                return;
            }

            // Only the start point is set here; the line stays hidden until the first shot.
            lineRenderer.SetPosition(0, emitterPoint.position);
            lineRenderer.alignment = LineAlignment.TransformZ;
            lineRenderer.enabled = false;
        }

        private void Update()
        {
            // The line is refreshed only during continuous fire, so it follows the emitter as it
            // moves.
            if (!lockContinuousFire)
            {
                return;
            }

            if (useLineRenderer)
            {
                if (lineRenderer == null)
                {
                    return;
                }

                lineRenderer.SetPosition(0, emitterPoint.position);
                lineRenderer.SetPosition(1, emitterPoint.position + emitterDirection.forward*MaxRayDistance);
            }
        }

        /// <summary>
        /// The origin from where the projectile begins.
        /// </summary>
        [SerializeField] [UsedImplicitlyAttribute] private Transform emitterPoint;

        /// <summary>
        /// The direction in which the projectile will fire.
        /// </summary>
        [SerializeField] [UsedImplicitlyAttribute] private Transform emitterDirection;

        /// <summary>
        /// The particle effect started on this object when a projectile is fired.
        /// </summary>
        [SerializeField] [UsedImplicitlyAttribute] private Pool muzzleFlash;

        /// <summary>
        /// The particle effect started on this object when a projectile collides with an object.
        /// </summary>
        [SerializeField] [UsedImplicitlyAttribute] private Pool hitImpact;

        /// <summary>
        /// Use line renderer when true.
        /// </summary>
        [Header("Line Renderer Settings")]
        [SerializeField]
        [UsedImplicitlyAttribute]
        private bool useLineRenderer;

        /// <summary>
        /// Controls the the direction of the line renderer in this scene's scope. Same as the emitter direction.
        /// </summary>
        [SerializeField] [UsedImplicitlyAttribute] private Transform lineRenderDirection;

        /// <summary>
        /// The amount of time in milliseconds to emulate and show the line renderer.
        /// </summary>
        [SerializeField] [UsedImplicitlyAttribute] private float lineRenderDuration;

        private LineRenderer lineRenderer;

        /// <summary>
        /// Allows an ray based projectile to continuously emit.
        /// </summary>
        private bool lockContinuousFire;

        /// <summary>
        /// The object that the ray based projectile collides with.
        /// </summary>
        private RaycastHit hit;

        /// <summary>
        /// Continuous projectile process.
        /// </summary>
        private IEnumerator projectileProcess;

        /// <summary>
        /// Chronos Time controller.
        /// </summary>
        private Chronos.Timeline timeline;
    }
}
