/*
 * Serialized thresholds, a minimum distance defaulting to 0.001 and a minimum angle defaulting to
 * 0.01, that InputManager hands to MovementTracking when it wakes.
 */
namespace LannoLor.Application.Input.Data
{
    using System;
    using JetBrains.Annotations;
    using UnityEngine;

    [Serializable]
    internal class MovementTrackingSettings
    {
        [SerializeField]
        [UsedImplicitly]
        private float minimumDistance = 0.001f;

        [SerializeField]
        [UsedImplicitly]
        private float minimumAngle = 0.01f;

        internal float MinimumDistance
        {
            get
            {
                return this.minimumDistance;
            }
        }

        internal float MinimumAngle
        {
            get
            {
                return this.minimumAngle;
            }
        }
    }
}
