/*
 * Tracks a controller touchpad: two analog axes give a position, and two more axes are turned into
 * press and touch events that carry that position. Construction fails unless Unity reports a
 * connected joystick with the configured name. Each event hooks its check onto OnUpdateAction when
 * it gets its first handler and unhooks it when the last one leaves.
 */
namespace LannoLor.Application.Input
{
    using System;
    using System.Linq;
    using Data;
    using JetBrains.Annotations;
    using UnityEngine;

    [Serializable]
    public abstract class BaseJoystickInput : BaseInput
    {
        #region Fields
        protected JoystickInputData Data;

        /// <summary>
        /// Current pressed and touched states; each check raises its event only when its state
        /// flips.
        /// </summary>
        protected bool InputPressed;
        protected bool InputTouched;

        protected Action<Vector2, bool> JoystickPressedTracking;
        protected Action<Vector2, bool> JoystickTouchedTracking;

        /// <summary>
        /// Touchpad position from the X and Y axes, refreshed in OnUpdate after the checks have
        /// run.
        /// </summary>
        protected Vector2 ActivePosition;
        #endregion

        #region Constructors
        protected BaseJoystickInput([NotNull] InputData inputData) : base(inputData)
        {
            string[] joystickNames = Input.GetJoystickNames();

            // The base constructor has already copied JoystickName; string Equals needs an exact,
            // case-sensitive match with a reported joystick name.
            if (!joystickNames.Any(joystickLabel => joystickLabel.Equals(this.JoystickName)))
            {
                throw new ArgumentException(string.Format(" {0} Joystick : Not Active. Controllers Count : {1}", this.JoystickName, joystickNames.Length),
                                            "inputData");
            }

            // The cast throws InvalidCastException when the data is not JoystickInputData, and it
            // runs only after the joystick check has passed.
            this.Data = (JoystickInputData) inputData;
            this.UnityInputPressId = this.Data.UnityInputPressIdentifier;
            this.UnityInputTouchId = this.Data.UnityInputTouchIdentifier;
            this.UnityPressInputXid = this.Data.UnityPressedInputXIdentifier;
            this.UnityPressInputYid = this.Data.UnityPressedInputYIdentifier;
        }
        #endregion

        #region Properties
        public string UnityInputPressId { get; protected set; }
        public string UnityInputTouchId { get; protected set; }

        public string UnityPressInputXid { get; protected set; }
        public string UnityPressInputYid { get; protected set; }
        #endregion

        #region Methods
        public event Action<Vector2, bool> PressedTracking
        {
            add
            {
                // Null handlers and handlers offered while the input is inactive are dropped.
                if (value == null ||
                    !this.InputActive)
                {
                    return;
                }
                if (this.JoystickPressedTracking == null)
                {
                    this.OnUpdateAction += this.CheckPressInput;
                }
                // Removing the handler first means adding it twice leaves a single copy.
                if (this.JoystickPressedTracking != null)
                {
                    this.JoystickPressedTracking -= value;
                }
                this.JoystickPressedTracking += value;
            }
            remove
            {
                // Unlike add, remove does not test InputActive, so handlers can be removed while
                // the input is inactive.
                if (this.JoystickPressedTracking == null)
                {
                    return;
                }
                // Handlers that were never added are ignored, so a stray removal cannot unhook the
                // polling check.
                if (!this.JoystickPressedTracking.GetInvocationList().Contains(value))
                {
                    return;
                }
                this.JoystickPressedTracking -= value;
            if (this.JoystickPressedTracking == null)
                {
                    this.OnUpdateAction -= this.CheckPressInput;
                }
            }
        }

        public event Action<Vector2, bool> TouchedTracking
        {
            add
            {
                if (value == null ||
                    !this.InputActive)
                {
                    return;
                }
                if (this.JoystickTouchedTracking == null)
                {
                    this.OnUpdateAction += this.CheckTouchInput;
                }
                if (this.JoystickTouchedTracking != null)
                {
                    this.JoystickTouchedTracking -= value;
                }
                this.JoystickTouchedTracking += value;
            }
            remove
            {
                if (this.JoystickTouchedTracking == null)
                {
                    return;
                }
                if (!this.JoystickTouchedTracking.GetInvocationList().Contains(value))
                {
                    return;
                }
                this.JoystickTouchedTracking -= value;

            if (this.JoystickTouchedTracking == null)
                {
                    this.OnUpdateAction -= this.CheckTouchInput;
                }
            }
        }

        protected virtual void CheckPressInput()
        {
            // A press needs the axis above 0.99 and a release needs it below 0.99; for example
            // readings 0.2, 1.0, 1.0, 0.4 give one true event and then one false event.
            if (!this.InputPressed && Input.GetAxis(this.UnityInputPressId) > 0.99f)
            {
                this.InputPressed = true;
                this.JoystickPressedTracking(this.ActivePosition, this.InputPressed);
                return;
            }
            if (this.InputPressed && Input.GetAxis(this.UnityInputPressId) < 0.99f)
            {
                this.InputPressed = false;
                this.JoystickPressedTracking(this.ActivePosition, this.InputPressed);
            }
        }

        protected virtual void CheckTouchInput()
        {
            // Applies the same edge rule as CheckPressInput to the touch axis and the touched
            // state.
            if (!this.InputTouched && Input.GetAxis(this.UnityInputTouchId) > 0.99f)
            {
                this.InputTouched = true;
                this.JoystickTouchedTracking(this.ActivePosition, this.InputTouched);
                return;
            }
            if (this.InputTouched && Input.GetAxis(this.UnityInputTouchId) < 0.99f)
            {
                this.InputTouched = false;
                this.JoystickTouchedTracking(this.ActivePosition, this.InputTouched);
            }
        }

        protected virtual void CheckJoystickCoordinates()
        {
            this.ActivePosition = new Vector2(Input.GetAxis(this.UnityPressInputXid),
                                              Input.GetAxis(this.UnityPressInputYid));
        }

        /// <summary>
        /// base.OnUpdate runs the press and touch checks first and the position is read afterwards,
        /// so events carry the position from the previous call.
        /// </summary>
        internal override void OnUpdate()
        {
            base.OnUpdate();
            if (this.InputActive)
            {
                this.CheckJoystickCoordinates();
            }
        }
        #endregion
    }
}
