/*
 * A BaseTriggerInput with no added behaviour; its own type keeps its dictionary key separate.
 */
namespace LannoLor.Application.Input.ControllerInputs
{
    using Data;

    public class TriggerB : BaseTriggerInput
    {
        #region Constructors
        public TriggerB(InputData inputData) : base(inputData)
        {
        }
        #endregion
    }
}
