/*
 * A BaseJoystickInput with no added behaviour; its own type keeps its dictionary key separate.
 */
namespace LannoLor.Application.Input.ControllerInputs
{
    using Data;

    public class TouchpadA : BaseJoystickInput
    {
        #region Constructors
        public TouchpadA(InputData inputData) : base(inputData)
        {
        }
        #endregion
    }
}
