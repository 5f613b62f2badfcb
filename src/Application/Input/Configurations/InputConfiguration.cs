/*
 * Base asset type for input setups; subclasses return a map from input type to input object, which
 * InputManager requests once in OnAwake.
 */
namespace LannoLor.Application.Input.Configurations
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public abstract class InputConfiguration : ScriptableObject
    {
        #region Methods
        internal abstract Dictionary<Type, BaseInput> ActiveButtons();
        #endregion
    }
}
