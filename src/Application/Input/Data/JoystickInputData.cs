/*
 * Serialized axis names for a touchpad input: one axis is read for presses, one for touches, and
 * one each for the X and Y position. BaseJoystickInput copies all four into its own properties
 * when it is constructed, so later edits do not reach an existing input. All four default to empty
 * strings.
 */
namespace LannoLor.Application.Input.Data
{
    using System;
    using JetBrains.Annotations;
    using UnityEngine;

    [Serializable]
    public class JoystickInputData : InputData
    {
        [SerializeField]
        [UsedImplicitly]
        private string unityInputPressIdentifier = string.Empty;
        [SerializeField]
        [UsedImplicitly]
        private string unityInputTouchIdentifier = string.Empty;

        [SerializeField]
        [UsedImplicitly]
        private string unityPressedInputXIdentifier = string.Empty;
        [SerializeField]
        [UsedImplicitly]
        private string unityPressedInputYIdentifier = string.Empty;

        #region Properties
        public string UnityInputPressIdentifier
        {
            get
            {
                return this.unityInputPressIdentifier;
            }
        }

        public string UnityInputTouchIdentifier
        {
            get
            {
                return this.unityInputTouchIdentifier;
            }
        }

        public string UnityPressedInputXIdentifier
        {
            get
            {
                return this.unityPressedInputXIdentifier;
            }
        }

        public string UnityPressedInputYIdentifier
        {
            get
            {
                return this.unityPressedInputYIdentifier;
            }
        }
        #endregion
    }
}
