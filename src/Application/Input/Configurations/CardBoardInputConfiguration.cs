/*
 * An asset that supplies the input set for the CardBoard configuration: a single back key, built
 * from the serialized key code data.
 */
namespace LannoLor.Application.Input.Configurations
{
    using System;
    using System.Collections.Generic;
    using Data;
    using JetBrains.Annotations;
    using KeyCodeInputs;
    using UnityEngine;

    [Serializable]
    [CreateAssetMenu(fileName = "CardBoardInputConfiguration", menuName = "LannoLor/InputCardBoard", order = 0)]
    public sealed class CardBoardInputConfiguration : InputConfiguration
    {
        #region Fields
        [SerializeField]
        [UsedImplicitly]
        private KeyCodeInputData backButtonKeyCode;
        #endregion

        #region Methods
        internal override Dictionary<Type, BaseInput> ActiveButtons()
        {
            Dictionary<Type, BaseInput> buttonsDictionary = new Dictionary<Type, BaseInput>();

            // The entry is keyed by its concrete type because InputManager.GetInput looks entries
            // up by typeof(T); each call builds a new BackKeyInput.
            buttonsDictionary.Add(typeof(BackKeyInput), new BackKeyInput(this.backButtonKeyCode));
            return buttonsDictionary;
        }
        #endregion
    }
}
