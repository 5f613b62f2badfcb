/*
 * Turns an analog Unity input axis into press and release events for a controller button.
 * Subscribing to Pressed hooks CheckButtonPressed onto the per-frame OnUpdateAction of BaseInput,
 * and removing the last subscriber unhooks it, so the axis is polled only while someone listens.
 */
namespace LannoLor.Application.Input
{
    using System;
    using System.Linq;
    using Data;
    using UnityEngine;

    public abstract class BaseButtonInput : BaseInput
    {
        #region Fields
        protected ButtonInputData Data;

        protected Action<bool> InputPress;
        #endregion

        #region Constructors
        protected BaseButtonInput(InputData inputData) : base(inputData)
        {
            // Throws InvalidCastException when given data that is not ButtonInputData.
            this.Data = (ButtonInputData) inputData;
            this.UnityInputName = this.Data.UnityInputPressIdentifier;
        }

        #endregion

        #region Properties
        public string UnityInputName { get; protected set; }

        public bool InputPressed { get; protected set; }
        #endregion

        #region Methods
        protected virtual void CheckButtonPressed()
        {
            // The axis counts as pressed above 0.99 and released below it; for example readings
            // 0.2, 1.0, 1.0, 0.5 raise Pressed(true) once and then Pressed(false) once.
            if (!this.InputPressed && Input.GetAxis(this.UnityInputName) > 0.99f)
            {
                this.InputPressed = true;
                this.InputPress(this.InputPressed);
                return;
            }
            if (this.InputPressed && Input.GetAxis(this.UnityInputName) < 0.99f)
            {
                this.InputPressed = false;
                this.InputPress(this.InputPressed);
            }
        }

        public event Action<bool> Pressed
        {
            add
            {
                // Null handlers and any subscription made while the input is inactive are ignored.
                if (value == null ||
                    !this.InputActive)
                {
                    return;
                }
                if (this.InputPress == null)
                {
                    this.OnUpdateAction += this.CheckButtonPressed;
                }
                // Removing before adding keeps a handler from being registered twice.
                if (this.InputPress != null)
                {
                    this.InputPress -= value;
                }
                this.InputPress += value;
            }
            remove
            {
                if (this.InputPress == null ||
                    !this.InputActive)
                {
                    return;
                }
                if (!this.InputPress.GetInvocationList().Contains(value))
                {
                    return;
                }
                this.InputPress -= value;
                if (this.InputPress == null)
                {
                    this.OnUpdateAction -= this.CheckButtonPressed;
                }
            }
        }
        #endregion
    }
}
