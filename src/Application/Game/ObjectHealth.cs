using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;

namespace LannoLor.Application.Game
{
    /// <summary>
    /// Gathers, determines, and broadcasts a game object's health and the state of its health.
    /// </summary>
    public class ObjectHealth : MonoBehaviour
    {
        /// <summary>
        /// Broadcasts the game object when it has died.
        /// </summary>
        public UnityEventGameObject Death
        {
            get { return onDeath; }
        }

        /// <summary>
        /// Broadcasts the game object when it has been damaged.
        /// </summary>
        public UnityEventGameObject DamageReceived
        {
            get { return onDamageReceived; }
        }

        /// <summary>
        /// Gets or sets the objects health value.
        /// </summary>
        /// <remarks>
        /// The health will broadcast if the object reaches a set low threshold and if it died.
        /// </remarks>
        public int Health
        {
            get { return activeHealth; }
            set
            {
                // Every assignment fires an event, including raises. Example with totalHealth 100
                // and lowHealth 20: setting 15 fires damage and low health, and setting 0 fires
                // death.
                activeHealth = value;

                if (activeHealth > 0)
                {
                    onDamageReceived.Invoke(gameObject);

                    // The check is strictly below the threshold, so 20 does not fire and 19 does.
                    // It fires again on every set while health stays below.
                    if (activeHealth < lowHealth)
                    {
                        onLowHealth.Invoke(gameObject);
                    }
                }
                else
                {
                    // Death fires at zero or below. Listeners reading Health during the event
                    // still see that value.
                    onDeath.Invoke(gameObject);
                    // After death, health is back at full, so the next read returns totalHealth.
                    activeHealth = totalHealth;
                }
            }
        }

        /// <summary>
        /// Gets the total health of this object.
        /// </summary>
        public int TotalHealth
        {
            get { return totalHealth; }
        }

        /// <summary>
        /// Initializes the health value with the total health.
        /// </summary>
        private void Awake()
        {
            activeHealth = totalHealth;
        }

        /// <summary>
        /// Fired when the when the game object has died.
        /// </summary>
        [SerializeField] [UsedImplicitlyAttribute] private UnityEventGameObject onDeath = new UnityEventGameObject();

        /// <summary>
        /// Fired when the object has been damaged.
        /// </summary>
        [SerializeField] [UsedImplicitlyAttribute] private UnityEventGameObject onDamageReceived =
            new UnityEventGameObject();

        /// <summary>
        /// Fired when the health lowers below the lowest threshold and:
        /// npc and AI can activate a specific move set.
        /// </summary>
        [SerializeField] [UsedImplicitlyAttribute] private UnityEventGameObject onLowHealth =
            new UnityEventGameObject();

        /// <summary>
        /// Health value.
        /// </summary>
        private int activeHealth;

        /// <summary>
        /// Default health value that is initialized and used in Awake.
        /// </summary>
        [SerializeField]
        [UsedImplicitlyAttribute]
        private int totalHealth = 100;

        /// <summary>
        /// Lowest health threshold.
        /// </summary>
        [SerializeField] [UsedImplicitlyAttribute] private int lowHealth = 20;
    }
}
