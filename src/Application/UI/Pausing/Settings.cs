/*
 * Holds the serializable pause menu configuration: a switch that allows the menu, plus one
 * ModeSettings each for the button, hover and menu modes. ModeSettings exposes clamped properties
 * over its serialized fields. These keep the minimum degrees between 0 and the maximum, the
 * maximum between the minimum and 360, and both speeds between 0 and 360.
 */
using System;
using LannoLor.Attributes;
using JetBrains.Annotations;
using UnityEngine;

namespace LannoLor.Application.UI.Pausing
{
    /// <summary>
    /// Contains settings of the Pause menu.
    /// </summary>
    [Serializable]
    public class Settings
    {
        [SerializeField]
        ModeSettings buttonSettings = new ModeSettings();
        [SerializeField]
        ModeSettings buttonHoverSettings = new ModeSettings
        {
            SmoothInSpeed = 0f,
            SmoothOutSpeed = 0f
        };
        /// <summary>
        /// These initializers run through the clamping setters after the field defaults.
        /// MinDegreesOffCamera = 24 is clamped to [0, 100] and stays 24, then MaxDegreesOffCamera =
        /// 100 is clamped to [24, 360] and stays 100.
        /// </summary>
        [SerializeField]
        ModeSettings menuSettings = new ModeSettings
        {
            MatchCameraZAxisOrientation = false,
            MinDegreesOffCamera = 24f,
            MaxDegreesOffCamera = 100f,
            SmoothInSpeed = 2f,
            SmoothOutSpeed = 100f
        };

        public bool AllowPauseMenu = true;
        public ModeSettings ButtonSettings { get { return buttonSettings; } }
        public ModeSettings ButtonHoverSettings { get { return buttonHoverSettings; } }
        public ModeSettings MenuSettings { get { return menuSettings; } }
    }

    [Serializable]
    public class ModeSettings
    {
        public bool MatchCameraZAxisOrientation;
        public Vector3 ButtonLocalPosition = new Vector3(0f, -.75f, 0f);
        public Vector3 ButtonLocalEulerAngles = new Vector3(25f, 0f, 0f);
        [UsedImplicitly, PropertyRange(0f, 360f, null, ".maxDegreesOffCamera"), SerializeField]
        float minDegreesOffCamera;
        [UsedImplicitly, PropertyRange(0f, 360f, ".minDegreesOffCamera", null), SerializeField]
        float maxDegreesOffCamera = 100f;
        [UsedImplicitly, SerializeField, Range(0f, 360f)]
        float smoothInSpeed;
        [UsedImplicitly, SerializeField, Range(0f, 360f)]
        float smoothOutSpeed = 9;
        [UsedImplicitly, SerializeField]
        Transform targetParentTransform;

        public Transform TargetParentTransform { get { return targetParentTransform; } }

        public float MinDegreesOffCamera
        {
            get
            {
                return minDegreesOffCamera;
            }
            set
            {
                // Bounded by the current maximum, so 150 with a maximum of 100 stores 100. To
                // raise both values, set the maximum first.
                minDegreesOffCamera = Mathf.Clamp(value, 0f, MaxDegreesOffCamera);
            }
        }
        public float MaxDegreesOffCamera
        {
            get
            {
                return maxDegreesOffCamera;
            }
            set
            {
                // Bounded by the current minimum, so 10 with a minimum of 24 stores 24.
                maxDegreesOffCamera = Mathf.Clamp(value, MinDegreesOffCamera, 360f);
            }
        }
        public float SmoothInSpeed
        {
            get
            {
                return smoothInSpeed;
            }
            set
            {
                // Serialization writes the fields directly, so only assignments made in code are
                // clamped here.
                smoothInSpeed = Mathf.Clamp(value, 0f, 360f);
            }
        }
        public float SmoothOutSpeed
        {
            get
            {
                return smoothOutSpeed;
            }
            set
            {
                smoothOutSpeed = Mathf.Clamp(value, 0f, 360);
            }
        }
    }
}
