/*
 * Input module for one gaze pointer. Each Process resets the ReticleEventData against the main
 * camera, or else the first camera. It then pushes the target's dwell and auto-trigger settings to
 * registered reticles, selects the target, sends enter and exit events, and reports the target.
 * When a registered reticle's DwellComplete fires, the module sends a pointer click to the current
 * target. Start must run before Process, because reticleEventData is created there.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace LannoLor.Application.Input.ReticleSystem
{
    public class ReticleInputModule : BaseInputModule
    {
        /// <summary>
        /// Overwritten by each reticle that registers, so the last one to register sets the limit.
        /// </summary>
        private float maxRaycastDistance = 500;
        
        private GameObject currentTarget;
        
        private ReticleEventData reticleEventData;
        
        private EventSystem currentEventSystem;

        /// <summary>
        /// No-op default delegates allow invoking without a null check.
        /// </summary>
        public event Action<GameObject, ReticleEventData> OnTargetUpdated = delegate { };

        private Action<float> updateReticleDwellTime = delegate { };
        private Action<bool, float> updateReticleAutoTriggerTime = delegate { };

        public ReticleInputModule()
        {
            
        }

        public float MaxRaycastDistance => maxRaycastDistance;

        public void InitializeReticle(Reticle reticle, Action<GameObject, ReticleEventData> onTargetUpdated, Action<float> updateDwellTime, Action<bool, float> updateResetDelay)
        {
            OnTargetUpdated += onTargetUpdated;
            updateReticleDwellTime += updateDwellTime;
            updateReticleAutoTriggerTime += updateResetDelay;

            reticle.DwellComplete.AddListener(OnDwellComplete);

            maxRaycastDistance = reticle.MaxRaycastDistance;
        }

        public void UnInitializeReticle(Reticle reticle, Action<GameObject, ReticleEventData> onTargetUpdated, Action<float> updateDwellTime, Action<bool, float> updateResetDelay)
        {
            OnTargetUpdated -= onTargetUpdated;
            updateReticleDwellTime -= updateDwellTime;
            updateReticleAutoTriggerTime -= updateResetDelay;

            reticle.DwellComplete.RemoveListener(OnDwellComplete);
        }

        public override void Process()
        {
            ResetPointerData();
            
            currentTarget = reticleEventData.CurrentTarget;
            
            if (currentTarget != null) 
            {
                // The dwell time is pushed only when the target defines one; otherwise the reticle
                // keeps its current value.
                if (HasCustomDwellTime(currentTarget, out var dwellTime)) updateReticleDwellTime(dwellTime);

                // Always pushed: a target without ICustomAutoTrigger sends (false, 0), which turns
                // auto-trigger off.
                updateReticleAutoTriggerTime(HasCustomDwellResetTime(currentTarget, out var resetDelay), resetDelay);
            }

            // Passing null clears the selection when nothing is hit.
            eventSystem.SetSelectedGameObject(currentTarget, reticleEventData);
            
            HandlePointerExitAndEnter(reticleEventData, currentTarget);
            
            OnTargetUpdated(currentTarget, reticleEventData);
        }

        protected override void Start()
        {
            base.Start();
            
            currentEventSystem = EventSystem.current;
            
            reticleEventData = new ReticleEventData(this, currentEventSystem);
        }

        /// <summary>
        /// Outputs 0 and returns false when the target has no such interface.
        /// </summary>
        private static bool HasCustomDwellTime(GameObject target, out float customDwellTime)
        {
            var customDwellTimeInterface = target.GetInterface<ICustomDwellTime>();

            customDwellTime = customDwellTimeInterface?.CustomDwellTime ?? 0f;

            return customDwellTimeInterface != null;
        }
        
        private static bool HasCustomDwellResetTime(GameObject target, out float resetDelay)
        {
            var customDwellResetTimeInterface = target.GetInterface<ICustomAutoTrigger>();

            resetDelay = customDwellResetTimeInterface?.ResetDelay ?? 0f;

            return customDwellResetTimeInterface != null;
        }

        /// <summary>
        /// The click goes to the target found by the latest Process.
        /// </summary>
        private void OnDwellComplete()
        {
            if (currentTarget != null) ExecuteEvents.Execute(currentTarget, reticleEventData, ExecuteEvents.pointerClickHandler);
        }

        private void ResetPointerData()
        {
            // Prefers Camera.main, then the first active camera, then null.
            reticleEventData.Reset(Camera.main != null ? Camera.main : Camera.allCamerasCount > 0 ? Camera.allCameras[0] : null);
        }
    }
}
