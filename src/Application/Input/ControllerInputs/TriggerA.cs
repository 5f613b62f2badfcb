/*
 * A BaseTriggerInput with no added behaviour; its own type keeps its dictionary key separate.
 */
namespace LannoLor.Application.Input.ControllerInputs
{
    using Data;

    public class TriggerA : BaseTriggerInput
    {
        #region Constructors
        public TriggerA(InputData inputData) : base(inputData)
        {
        }
        #endregion
    }
}
