/*
 * The key input type registered by the CardBoard configuration; its key comes from its
 * KeyCodeInputData.
 */
namespace LannoLor.Application.Input.KeyCodeInputs
{
    using Data;

    public class BackKeyInput : BaseKeyCodeInput
    {
        #region Constructors
        public BackKeyInput(InputData inputData) : base(inputData)
        {
        }
        #endregion
    }
}
