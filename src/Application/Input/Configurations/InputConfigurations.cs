/*
 * Serialized holder for the available input configurations; ActiveInputConfiguration always
 * returns the CardBoard asset, the only field here.
 */
namespace LannoLor.Application.Input.Configurations
{
    using System;
    using JetBrains.Annotations;
    using UnityEngine;

    [Serializable]
    public sealed class InputConfigurations
    {
        #region Fields
        [SerializeField]
        [UsedImplicitly]
        private CardBoardInputConfiguration cardBoard;
        #endregion

        #region Properties
        internal InputConfiguration ActiveInputConfiguration
        {
            get
            {
                return this.cardBoard;
            }
        }
        #endregion
    }
}
