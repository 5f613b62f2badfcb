using JetBrains.Annotations;
using UnityEngine;

namespace LannoLor.Application.Game
{
    /// <summary>
    /// Deactivates a game object a set duration after it has been enabled.
    /// </summary>
    public class ObjectActivate : MonoBehaviour
    {
        private void OnEnable()
        {
            // Invoke finds the method by name, so renaming Disable breaks the timer. The duration
            // is in whole seconds.
            Invoke("Disable", duration);
        }

        private void Disable()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Duration before the object is disabled.
        /// </summary>
        [SerializeField] [UsedImplicitlyAttribute] private int duration;
    }
}
