/*
 * A BaseTriggerInput with no added behaviour; its own type gives it a separate key in the input
 * dictionary.
 */
namespace LannoLor.Application.Input.ControllerInputs
{
    using Data;

    public class GripTriggerInputB : BaseTriggerInput
    {
        #region Constructors
        public GripTriggerInputB(InputData inputData) : base(inputData)
        {
        }
        #endregion
    }
}
