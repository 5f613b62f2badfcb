/*
 * Samples the head and both hand controllers from Unity's InputTracking each time OnUpdate is
 * called, and raises a pose event only when a node has moved or turned by more than the settings'
 * thresholds since the last value it reported. Each of the six events has custom add and remove
 * accessors. They attach the matching Check method to the shared onUpdate chain when the first
 * handler arrives and detach it when the last one leaves, so only subscribed nodes are read.
 * OnUpdate is internal and must be called by its owner once per frame; the class has no loop of
 * its own.
 */
using System;
using System.Linq;
using LannoLor.Application.Input.Data;
using UnityEngine;
using UnityEngine.VR;

namespace LannoLor.Application.Input
{
    public class MovementTracking
    {
        private readonly MovementTrackingSettings settings;
        
        /// <summary>
        /// Holds the Check methods for the events that currently have handlers. Each one is added
        /// when its event gains a first handler and removed when its last handler goes, so OnUpdate
        /// only samples nodes that someone listens to.
        /// </summary>
        private Action onUpdate = ActionExtensions.Default;
        
        /// <summary>
        /// Latest sampled poses, overwritten on every Check call whether or not an event fires.
        /// </summary>
        private Vector3 rightControllerPosition;
        private Quaternion rightControllerRotation;
        
        private Vector3 leftControllerPosition;
        private Quaternion leftControllerRotation;
        
        private Vector3 headPosition;
        private Quaternion headRotation;
        
        /// <summary>
        /// Handler chains behind the public events. A null chain means no subscribers, and the
        /// accessors use that as the signal to attach or detach the Check method.
        /// </summary>
        private Action<Vector3> onRightControllerPositionUpdated;
        private Action<Quaternion> onRightControllerRotationUpdated;

        private Action<Vector3> onLeftControllerPositionUpdated;
        private Action<Quaternion> onLeftControllerRotationUpdated;

        private Action<Vector3> onHeadPositionUpdated;
        private Action<Quaternion> onHeadRotationUpdated;
        
        /// <summary>
        /// Last values actually reported. Thresholds are measured from these, not from the previous
        /// frame, so slow drift still fires in the end: with MinimumDistance 0.01 and 0.004 of
        /// movement per frame, the distances are 0.004 and 0.008 (no event), then 0.012 on the
        /// third frame (event).
        /// </summary>
        private Vector3 lastRightControllerPositionUpdate;
        private Quaternion lastRightControllerRotationUpdate;
        
        private Vector3 lastLeftControllerPositionUpdate;
        private Quaternion lastLeftControllerRotationUpdate;

        private Vector3 lastHeadPositionUpdate;
        private Quaternion lastHeadRotationUpdate;

        /// <summary>
        /// The settings supply MinimumDistance in world units and MinimumAngle in degrees, the unit
        /// that Quaternion.Angle returns.
        /// </summary>
        internal MovementTracking(MovementTrackingSettings inboundSettings) => settings = inboundSettings;
        
        /// <summary>
        /// The same subscription pattern is repeated for all six events.
        /// </summary>
        public event Action<Vector3> RightControllerPositionUpdate
        {
            add
            {
                // A null handler is ignored, so it cannot attach the Check method to an empty
                // chain.
                if (value == null) return;

                // This runs before the handler is added, so the null test is true only for the
                // first subscriber, and the Check method is attached exactly once.
                if (onRightControllerPositionUpdated == null) onUpdate += CheckRightControllerPosition;
                // Removing the handler before adding it again makes subscription idempotent:
                // subscribing the same handler twice leaves a single copy.
                if (onRightControllerPositionUpdated != null) onRightControllerPositionUpdated -= value;
                onRightControllerPositionUpdated += value;
            }
            remove
            {
                if (onRightControllerPositionUpdated == null) return;
                // Removing a handler that was never subscribed is a no-op and cannot detach the
                // Check method for other subscribers.
                if (!onRightControllerPositionUpdated.GetInvocationList().Contains(value)) return;
                
                onRightControllerPositionUpdated -= value;
                
                // Removing the last handler leaves the chain null, which stops this node from
                // being sampled.
                if (onRightControllerPositionUpdated == null) onUpdate -= CheckRightControllerPosition;
            }
        }

        /// <summary>
        /// Follows the same attach-on-first and detach-on-last pattern, driving
        /// CheckRightControllerRotation.
        /// </summary>
        public event Action<Quaternion> RightControllerRotationUpdate
        {
            add
            {
                if (value == null) return;

                if (onRightControllerRotationUpdated == null) onUpdate += CheckRightControllerRotation;
                if (onRightControllerRotationUpdated != null) onRightControllerRotationUpdated -= value;
                onRightControllerRotationUpdated += value;
            }
            remove
            {
                if (onRightControllerRotationUpdated == null) return;
                if (!onRightControllerRotationUpdated.GetInvocationList().Contains(value)) return;
                
                onRightControllerRotationUpdated -= value;
                
                if (onRightControllerRotationUpdated == null) onUpdate -= CheckRightControllerRotation;
            }
        }
        
        /// <summary>
        /// Follows the same pattern, driving CheckLeftControllerPosition.
        /// </summary>
        public event Action<Vector3> LeftControllerPositionUpdate
        {
            add
            {
                if (value == null) return;

                if (onLeftControllerPositionUpdated == null) onUpdate += CheckLeftControllerPosition;
                if (onLeftControllerPositionUpdated != null) onLeftControllerPositionUpdated -= value;
                onLeftControllerPositionUpdated += value;
            }
            remove
            {
                if (onLeftControllerPositionUpdated == null) return;
                if (!onLeftControllerPositionUpdated.GetInvocationList().Contains(value)) return;
                
                onLeftControllerPositionUpdated -= value;
                
                if (onLeftControllerPositionUpdated == null) onUpdate -= CheckLeftControllerPosition;
            }
        }

        /// <summary>
        /// Follows the same pattern, driving CheckLeftControllerRotation.
        /// </summary>
        public event Action<Quaternion> LeftControllerRotationUpdate
        {
            add
            {
                if (value == null) return;

                if (onLeftControllerRotationUpdated == null) onUpdate += CheckLeftControllerRotation;
                if (onLeftControllerRotationUpdated != null) onLeftControllerRotationUpdated -= value;
                onLeftControllerRotationUpdated += value;
            }
            remove
            {
                if (onLeftControllerRotationUpdated == null) return;
                if (!onLeftControllerRotationUpdated.GetInvocationList().Contains(value)) return;
                
                onLeftControllerRotationUpdated -= value;
                
                if (onLeftControllerRotationUpdated == null) onUpdate -= CheckLeftControllerRotation;
            }
        }
        
        /// <summary>
        /// Follows the same pattern, driving CheckHeadPosition.
        /// </summary>
        public event Action<Vector3> HeadPositionUpdate
        {
            add
            {
                if (value == null) return;

                if (onHeadPositionUpdated == null) onUpdate += CheckHeadPosition;
                if (onHeadPositionUpdated != null) onHeadPositionUpdated -= value;
                onHeadPositionUpdated += value;
            }
            remove
            {
                if (onHeadPositionUpdated == null) return;
                if (!onHeadPositionUpdated.GetInvocationList().Contains(value)) return;
                
                onHeadPositionUpdated -= value;
                
                if (onHeadPositionUpdated == null) onUpdate -= CheckHeadPosition;
            }
        }

        /// <summary>
        /// Follows the same pattern, driving CheckHeadRotation.
        /// </summary>
        public event Action<Quaternion> HeadRotationUpdate
        {
            add
            {
                if (value == null) return;

                if (onHeadRotationUpdated == null) onUpdate += CheckHeadRotation;
                if (onHeadRotationUpdated != null) onHeadRotationUpdated -= value;
                onHeadRotationUpdated += value;
            }
            remove
            {
                if (onHeadRotationUpdated == null) return;
                if (!onHeadRotationUpdated.GetInvocationList().Contains(value)) return;
                
                onHeadRotationUpdated -= value;
                
                if (onHeadRotationUpdated == null) onUpdate -= CheckHeadRotation;
            }
        }

        /// <summary>
        /// Recentering moves the tracking origin but does not reset the last reported values, so
        /// the next checks compare new coordinates with baselines recorded before the recenter.
        /// </summary>
        public void RecenterHmd() => InputTracking.Recenter();

        /// <summary>
        /// Runs every attached Check method in the order they were attached.
        /// </summary>
        internal void OnUpdate() => onUpdate();

        /// <summary>
        /// Reads the local position and takes its Euclidean distance from the last reported
        /// position. A move exactly equal to MinimumDistance does not fire, because the test is
        /// &lt;=.
        /// </summary>
        private void CheckRightControllerPosition()
        {
            rightControllerPosition = InputTracking.GetLocalPosition(VRNode.RightHand);

            var difference = Vector3.Distance(rightControllerPosition, lastRightControllerPositionUpdate);

            if (difference <= settings.MinimumDistance) return;
            
            // The baseline is updated before the handlers run, so the next comparison starts from
            // the value that was just reported.
            lastRightControllerPositionUpdate = rightControllerPosition;
            onRightControllerPositionUpdated(rightControllerPosition);
        }

        /// <summary>
        /// Quaternion.Angle gives degrees. With MinimumAngle 1 and a steady turn of 0.5° per frame,
        /// the angles are 0.5 and 1.0 (no event, since equal does not fire), then 1.5 on the third
        /// frame (event).
        /// </summary>
        private void CheckRightControllerRotation()
        {
            rightControllerRotation = InputTracking.GetLocalRotation(VRNode.RightHand);

            var difference = Quaternion.Angle(lastRightControllerRotationUpdate, rightControllerRotation);

            if (difference <= settings.MinimumAngle) return;
            
            lastRightControllerRotationUpdate = rightControllerRotation;
            onRightControllerRotationUpdated(rightControllerRotation);
        }

        /// <summary>
        /// Same distance test as the right controller, using the LeftHand node.
        /// </summary>
        private void CheckLeftControllerPosition()
        {
            leftControllerPosition = InputTracking.GetLocalPosition(VRNode.LeftHand);

            var difference = Vector3.Distance(leftControllerPosition, lastLeftControllerPositionUpdate);

            if (difference <= settings.MinimumDistance) return;
            
            lastLeftControllerPositionUpdate = leftControllerPosition;
            onLeftControllerPositionUpdated(leftControllerPosition);
        }

        /// <summary>
        /// Same angle test as the right controller, using the LeftHand node.
        /// </summary>
        private void CheckLeftControllerRotation()
        {
            leftControllerRotation = InputTracking.GetLocalRotation(VRNode.LeftHand);

            var difference = Quaternion.Angle(lastLeftControllerRotationUpdate, leftControllerRotation);

            if (difference <= settings.MinimumAngle) return;
            
            lastLeftControllerRotationUpdate = leftControllerRotation;
            onLeftControllerRotationUpdated(leftControllerRotation);
        }

        /// <summary>
        /// Same distance test, using the Head node.
        /// </summary>
        private void CheckHeadPosition()
        {
            headPosition = InputTracking.GetLocalPosition(VRNode.Head);

            var difference = Vector3.Distance(headPosition, lastHeadPositionUpdate);

            if (difference <= settings.MinimumDistance) return;
            
            lastHeadPositionUpdate = headPosition;
            onHeadPositionUpdated(headPosition);
        }

        /// <summary>
        /// Same angle test, using the Head node.
        /// </summary>
        private void CheckHeadRotation()
        {
            headRotation = InputTracking.GetLocalRotation(VRNode.Head);

            var difference = Quaternion.Angle(lastHeadRotationUpdate, headRotation);

            if (difference <= settings.MinimumAngle) return;
            
            lastHeadRotationUpdate = headRotation;
            onHeadRotationUpdated(headRotation);
        }
    }
}
