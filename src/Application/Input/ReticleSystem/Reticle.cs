/*
 * Gaze reticle that registers callbacks with a ReticleInputModule and switches between Idle and
 * Dwell as the module reports the object under the view center. Entering Dwell runs a coroutine
 * that fills an Image's fillAmount to 1 over the dwell time and then invokes DwellComplete; the
 * module listens to that event to send a click to the target. Going Idle stops the fill and either
 * drains it at decayRate or clears it. Each frame the transform is placed at the camera's view
 * center and scaled by its distance: the hit distance while dwelling, defaultDistance while idle.
 * Registration happens in Start, or in OnEnable when re-enabled, and is undone in OnDisable.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace LannoLor.Application.Input.ReticleSystem
{
    public class Reticle : MonoBehaviour
    {
        /// <summary>
        /// Dwell time in seconds. It is restored into currentDwellTime each time the reticle goes
        /// Idle.
        /// </summary>
        [SerializeField][UsedImplicitly] private float defaultDwellTime = 0.5f;
        /// <summary>
        /// Copied into the module on registration; ReticleEventData ignores hits farther than this.
        /// </summary>
        [SerializeField][UsedImplicitly] private float maxRaycastDistance = 500f;
        /// <summary>
        /// When false, Update leaves the transform untouched.
        /// </summary>
        [SerializeField][UsedImplicitly] private bool transformReticle = true;
        /// <summary>
        /// Distance in front of the camera while idle, and the scale factor applied in that case.
        /// </summary>
        [SerializeField][UsedImplicitly] private float defaultDistance;
        [SerializeField][UsedImplicitly] private Image imageComponent;
        /// <summary>
        /// Seconds needed to drain a full fill, because StartDecay is given 1/decayRate per second:
        /// 0.5 gives a rate of 2 per second. A value of zero or less clears the fill at once.
        /// </summary>
        [SerializeField][UsedImplicitly] private float decayRate;

        [SerializeField][UsedImplicitly] private UnityEvent dwellComplete = new UnityEvent();

        [SerializeField][UsedImplicitly] private ReticleStateEvent stateUpdated = new ReticleStateEvent();
        
        /// <summary>
        /// Starts UnInitialized; Awake moves it to Idle.
        /// </summary>
        private State currentState = State.UnInitialized;
        
        /// <summary>
        /// Overwritten by the module only for targets that define a custom dwell time, and reset to
        /// defaultDwellTime in SetIdle.
        /// </summary>
        private float currentDwellTime;
        /// <summary>
        /// Both values are pushed by the module on every Process that has a target.
        /// </summary>
        private float autoTriggerDelay;
        
        /// <summary>
        /// Kept so that state changes can stop a running fill or decay.
        /// </summary>
        private Coroutine currentDwellProcess;
        private Coroutine decayProcess;
        
        private Vector3 originalLocalScale;
        
        private bool autoTriggerActive;
        
        private Camera targetCamera;
        
        private bool initialized;
        
        private ReticleEventData lastReticleEventData;
      
        /// <summary>
        /// If this is still null when Initialized changes, only a warning is logged, but the flag
        /// still flips. The reticle then gets no targets until it is disabled and enabled again.
        /// </summary>
        public ReticleInputModule ReticleInputModule;

        public Reticle()
        {
            
        }

        /// <summary>
        /// The setter ignores repeated values, so OnStateUpdated and the StateUpdated listeners run
        /// only on real transitions.
        /// </summary>
        public State CurrentState 
        { 
            get => currentState;
            private set
            {
                if (currentState == value) return;

                currentState = value;

                OnStateUpdated();
            }
        }

        public GameObject Target { get; private set; }

        public GameObject PreviousTarget { get; private set; }

        public float MaxRaycastDistance => maxRaycastDistance;

        public ReticleStateEvent StateUpdated => stateUpdated;

        public UnityEvent DwellComplete => dwellComplete;

        /// <summary>
        /// Assigning a non-null camera immediately snaps the reticle to its idle pose.
        /// </summary>
        public Camera TargetCamera
        {
            set
            {
                targetCamera = value;

                if (targetCamera != null) UpdateTransformIdle();
            }

            get => targetCamera;
        }

        /// <summary>
        /// Changing the flag registers or unregisters the three callbacks and the DwellComplete
        /// listener with the module.
        /// </summary>
        private bool Initialized
        {
            get => initialized;
            set
            {
                if (initialized == value) return;

                initialized = value;

                if (ReticleInputModule == null)
                {
                    Debug.LogWarning("The ReticleInputModule was null");
                    return;
                }

                if (value) ReticleInputModule.InitializeReticle(this, OnTargetUpdated, UpdateDwellTime, UpdateResetDelay);
                else ReticleInputModule.UnInitializeReticle(this, OnTargetUpdated, UpdateDwellTime, UpdateResetDelay);
            }
        }

        private void UpdateDwellTime(float inboundDwellTime) => currentDwellTime = inboundDwellTime;

        private void UpdateResetDelay(bool inboundAutoTriggerActive, float inboundResetDelay)
        {
            autoTriggerActive = inboundAutoTriggerActive;
            autoTriggerDelay = inboundResetDelay;
        }

        /// <summary>
        /// The scale is captured before any distance scaling, so later scaling always multiplies
        /// the original size. Setting Idle here runs SetIdle, which needs imageComponent to be
        /// assigned.
        /// </summary>
        private void Awake()
        {
            originalLocalScale = transform.localScale;
            
            CurrentState = State.Idle;
        }

        /// <summary>
        /// Registration normally happens in OnEnable if the module is set by then, which makes this
        /// a no-op. Otherwise it registers here.
        /// </summary>
        private void Start() => Initialized = true;

        /// <summary>
        /// On re-enable after OnDisable, this registers again. On the first enable it runs before
        /// Start.
        /// </summary>
        private void OnEnable()
        {
            if (Initialized || ReticleInputModule == null) return;
            
            Initialized = true;
        }

        /// <summary>
        /// A null target, or one with no event handlers, means Idle. A new target while already
        /// dwelling restarts the fill directly, because the state setter would ignore Dwell to
        /// Dwell. Otherwise the state becomes Dwell, which on the same target is a no-op, so the
        /// fill continues.
        /// </summary>
        private void OnTargetUpdated(GameObject inboundTarget, ReticleEventData inboundPointerEventData)
        {
            Target = inboundTarget;

            lastReticleEventData = inboundPointerEventData;
            
            if (Target == null || !lastReticleEventData.HasEvents) CurrentState = State.Idle;
            else if (CurrentState == State.Dwell && Target != PreviousTarget) StartDwell();
            else CurrentState = State.Dwell;

            // Repositions the reticle at once instead of waiting for Unity's next frame call.
            Update();
        }

        private void Update()
        {
            if (!transformReticle) return;
            
            if (CurrentState == State.Dwell) UpdateTransformDwell();

            if (CurrentState == State.Idle) UpdateTransformIdle();
        }

        /// <summary>
        /// Applies the side effect for the new state, then notifies listeners. Values outside the
        /// enum throw.
        /// </summary>
        private void OnStateUpdated()
        {
            switch (currentState)
            {
                case State.UnInitialized: break;

                case State.Idle:
                    SetIdle();
                    break;
                
                case State.Dwell:
                    StartDwell();
                    break;
                
                default: throw new ArgumentOutOfRangeException();
            }

            StateUpdated.Invoke(currentState);
        }

        /// <summary>
        /// Prefers the event camera and the hit distance. Without one, it falls back to
        /// TargetCamera or Camera.main at defaultDistance. The scale uses the hit distance in both
        /// branches.
        /// </summary>
        private void UpdateTransformDwell()
        {
            if (lastReticleEventData == null)
            {
                Debug.LogError("Invalid lastReticleEventData");
                return;
            }
            
            if (lastReticleEventData.ReticleCamera != null)
            {
                transform.position = GetReticlePosition(lastReticleEventData.ReticleCamera, lastReticleEventData.pointerCurrentRaycast.distance);
                transform.rotation = lastReticleEventData.ReticleCamera.transform.rotation;
            }
            else if (TargetCamera != null || (TargetCamera = Camera.main) != null)
            {
                transform.position = GetReticlePosition(TargetCamera, defaultDistance);
                transform.rotation = TargetCamera.transform.rotation;   
            }

            transform.localScale = originalLocalScale * lastReticleEventData.pointerCurrentRaycast.distance;
        }

        private void UpdateTransformIdle()
        {
            // Caches Camera.main on first use; with no camera, nothing moves.
            if (TargetCamera == null && (TargetCamera = Camera.main) == null) return;
            
            transform.position = GetReticlePosition(TargetCamera, defaultDistance);
            transform.rotation = TargetCamera.transform.rotation;
            // For example, an original scale of 0.01 and a defaultDistance of 2 give a scale of
            // 0.02.
            transform.localScale = originalLocalScale * defaultDistance;
        }

        /// <summary>
        /// Cancels any pending auto-trigger restart, stops the fill, restores the default dwell
        /// time, then drains or clears the image.
        /// </summary>
        private void SetIdle()
        {
            CancelInvoke(nameof(StartDwell));

            if (currentDwellProcess != null)
            {
                StopCoroutine(currentDwellProcess);
                currentDwellProcess = null;
            }

            currentDwellTime = defaultDwellTime;

            if (decayRate > 0 && imageComponent.fillAmount > 0) StartDecay(1f / decayRate);
            else imageComponent.fillAmount = 0f;
        }

        /// <summary>
        /// Used for a new dwell, for a retarget, and for auto-trigger repeats scheduled with
        /// Invoke. Any running fill and decay are stopped first.
        /// </summary>
        private void StartDwell()
        {
            CancelInvoke(nameof(StartDwell));

            if (currentDwellProcess != null) StopCoroutine(currentDwellProcess);

            if (decayProcess != null)
            {
                StopCoroutine(decayProcess);
                decayProcess = null;
            }

            if (Target == null)
            {
                imageComponent.fillAmount = 0;
                return;
            }

            // The fill restarts from 0 for a new target, or for each auto-trigger repeat.
            // Returning to the same target otherwise resumes from whatever a partial decay left.
            if (Target != PreviousTarget) { imageComponent.fillAmount = 0; PreviousTarget = Target; }
            else if (autoTriggerActive) imageComponent.fillAmount = 0;

            currentDwellProcess = StartCoroutine(ProcessDwell(currentDwellTime));
        }

        private void StartDecay(float decayDelta) => decayProcess = StartCoroutine(ProcessDecay(decayDelta));

        /// <summary>
        /// Fills at 1/dwellTime per second: a 0.5 s dwell gives 2 per second, about 30 frames at 60
        /// fps. Alpha is fill plus 0.2, so the empty ring shows at 0.2 and is fully opaque from a
        /// fill of 0.8. A dwell time of zero or less fills at once.
        /// </summary>
        private System.Collections.IEnumerator ProcessDwell(float dwellTime)
        {
            if (dwellTime > 0)
            {
                var delayDelta = 1f / dwellTime;

                while (imageComponent.fillAmount < 1f)
                {
                    imageComponent.fillAmount += delayDelta * UnityEngine.Time.deltaTime;
                    
                    imageComponent.color = new Color(imageComponent.color.r, imageComponent.color.g, imageComponent.color.b, imageComponent.fillAmount + 0.2f);

                    yield return null;
                }
            }
            else
            {
                imageComponent.fillAmount = 1; imageComponent.color = new Color(imageComponent.color.r, imageComponent.color.g, imageComponent.color.b, imageComponent.fillAmount + 0.2f);
            }

            DwellComplete.Invoke();

            currentDwellProcess = null;

            // With auto-trigger on and a target still set, the dwell repeats after
            // autoTriggerDelay and the fill restarts from 0.
            if (!autoTriggerActive || Target == null) yield break;

            Invoke(nameof(StartDwell), autoTriggerDelay);
        }

        /// <summary>
        /// Drains the fill by decayDelta per second. The color is reset to white with an alpha of
        /// fill plus 0.2, which replaces any tint.
        /// </summary>
        private System.Collections.IEnumerator ProcessDecay(float decayDelta)
        {
            while (imageComponent.fillAmount > 0f)
            {
                imageComponent.fillAmount -= decayDelta * UnityEngine.Time.deltaTime;

                imageComponent.color = new Color(1, 1, 1, imageComponent.fillAmount + 0.2f);

                yield return null;
            }

            decayProcess = null;
        }

        /// <summary>
        /// The viewport center is (0.5, 0.5), and the z value is the distance in world units in
        /// front of the camera.
        /// </summary>
        private Vector3 GetReticlePosition(Camera reticleCamera, float distance)
        {
            var reticleViewPoint = new Vector3(0.5f, 0.5f, distance);
            
            return reticleCamera.ViewportToWorldPoint(reticleViewPoint);
        }

        /// <summary>
        /// Unregisters from the module; OnEnable registers again later.
        /// </summary>
        private void OnDisable() => Initialized = false;

        private void OnDestroy() => ReticleInputModule = null;

        /// <summary>
        /// UnInitialized is -1, so Idle is 0 and Dwell is 1.
        /// </summary>
        public enum State
        {
            UnInitialized = -1,
            Idle,
            Dwell
        }
    }
}
