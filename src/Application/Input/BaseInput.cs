/*
 * Base for every input source. It stores the joystick name from its data and exposes
 * OnUpdateAction, a delegate that subclasses extend with their polling checks and that OnUpdate
 * invokes on each call.
 */
namespace LannoLor.Application.Input
{
    using System;
    using Data;
    using JetBrains.Annotations;
    using UnityEngine;

    public abstract class BaseInput
    {
        #region Fields
        protected Action OnUpdateAction = ActionExtensions.Default;
        #endregion

        #region Constructors
        protected BaseInput([NotNull] InputData inputData)
        {
            // A missing joystick name only logs a warning; construction continues and the input is
            // still marked active.
            if (string.IsNullOrEmpty(inputData.JoystickName))
            {
                Debug.LogWarningFormat("Joystick not found, {0} might not work as expected.", this.GetType());
            }
            this.JoystickName = inputData.JoystickName;
            this.InputActive = true;
        }
        #endregion

        #region Properties
        public bool InputActive { get; protected set; }

        public string JoystickName { get; protected set; }
        #endregion

        #region Methods
        internal virtual void OnUpdate()
        {
            this.OnUpdateAction();
        }
        #endregion
    }
}
