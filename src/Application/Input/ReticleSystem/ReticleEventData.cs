/*
 * Pointer event data for a gaze pointer fixed at the view center. Reset(camera) aims at the
 * viewport center, raycasts through the EventSystem, keeps the first hit that has a GameObject,
 * drops hits beyond the module's maximum distance, and records whether the target has any event
 * handler. ReticleInputModule calls it on every Process and reads CurrentTarget. Reticle reads
 * HasEvents, ReticleCamera and the raycast distance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace LannoLor.Application.Input.ReticleSystem
{
    public class ReticleEventData : PointerEventData
    {
        private readonly EventSystem eventSystem;
        private readonly ReticleInputModule inputModule;
        
        /// <summary>
        /// Reused on every Reset rather than allocated per frame.
        /// </summary>
        private readonly List<RaycastResult> raycastResults = new List<RaycastResult>();
        
        private static readonly Vector3 DefaultReticleViewPoint = new Vector3(0.5f, 0.5f, 0);
        
        private static readonly RaycastResult DefaultRaycastResults = default(RaycastResult);

        private static readonly Vector2 Vector2Zero = Vector2.zero;

        public ReticleEventData(ReticleInputModule reticleInputModule, EventSystem reticleEventSystem) : base(reticleEventSystem)
        {
            inputModule = reticleInputModule;
            
            eventSystem = reticleEventSystem;
        }

        public Camera ReticleCamera { get; set; }

        public GameObject CurrentTarget { get; private set; }

        public bool HasEvents { get; private set; }

        public void Reset(Camera currentCamera)
        {
            Reset();

            // With a null camera, position keeps its previous value.
            if ((ReticleCamera = currentCamera) != null) position = ReticleCamera.ViewportToScreenPoint(DefaultReticleViewPoint);
            
            delta = Vector2Zero;
            dragging = false;
            
            eventSystem.RaycastAll(this, raycastResults);
            
            pointerCurrentRaycast = FindFirstRaycast(raycastResults);

            if (pointerCurrentRaycast.gameObject == null)
            {
                CurrentTarget = null;
                
                HasEvents = false;

                return;
            }

            // A hit beyond the limit is replaced by the default result, so its distance reads 0
            // and no target is reported.
            if (pointerCurrentRaycast.distance > inputModule.MaxRaycastDistance) 
            {
                CurrentTarget = null;
                
                HasEvents = false;
                
                pointerCurrentRaycast = DefaultRaycastResults;
                
                return;    
            }

            CurrentTarget = pointerCurrentRaycast.gameObject;
            
            // True when the target has any component implementing an event-system handler
            // interface.
            HasEvents = ExecuteEvents.CanHandleEvent<IEventSystemHandler>(CurrentTarget);
        }

        /// <summary>
        /// Returns the first entry, in list order, that has a GameObject, or the default result
        /// when there is none.
        /// </summary>
        private static RaycastResult FindFirstRaycast(List<RaycastResult> candidates)
        {
            for (var i = 0; i < candidates.Count; ++i)
            {
                if (candidates[i].gameObject == null) continue;

                return candidates[i];
            }

            return DefaultRaycastResults;
        }
    }
}
