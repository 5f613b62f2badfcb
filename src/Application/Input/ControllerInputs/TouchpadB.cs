/*
 * A BaseJoystickInput with no added behaviour; its own type keeps its dictionary key separate.
 */
namespace LannoLor.Application.Input.ControllerInputs
{
    using Data;

    public class TouchpadB : BaseJoystickInput
    {
        #region Constructors
        public TouchpadB(InputData inputData) : base(inputData)
        {
        }
        #endregion
    }
}
