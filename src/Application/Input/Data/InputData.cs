/*
 * Serialized base data for every input. The joystick name defaults to an empty string, which makes
 * BaseInput log a warning; BaseJoystickInput requires a reported joystick with the same name.
 */
namespace LannoLor.Application.Input.Data
{
    using System;
    using JetBrains.Annotations;
    using UnityEngine;

    [Serializable]
    public abstract class InputData
    {
        [SerializeField]
        [UsedImplicitly]
        private string joystickName = string.Empty;

        #region Properties
        public string JoystickName
        {
            get
            {
                return this.joystickName;
            }
        }
        #endregion
    }
}
