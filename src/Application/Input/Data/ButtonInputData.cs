/*
 * Serialized settings for a button input: the joystick name inherited from InputData plus the name
 * of the Unity axis that BaseButtonInput polls for presses.
 */
namespace LannoLor.Application.Input.Data
{
    using System;
    using JetBrains.Annotations;
    using UnityEngine;

    [Serializable]
    public class ButtonInputData : InputData
    {
        [SerializeField]
        [UsedImplicitly]
        private string unityInputPressIdentifier = string.Empty;

        public string UnityInputPressIdentifier
        {
            get
            {
                return this.unityInputPressIdentifier;
            }
        }
    }
}
