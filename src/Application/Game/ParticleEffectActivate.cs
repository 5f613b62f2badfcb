using JetBrains.Annotations;
using UnityEngine;

namespace LannoLor.Application.Game
{
    /// <summary>
    /// Toggles a game object's particle status based on its Game Object Active status.
    /// </summary>
    [RequireComponent(typeof (ParticleSystem))]
    public class ParticleEffectActivate : MonoBehaviour
    {
        private void Awake()
        {
            // Awake runs before OnEnable, so the cached reference is ready there. RequireComponent
            // ensures the ParticleSystem exists.
            attachedParticleSystem = gameObject.GetComponent<ParticleSystem>();
        }

        [UsedImplicitly]
        private void OnEnable()
        {
            attachedParticleSystem.Play();
        }

        [UsedImplicitly]
        private void OnDisable()
        {
            attachedParticleSystem.Stop();
        }

        private ParticleSystem attachedParticleSystem;
    }
}
