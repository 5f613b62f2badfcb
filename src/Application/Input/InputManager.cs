/*
 * Owns the active inputs. On awake it asks the active configuration for its inputs, chains each
 * input's OnUpdate into one ButtonUpdate event, and hooks that event and movement tracking onto
 * the ApplicationManager's update. On destroy it unhooks everything and drops the inputs.
 */
namespace LannoLor.Application.Input
{
    using System;
    using System.Collections.Generic;
    using Configurations;
    using Data;
    using JetBrains.Annotations;
    using UnityEngine;

    [Serializable]
    public sealed class InputManager : BaseManager
    {
        #region Fields
        private Dictionary<Type, BaseInput> activeButtons;
        [SerializeField]
        [UsedImplicitly]
        private MovementTrackingSettings movementTrackingSettings;
        [SerializeField]
        [UsedImplicitly]
        private InputConfigurations inputConfigurations = new InputConfigurations();

        private event Action ButtonUpdate = ActionExtensions.Default;
        #endregion

        #region Properties
        public MovementTracking MovementTracking { get; private set; }
        #endregion

        #region Methods
        public T GetInput<T>() where T : BaseInput
        {
            // Returns null before OnAwake and after OnDestroy; for a type that was never
            // registered, the dictionary lookup throws KeyNotFoundException.
            return this.activeButtons != null ? (T)this.activeButtons[typeof(T)] : null;
        }
        internal override void OnAwake(ApplicationManager applicationManager)
        {
            base.OnAwake(applicationManager);
            this.activeButtons = this.inputConfigurations.ActiveInputConfiguration.ActiveButtons();
            foreach (BaseInput button in this.activeButtons.Values)
            {
                this.ButtonUpdate += button.OnUpdate;
            }
            // Both ApplicationManager subscriptions are removed again in OnDestroy.
            this.ApplicationManager.OnUpdate += this.OnUpdate;
            this.ApplicationManager.DoOnDestroy += this.OnDestroy;
            this.MovementTracking = new MovementTracking(this.movementTrackingSettings);
        }

        private void OnDestroy()
        {
            this.ApplicationManager.OnUpdate -= this.OnUpdate;
            this.ApplicationManager.DoOnDestroy -= this.OnDestroy;

            foreach (BaseInput button in this.activeButtons.Values)
            {
                this.ButtonUpdate -= button.OnUpdate;
            }

            this.activeButtons.Clear();
            // Once the map is cleared, GetInput returns null from here on.
            this.activeButtons = null;
        }

        private void OnUpdate()
        {
            // All inputs poll before movement tracking updates.
            this.ButtonUpdate();
            this.MovementTracking.OnUpdate();
        }
        #endregion
    }
}
