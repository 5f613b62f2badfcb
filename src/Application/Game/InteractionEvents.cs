using JetBrains.Annotations;
using UnityEngine;

namespace LannoLor.Application.Game
{
    /// <summary>
    /// Trigger collision effects from Unity events defined in the inspector.
    /// </summary>
    /// >Example:
    /// >Unity event "onCollisionEnter" called when the collider with this script has the method OnCollisionEnter triggered.
    //  >Unity event "onCollisionExit" called when the collider with this script has the method OnCollisionExit triggered.
    [RequireComponent(typeof (Collider))]
    public class InteractionEvents : MonoBehaviour
    {
        /// <summary>
        /// Called when the collider on this object detects OnCollisionEnter.
        /// </summary>
        public UnityEventCollision OnCollisionEnterEvent
        {
            // Listeners can be added at runtime through these getters. There are no setters, so
            // the event instances stay fixed.
            get { return onCollisionEnterEvent; }
        }

        /// <summary>
        /// Called when the collider on this object detects OnCollisionStay.
        /// </summary>
        public UnityEventCollision OnCollisionStayEvent
        {
            get { return onCollisionStayEvent; }
        }

        /// <summary>
        /// Called when the collider on this object detects OnCollisionExit.
        /// </summary>
        public UnityEventCollision OnCollisionExitEvent
        {
            get { return onCollisionExitEvent; }
        }

        /// <summary>
        /// Called when the collider on this object detects OnTriggerEnter.
        /// </summary>
        public UnityEventCollider OnTriggerEnterEvent
        {
            get { return onTriggerEnterEvent; }
        }

        /// <summary>
        /// Called when the collider on this object detects OnTriggerStay.
        /// </summary>
        public UnityEventCollider OnTriggerStayEvent
        {
            get { return onTriggerStayEvent; }
        }

        /// <summary>
        /// Called when the collider on this object detects OnTriggerExit.
        /// </summary>
        public UnityEventCollider OnTriggerExitEvent
        {
            get { return onTriggerExitEvent; }
        }

        /// <summary>
        /// Unity calls these message methods by name, so renaming them silently stops the events.
        /// The collision messages need a non-trigger collider and a Rigidbody on one of the two
        /// objects.
        /// </summary>
        private void OnCollisionEnter(Collision collision)
        {
            OnCollisionEnterEvent.Invoke(collision);
        }

        private void OnCollisionStay(Collision collision)
        {
            OnCollisionStayEvent.Invoke(collision);
        }

        private void OnCollisionExit(Collision collision)
        {
            OnCollisionExitEvent.Invoke(collision);
        }

        /// <summary>
        /// The trigger messages fire only when one of the colliders is marked as a trigger.
        /// </summary>
        private void OnTriggerEnter(Collider inboundCollider)
        {
            OnTriggerEnterEvent.Invoke(inboundCollider);
        }

        private void OnTriggerStay(Collider inboundCollider)
        {
            OnTriggerStayEvent.Invoke(inboundCollider);
        }

        private void OnTriggerExit(Collider inboundCollider)
        {
            OnTriggerExitEvent.Invoke(inboundCollider);
        }


        /// <summary>
        /// Serialized so that listeners set in the inspector persist. The initializers give
        /// non-null events when the component is added from code.
        /// </summary>
        [SerializeField] [UsedImplicitlyAttribute] private UnityEventCollision onCollisionEnterEvent =
            new UnityEventCollision();

        [SerializeField] [UsedImplicitlyAttribute] private UnityEventCollision onCollisionStayEvent =
            new UnityEventCollision();

        [SerializeField] [UsedImplicitlyAttribute] private UnityEventCollision onCollisionExitEvent =
            new UnityEventCollision();

        [SerializeField] [UsedImplicitlyAttribute] private UnityEventCollider onTriggerEnterEvent =
            new UnityEventCollider();

        [SerializeField] [UsedImplicitlyAttribute] private UnityEventCollider onTriggerStayEvent =
            new UnityEventCollider();

        [SerializeField] [UsedImplicitlyAttribute] private UnityEventCollider onTriggerExitEvent =
            new UnityEventCollider();
    }
}
