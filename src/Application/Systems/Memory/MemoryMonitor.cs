/*
 * Polls graphics and system memory sizes and the profiler's heap figures on every frame, and
 * raises OnLowMemoryWarning while unused reserved memory is under a quarter of the reserved total.
 * MemoryMonitor hooks OnUpdate into the ApplicationManager's update event through the Monitor
 * lifecycle, writes the sizes into MemorySize and asks MemoryProfile to refresh. MemoryProfile
 * keeps three MemoryUnit values that turn byte counts into whole megabytes, and it recomputes its
 * low-memory flag only when a byte count changes.
 */
using System;
using UnityEngine;
using UnityEngine.Profiling;

namespace LannoLor.Application.Systems.Memory
{
    /// <summary>
    /// Monitors memory like ram and vram.
    /// </summary>
    public sealed class MemoryMonitor : Monitor
    {
        public readonly MemorySize Size = new MemorySize();
        public readonly MemoryProfile Profile = new MemoryProfile();

        public event Action OnLowMemoryWarning = ActionExtensions.Default;

        protected override void DoOnDestroy()
        {
            ApplicationManager.OnUpdate -= OnUpdate;
            // Unsubscribe first, because the base call sets ApplicationManager to null.
            base.DoOnDestroy();
        }

        internal override void OnAwake(ApplicationManager applicationManager)
        {
            base.OnAwake(applicationManager);
            ApplicationManager.OnUpdate += OnUpdate;
        }

        void OnUpdate()
        {
            Size.Graphics = SystemInfo.graphicsMemorySize;
            Size.System = SystemInfo.systemMemorySize;
            Profile.Update();

            if (Profile.HasLowMemory)
            {
                // Raised on every frame the flag stays set, not once per drop.
                OnLowMemoryWarning();
            }
        }
    }

    /// <summary>
    /// Keeps track of the memory size available. 
    /// </summary>
    public class MemorySize
    {
        public int System { get; internal set; }
        public int Graphics { get; internal set; }
    }

    /// <summary>
    /// Contains the memory profile information the device is using.
    /// </summary>
    public class MemoryProfile
    {
        const float LowMemoryWarningPercent = 0.25f; // %
        readonly MemoryUnit totalAllocatedMemory = new MemoryUnit();
        readonly MemoryUnit totalReservedMemory = new MemoryUnit();
        readonly MemoryUnit totalUnusedReservedMemory = new MemoryUnit();

        internal bool HasLowMemory;

        public int TotalAllocatedMemory { get { return totalAllocatedMemory.MegaBytes; } }
        public int TotalReservedMemory { get { return totalReservedMemory.MegaBytes; } }
        public int TotalUnusedReservedMemory { get { return totalUnusedReservedMemory.MegaBytes; } }

        internal void Update()
        {
            var total = Profiler.GetTotalAllocatedMemoryLong();
            var reserved = Profiler.GetTotalReservedMemoryLong();
            var unused = Profiler.GetTotalUnusedReservedMemoryLong();

            // Nothing changed since the last frame, so HasLowMemory keeps its previous value.
            if (total == totalAllocatedMemory.Bytes &&
                reserved == totalReservedMemory.Bytes &&
                unused == totalUnusedReservedMemory.Bytes)
            {
                return;
            }

            totalAllocatedMemory.Bytes = total;
            totalReservedMemory.Bytes = reserved;
            totalUnusedReservedMemory.Bytes = unused;

            // For example, 200 MB reserved gives (int)(0.25 × 200) = 50, so 40 MB unused sets the
            // flag and 60 MB clears it.
            var lowMemorymegaBytes = (int)(LowMemoryWarningPercent * totalReservedMemory.MegaBytes);
            HasLowMemory = TotalUnusedReservedMemory < lowMemorymegaBytes;
        }
    }

    internal class MemoryUnit
    {
        const float ByteToMb = 1f / 1024 / 1024;
        long bytes;

        public long Bytes
        {
            get
            {
                return bytes;
            }
            internal set
            {
                // Equal values skip the conversion, so MegaBytes changes only when Bytes does.
                if (bytes == value) { return; }

                bytes = value;
                // Truncates: 3,145,728 bytes × 1/1,048,576 gives 3, and anything under 1 MB gives
                // 0.
                MegaBytes = (int)(bytes * ByteToMb);
            }
        }
        public int MegaBytes { get; private set; }
    }
}
