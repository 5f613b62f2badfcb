using UnityEngine;

namespace LannoLor.Application.Game
{
    /// <summary>
    /// Changes the assigned rigidbody's velocity to emulate a projectile's flight path.
    /// </summary>
    [RequireComponent(typeof (Rigidbody))]
    public sealed class PhysicalProjectile : MonoBehaviour
    {
        /// <summary>
        /// Change in thrust.
        /// </summary>
        public float ChangeInThrust;

        /// <summary>
        /// The maximum value to accept.
        /// </summary>
        public float MaxThrust;

        /// <summary>
        /// Weather the velocity can change from the original rigidbody inspector assigned.
        /// </summary>
        public bool ChangeVelocityIsActive;

        /// <summary>
        /// Gets or sets the thrust or velocity of the projectile.
        /// </summary>
        public float Thrust
        {
            get { return thrust; }
            // Clamped to 0..MaxThrust; with MaxThrust left at 0, Thrust set through here is always
            // 0.
            set { thrust = Mathf.Clamp(value, 0, MaxThrust); }
        }

        /// <summary>
        /// Gets the assigned rigidbody.
        /// </summary>
        private void Awake()
        {
            rigidBody = GetComponent<Rigidbody>();
        }

        /// <summary>
        /// The thrust added based on the rigidbody settings and this settings.
        /// </summary>
        private void FixedUpdate()
        {
            if (ChangeVelocityIsActive)
            {
                // Grows by ChangeInThrust every physics step until it hits the clamp.
                Thrust += ChangeInThrust;
            }

            // VelocityChange ignores mass and adds only the missing forward speed, e.g. Thrust 10
            // with forward speed 4 adds 6; sideways velocity is kept.
            rigidBody.AddForce(transform.forward*(Thrust - Vector3.Dot(rigidBody.velocity, transform.forward)), ForceMode.VelocityChange);
        }


        /// <summary>
        /// An inspector value bypasses the clamp and is used as is until Thrust is first set.
        /// </summary>
        [SerializeField] private float thrust;
        private Rigidbody rigidBody;
    }
}
