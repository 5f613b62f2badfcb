/*
 * A BaseButtonInput with no added behaviour; its own type gives it a separate key in the input
 * dictionary.
 */
namespace LannoLor.Application.Input.ControllerInputs
{
    using Data;

    public class MenuButtonInputB : BaseButtonInput
    {
        #region Constructors
        public MenuButtonInputB(InputData inputData) : base(inputData)
        {
        }
        #endregion
    }
}
