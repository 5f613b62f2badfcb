/*
 * Raises a parameterless Pressed event on the frame a configured keyboard key goes down. The key
 * is polled only while the event has handlers, using the same subscribe-and-hook pattern as the
 * other inputs.
 */
namespace LannoLor.Application.Input
{
    using System;
    using System.Linq;
    using Data;
    using JetBrains.Annotations;
    using UnityEngine;

    public class BaseKeyCodeInput : BaseInput
    {
        protected KeyCodeInputData Data;

        protected Action InputPress;

        protected BaseKeyCodeInput([NotNull] InputData inputData) : base(inputData)
        {
            // Throws InvalidCastException when the data is not KeyCodeInputData.
            this.Data = (KeyCodeInputData) inputData;
        }

        public event Action Pressed
        {
            add
            {
                if (value == null ||
                    !this.InputActive)
                {
                    return;
                }
                if (this.InputPress == null)
                {
                    this.OnUpdateAction += this.CheckKeyPressed;
                }
                // Removing before adding keeps each handler registered at most once.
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
                    this.OnUpdateAction -= this.CheckKeyPressed;
                }
            }
        }

        protected virtual void CheckKeyPressed()
        {
            // With no key configured, an error is logged on every update for as long as a handler
            // is subscribed.
            if (this.Data.ActiveKeyCode == KeyCode.None)
            {
                Debug.LogError("Key can't be set to none.");
                return;
            }
            // Input.GetKeyDown is true only on the frame the key goes down, so holding the key
            // raises one event.
            if (!Input.GetKeyDown(this.Data.ActiveKeyCode))
            {
                return;
            }
            this.InputPress();
        }
    }
}
