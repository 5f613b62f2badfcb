/*
 * Reads an analog trigger axis on each update, truncated to two decimals, and offers two events.
 * Pressed is raised when the trigger reaches fully down or leaves it. TriggerUpdated is raised
 * when the value has moved by more than 0.01 since the last report. The check for each event is
 * hooked onto OnUpdateAction only while that event has handlers.
 */
namespace LannoLor.Application.Input
{
    using System;
    using System.Linq;
    using Data;
    using JetBrains.Annotations;
    using UnityEngine;

    public class BaseTriggerInput : BaseInput
    {
        protected TriggerInputData Data;

        protected Action<bool> InputPress;
        protected Action<float> TriggerUpdate;

        /// <summary>
        /// The value last sent through TriggerUpdate; it starts at 0 and changes only when that
        /// event fires.
        /// </summary>
        private float lastTriggerValue;

        public BaseTriggerInput([NotNull] InputData inputData) : base(inputData)
        {
            this.Data = (TriggerInputData) inputData;
            this.UnityInputName = this.Data.UnityInputPressIdentifier;
        }
        public string UnityInputName { get; protected set; }

        public bool InputPressed { get; protected set; }

        public float TriggerValue { get; protected set; }

        public event Action<bool> Pressed
        {
            add {
                if (value == null ||
                    !this.InputActive)
                {
                    return;
                }
                if (this.InputPress == null)
                {
                    this.OnUpdateAction += this.CheckButtonPressed;
                }
                // Removing first keeps a handler from being added twice.
                if (this.InputPress != null)
                {
                    this.InputPress -= value;
                }
                this.InputPress += value;
            }
            remove
            {
                if (this.InputPress == null)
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

        public event Action<float> TriggerUpdated {
            add {
                if (value == null ||
                    !this.InputActive)
                {
                    return;
                }
                if (this.TriggerUpdate == null)
                {
                    this.OnUpdateAction += this.CheckTrigger;
                }
                if (this.TriggerUpdate != null)
                {
                    this.TriggerUpdate -= value;
                }

                this.TriggerUpdate += value;
            }
            remove
            {
                if (this.TriggerUpdate == null)
                {
                    return;
                }
                if (!this.TriggerUpdate.GetInvocationList().Contains(value))
                {
                    return;
                }
                this.TriggerUpdate -= value;

                if (this.TriggerUpdate == null)
                {
                    this.OnUpdateAction -= this.CheckTrigger;
                }
            }
        }

        protected virtual void CheckButtonPressed()
        {
            // TriggerValue counts as fully pressed only at 1.0. For example, an axis of 0.997
            // truncates to 0.99, which is not a press. A pressed trigger releases on any value
            // below 1.0.
            if (!this.InputPressed && Math.Abs(this.TriggerValue - 1.0f) < float.Epsilon)
            {
                this.InputPressed = true;
                this.InputPress(this.InputPressed);
            }
            else if(this.InputPressed && this.TriggerValue < 1.0f)
            {
                this.InputPressed = false;
                this.InputPress(this.InputPressed);
            }
        }

        protected virtual void CheckTrigger()
        {
            // The value is compared with the last reported value rather than the previous frame,
            // so slow movement adds up until it passes 0.01. For example, readings 0.5, 0.505 and
            // 0.75 become 0.5, 0.5 and 0.75, and only 0.75 is reported.
            if (Math.Abs(this.TriggerValue - this.lastTriggerValue) > 0.01f)
            {
                this.lastTriggerValue = this.TriggerValue;
                this.TriggerUpdate(this.TriggerValue);
            }
        }

        internal override void OnUpdate()
        {
            // The checks run before the new axis value is stored, so they act on the value read
            // during the previous call; an inactive input reads as 0.
            base.OnUpdate();
            this.TriggerValue = this.InputActive ? Truncate(Input.GetAxis(this.UnityInputName)) : 0f;
        }

        private static float Truncate(float value)
        {
            // Math.Truncate drops digits toward zero, so 0.759 becomes 0.75 and -0.257 becomes
            // -0.25.
            double truncatedValue = Math.Truncate(100d * value) / 100d;
            return (float)truncatedValue;
        }
    }
}
