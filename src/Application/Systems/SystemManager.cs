/*
 * Owns the monitor instances, which are created along with the manager. When awakened, it passes
 * the ApplicationManager to the frame rate, battery and memory monitors and to a newly created
 * AndroidExtensions.
 */
using System;

namespace LannoLor.Application.Systems
{
    /// <summary>
    /// Monitors the system.
    /// </summary>
    [Serializable]
    internal sealed class SystemManager : BaseManager
    {
        internal AndroidExtensions AndroidExtensions;
        internal readonly BatteryMonitor Battery = new BatteryMonitor();
        internal readonly FPSMonitor FramesPerSecond = new FPSMonitor();
        internal readonly HeatMonitor Heat = new HeatMonitor();
        internal readonly Memory.MemoryMonitor Memory = new Memory.MemoryMonitor();

        internal override void OnAwake(ApplicationManager applicationManager)
        {
            FramesPerSecond.OnAwake(applicationManager);
            Battery.OnAwake(applicationManager);
            Memory.OnAwake(applicationManager);

            // Each OnAwake call makes a new instance, replacing any earlier one.
            AndroidExtensions = new AndroidExtensions();
            AndroidExtensions.OnAwake(applicationManager);
        }

        void CheckPlatform()
        {
        }

        void CheckPlatformRequirements()
        {
        }

        void DisableICloudStorage()
        {
        }
    }
}
