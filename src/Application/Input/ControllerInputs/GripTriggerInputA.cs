/*
 * A BaseTriggerInput with no added behaviour; its own type gives it a separate key in the input
 * dictionary.
 */
namespace LannoLor.Application.Input.ControllerInputs
{
    using Data;

    public class GripTriggerInputA : BaseTriggerInput
    {
        #region Constructors
        public GripTriggerInputA(InputData inputData) : base(inputData)
        {
        }
        #endregion
    }
}
