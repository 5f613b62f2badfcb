using System.Collections;
using LannoLor.Application.Pools;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;

namespace LannoLor.Application.Game
{
    /// <summary>
    /// Creates and launches physical projectiles and provides muzzle flash effects if available.
    /// </summary>
    /// >Can shoot stationary or continuous fire.
    public class PhysicalProjectileEmitter : MonoBehaviour
    {
        /// <summary>
        /// Gets or sets the continuous firing speed in seconds.
        /// </summary>
        public float FireRate = 1f;

        /// <summary>
        /// Maximum distance a projectile can travel.
        /// </summary>
        /// <remarks>
        /// This is based on a ray cast. This needs to be determined so that the final travel distance can be determined.
        /// </remarks>
        public float MaxPhysicalDistance = 1000f;

        /// <summary>
        /// Launch one projectile.
        /// </summary>
        public void SingleShot()
        {
            FirePhysicalProjectile();
        }

        /// <summary>
        /// Launch a continuous fire of projectiles.
        /// </summary>
        public void ContinuousFiring()
        {
            // Ignores repeated calls while firing, so a second firing loop is never started.
            if (lockContinuousFire)
            {
                return;
            }

            // Unity cannot start a coroutine on an inactive object, so the call is skipped.
            if (!gameObject.activeInHierarchy)
            {
                return;
            }

            lockContinuousFire = true;
            ProjectileProcess = ContinuousPhysicalProjectile();
        }

        /// <summary>
        /// Stop a continuous fire of projectiles if its currently being launched.
        /// </summary>
        public void StopContinuousFiring()
        {
            if (!gameObject.activeInHierarchy)
            {
                return;
            }

            // Clearing the flag ends the loop at its next check. The setter then stops it at once
            // and starts the end state.
            lockContinuousFire = false;
            ProjectileProcess = StopPhysicalProjectile();
        }

        /// <summary>
        /// Sets the Projectile process and ends the former projectile process.
        /// </summary>
        private IEnumerator ProjectileProcess
        {
            set
            {
                // Only one coroutine runs at a time: any previous one is stopped before a new one
                // starts.
                if (projectileProcess != null)
                {
                    StopCoroutine(projectileProcess);
                    projectileProcess = null;
                }

                // Assigning null only stops the current process.
                if (value == null)
                {
                    return;
                }

                // The reference is kept so the coroutine can be stopped later.
                StartCoroutine(projectileProcess = value);
            }
        }

        /// <summary>
        /// Fire one projectile.
        /// </summary>
        /// <remarks>
        /// This method should be overriden and add additional methods if desired.
        /// </remarks>
        protected virtual void FirePhysicalProjectile()
        {
            // Both pools are optional, but emitterPoint must be set whenever either pool is.
            // enemyFireSingle fires only when a projectile is spawned.
            if (muzzleFlash != null)
            {
                muzzleFlash.Spawn(emitterPoint.position, emitterPoint.rotation);
            }

            if (physicalProjectPool != null)
            {
                physicalProjectPool.Spawn(emitterPoint.position, emitterPoint.rotation);

                enemyFireSingle.Invoke();
            }
        }

        protected void OnDisable()
        {
            // Unity stops coroutines when the object is disabled. Resetting the flag lets
            // ContinuousFiring start again after re-enabling.
            lockContinuousFire = false;
            ProjectileProcess = null;
        }

        /// <summary>
        /// Fire projectiles while locked.
        /// </summary>
        /// <remarks>
        /// This controls the pace in which FirePhysicalProjectile is called which can
        /// be overriden as well.
        /// </remarks>
        protected virtual IEnumerator ContinuousPhysicalProjectile()
        {
            // The loop fires before it waits, so the first shot is immediate. It is rechecked
            // after each wait.
            while (lockContinuousFire)
            {
                FirePhysicalProjectile();


                // The wait goes through the Chronos timeline, so the firing pace follows that
                // timeline's time scale.
                yield return timeline.WaitForSeconds(FireRate);
            }
        }

        /// <summary>
        /// Stop the firing of continuous projectiles on the set fire rate, instead
        /// focus on running an end state.
        /// </summary>
        /// <remarks>
        /// This method should be overriden and add additional methods if desired.
        /// </remarks>
        protected virtual IEnumerator StopPhysicalProjectile()
        {
            // By default the end state waits one frame and then finishes.
            yield return null;
        }

        /// <summary>
        /// Gets the Chronos timeline from the root game object. Its WaitForSeconds can be used to pause
        /// an IEnumerator.
        /// </summary>
        private void Awake()
        {
            // The root object must have a Chronos Timeline. Without one, timeline is null and
            // continuous firing fails at its first wait.
            timeline = gameObject.transform.root.gameObject.GetComponent<Chronos.Timeline>();
        }

        /// <summary>
        /// Fired when the projectile is fired once.
        /// </summary>
        [SerializeField] private UnityEvent enemyFireSingle;

        /// <summary>
        /// The origin point from where projectiles are fired.
        /// </summary>
        [SerializeField] [UsedImplicitlyAttribute] private Transform emitterPoint;

        /// <summary>
        /// Sets the ParticlePosition with the pool.
        /// </summary>
        [SerializeField] [UsedImplicitlyAttribute] private Pool muzzleFlash;

        /// <summary>
        /// Sets the ParticlePosition with the pool.
        /// </summary>
        [SerializeField] [UsedImplicitlyAttribute] private Pool physicalProjectPool;

        /// <summary>
        /// Allow continuous fire when true.
        /// </summary>
        private bool lockContinuousFire;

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
