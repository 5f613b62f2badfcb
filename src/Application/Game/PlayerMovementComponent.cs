using UnityEngine;

namespace LannoLor.Application.Game
{
    /// <summary>
    /// Add movement components with this abstract class.
    /// </summary>
    internal abstract class PlayerMovementComponent
    {
        /// <summary>
        /// Hides constructor.
        /// </summary>
        protected PlayerMovementComponent()
        {
        }
    }
}
