/*
 * Extends the transition menu so a reticle exists only while the menu may transition out. Turning
 * CanTransitionOut on instantiates the reticle prefab and wires it to the reticle camera and the
 * application's input module, unless GoingHome is set. Turning it off, or starting the transition
 * out, destroys it. PlayerSpace is pointed at the reticle camera on Awake and on every change of
 * Showing.
 */
using JetBrains.Annotations;

using UnityEngine;

namespace LannoLor.Application.UI
{
    public class TransitionMenuWithInput : TransitionMenu
    {
        [SerializeField]
#pragma warning disable 0414
        [JetBrains.Annotations.UsedImplicitly]
        private Input.ReticleSystem.Reticle reticlePrefab = default;
#pragma warning restore 0414

        [SerializeField]
#pragma warning disable 0414
        [JetBrains.Annotations.UsedImplicitly]
        private Camera reticleCamera = default;
#pragma warning restore 0414

        [SerializeField]
#pragma warning disable 0414
        [JetBrains.Annotations.UsedImplicitly]
        private PlayerSpace playerSpace = default;
#pragma warning restore 0414

        /// <summary>
        /// When true at the moment transition-out is allowed, no reticle is created.
        /// </summary>
        protected bool GoingHome;

        public Input.ReticleSystem.Reticle Reticle { get; private set; }

        protected virtual bool ButtonsAllowed { get; set; }

        protected override bool CanTransitionOut
        {
            set
            {
                // Repeated sets are no-ops, so a second true does not create another reticle.
                if (CanTransitionOut == value)
                    return;

                base.CanTransitionOut = value;

                if (value)
                {
                    if (GoingHome)
                        return;


                    // Created beside the menu under its parent, then the Reticle component is
                    // taken from the copy.
                    Reticle = Instantiate(reticlePrefab.gameObject, transform.parent).GetComponent<Input.ReticleSystem.Reticle>();

                    Reticle.TargetCamera = ReticleCamera;

                    Reticle.ReticleInputModule = ApplicationManager.ReticleInputModule;
                }
                else
                {
                    DestroyReticle();
                }
            }
        }

        protected override bool Showing
        {
            set
            {
                if (Showing == value)
                    return;

                base.Showing = value;

                // Re-assigning the camera makes PlayerSpace snap to its position again.
                playerSpace.TargetCamera = reticleCamera;
            }
        }

        protected Camera ReticleCamera => reticleCamera;

        protected override void Awake()
        {
            base.Awake();

            playerSpace.TargetCamera = ReticleCamera;
        }

        protected override void SendStartedTransitionOut()
        {
            // Destroyed before the base fires the callback, so the callback already sees Reticle
            // as null.
            DestroyReticle();

            base.SendStartedTransitionOut();
        }

        private void DestroyReticle()
        {
            // Does nothing when no reticle exists, so both removal paths can call it.
            if (Reticle == null)
                return;

            Destroy(Reticle.gameObject);

            Reticle = null;
        }
    }
}
