/*
 * Base for menus whose appearance and disappearance are coordinated through one-shot callbacks. A
 * caller first calls TransitionIn, which records the application manager and the finished-in
 * callback and sets Showing. Later AllowTransitionOut stores the started-out and finished-out
 * callbacks and sets CanTransitionOut. Subclasses report progress through the Send methods, each
 * firing its stored callback once and clearing it, or logging an error when nothing is pending.
 */
using System;

using UnityEngine;

namespace LannoLor.Application.UI
{
    public class TransitionMenu : MonoBehaviour
    {
        /// <summary>
        /// Each callback is non-null only while its report is pending; the Waiting properties read
        /// exactly that.
        /// </summary>
        private Action finishedTransitionIn;
        private Action startedTransitionOut;
        private Action finishedTransitionOut;

        /// <summary>
        /// Null until TransitionIn runs, so TransitionGameObject cannot be used before then.
        /// </summary>
        protected ApplicationManager ApplicationManager { get; private set; }

        /// <summary>
        /// Virtual so subclasses can react in their setters; TransitionMenuWithInput does.
        /// </summary>
        protected virtual bool Showing { get; set; }

        protected virtual bool CanTransitionOut { get; set; }

        protected GameObject TransitionGameObject
        {
            // Goes through UIManager, whose setter destroys the previous object and moves the new
            // one into the application manager scene.
            get => ApplicationManager.UIManager.TransitionGameObject;
            set => ApplicationManager.UIManager.TransitionGameObject = value;
        }

        protected bool WaitingToTransitionIn => finishedTransitionIn != null;
        protected bool WaitingToStartTransitionOut => startedTransitionOut != null;
        protected bool WaitingToFinishTransitionOut => finishedTransitionOut != null;

        protected void SendFinishedTransitionIn()
        {
            if (!WaitingToTransitionIn)
            {
                Debug.LogError("Already reported finishedOpening");
                
                return;
            }

            var action = finishedTransitionIn;

            // Cleared before invoking, so a callback that reports again sees nothing pending and
            // only logs instead of firing twice.
            finishedTransitionIn = null;

            action();
        }

        protected virtual void SendStartedTransitionOut()
        {
            if (!WaitingToStartTransitionOut)
            {
                Debug.LogError("Already reported willBeginTurningOff");
                
                return;
            }

            var action = startedTransitionOut;

            startedTransitionOut = null;

            action();
        }

        protected void SendFinishedTransitionOut()
        {
            if (!WaitingToFinishTransitionOut)
            {
                Debug.LogError("Already reported finishedClosing");

                return;
            }

            var action = finishedTransitionOut;

            finishedTransitionOut = null;

            action();
        }

        #region Monobehaviour Methods

        /// <summary>
        /// Empty so subclasses can always call base.Awake.
        /// </summary>
        protected virtual void Awake()
        {
        }

        #endregion

        internal void TransitionIn(ApplicationManager applicationManager, Action finishedTransitionInAction)
        {
            // Assigned before the Showing check, so even a rejected call replaces the manager.
            ApplicationManager = applicationManager;

            if (Showing)
            {
                Debug.LogError("The TransitionMenu is already Showing.");

                return;
            }

            // Stored before Showing is set, so an overriding setter already sees
            // WaitingToTransitionIn as true.
            finishedTransitionIn = finishedTransitionInAction;

            Showing = true;
        }

        /// <summary>
        /// Needs TransitionIn first; a repeat call while CanTransitionOut is true logs and keeps
        /// the first callbacks.
        /// </summary>
        internal void AllowTransitionOut(Action startedTransitionOutAction, Action finishedTransitionOutAction)
        {
            if (!Showing)
            {
                Debug.LogError("The TransitionMenu is not Showing yet.");

                return;
            }

            if (CanTransitionOut)
            {
                Debug.LogError("The TransitionMenu has already been told it can transition out.");

                return;
            }

            // Stored before CanTransitionOut flips, so overriding setters see the pending
            // callbacks.
            startedTransitionOut = startedTransitionOutAction;
            finishedTransitionOut = finishedTransitionOutAction;

            CanTransitionOut = true;
        }
    }
}
