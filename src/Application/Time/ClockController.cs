/*
 * Base for the component that drives the main clock. It requires a Chronos Timekeeper on the same
 * object, and on Start it logs an error unless an ApplicationManager sits on this object or a
 * parent.
 */
using Chronos;
using UnityEngine;

namespace LannoLor.Application.Time
{
    /// <summary>
    /// Controls the main clock.
    /// </summary>
    [RequireComponent(typeof(Timekeeper))]
    public abstract class ClockController : MonoBehaviour
    {
        public virtual bool GamePaused { get; set; }

        protected virtual void Start()
        {
            if (GetComponentInParent<ApplicationManager>() == null)
            {
                Debug.LogError("Expected ApplicationManager to be parent.");
            }
        }
    }
}
