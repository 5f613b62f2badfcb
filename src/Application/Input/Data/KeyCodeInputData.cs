/*
 * Serialized key for a key input; BaseKeyCodeInput treats the default KeyCode.None as an error and
 * never raises its event for it.
 */
namespace LannoLor.Application.Input.Data
{
    using System;
    using JetBrains.Annotations;
    using UnityEngine;

    [Serializable]
    public class KeyCodeInputData : InputData
    {
        [SerializeField]
        [UsedImplicitly]
        private KeyCode keyCode;

        public KeyCode ActiveKeyCode
        {
            get
            {
                return this.keyCode;
            }
        }
    }
}
