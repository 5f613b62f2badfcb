namespace LannoLor.Application.Systems
{
    /// <summary>
    /// Monitors the heat of the device.
    /// </summary>
    sealed internal class HeatMonitor : Monitor
    {
    }
}
