/*
 * Gives each monitor its ApplicationManager and ties the monitor's teardown to the manager's
 * DoOnDestroy event. Subclasses call base.OnAwake before using ApplicationManager and call
 * base.DoOnDestroy last, because it unsubscribes and nulls the reference.
 */
using System;
using Object = UnityEngine.Object;

namespace LannoLor.Application.Systems
{
    /// <summary>
    /// Monitors the system.
    /// </summary>
    public abstract class Monitor
    {
        protected ApplicationManager ApplicationManager { get; private set; }

        protected virtual void DoOnDestroy()
        {
            ApplicationManager.DoOnDestroy -= DoOnDestroy;
            ApplicationManager = null;
        }

        internal virtual void OnAwake(ApplicationManager applicationManager)
        {
            ApplicationManager = applicationManager;
            ApplicationManager.DoOnDestroy += DoOnDestroy;
        }
    }
}
