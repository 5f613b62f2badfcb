/*
 * Measures the frame rate in half-second samples and warns when it drops below a threshold.
 * OnAwake subscribes OnUpdate to the ApplicationManager's per-frame event. OnUpdate counts frames
 * and elapsed time, and CheckFPS turns each finished sample into the current, rendered, average
 * and record values before resetting the counters. DoOnDestroy removes the subscription.
 */
using System;
using UnityEngine;

namespace LannoLor.Application.Systems
{
    /// <summary>
    /// Monitors frames per second, calculates, notifies about frame rate drops.
    /// </summary>
    sealed internal class FPSMonitor : Monitor
    {
        /// <summary>
        /// A sample below this, for either the updated or the rendered rate, raises a warning, so a
        /// lasting drop warns up to twice per second.
        /// </summary>
        private const int FramesPerSecondBeforeSendingWarning = 56;
        private const float UpdateRate = 2.0f; // How many times per second this timer updates.
        /// <summary>
        /// Sample length in seconds: 1 / 2 = 0.5.
        /// </summary>
        private const float OneOverRate = 1.0f / UpdateRate;
        private int frameCount;
        private double currentTime;
        private int averageCounter;
        private int lastRenderedFrameCount;

        /// <summary>
        /// The empty default handlers let CheckFPS raise these events without a null check.
        /// </summary>
        public event Action<int> LowFramesPerSecondWarning = fps => { };
        public event Action<int> LowRenderedFramesPerSecondWarning = fps => { };

        public int FramesPerSecond { get; private set; }
        public int RecordHighestFramesPerSecond { get; private set; }
        public int AverageFramesPerSecond { get; private set; }
        public int RecordLowestFramesPerSecond { get; private set; }
        public int RenderedFramesPerSecond { get; private set; }

        internal override void OnAwake(ApplicationManager applicationManager)
        {
            base.OnAwake(applicationManager);
            ApplicationManager.OnUpdate += OnUpdate;

            lastRenderedFrameCount = UnityEngine.Time.renderedFrameCount;
            RecordHighestFramesPerSecond = 0;
            AverageFramesPerSecond = 0;
            // Seeded from the current frame's duration, so a deltaTime of 0.02 s gives 50; later
            // samples replace it only when they are lower.
            RecordLowestFramesPerSecond = (int)(1.0 / UnityEngine.Time.deltaTime);
        }

        void OnUpdate()
        {
            frameCount++;
            currentTime += UnityEngine.Time.deltaTime;
            CheckFPS();
        }

        void CheckFPS()
        {
            // Keep accumulating until more than 0.5 s has passed.
            if (currentTime <= OneOverRate)
            {
                return;
            }

            // For example, 32 frames over 0.52 s gives (int)61.5 = 61, because the cast truncates.
            FramesPerSecond = (int) (frameCount / currentTime);
            RenderedFramesPerSecond = (int) ((UnityEngine.Time.renderedFrameCount - lastRenderedFrameCount) / currentTime);

            // Reset for new sample.
            frameCount = 0;
            // Carries the overshoot into the next sample: 0.52 % 0.5 leaves 0.02 s.
            currentTime %= OneOverRate;
            lastRenderedFrameCount = UnityEngine.Time.renderedFrameCount;

            // Average
            averageCounter++;
            // Frames since the application started, divided by the elapsed time estimated as
            // samples × 0.5 s. For example, frame 300 after 10 samples gives 300 × 2 / 10 = 60.
            AverageFramesPerSecond = (int) (UnityEngine.Time.frameCount * UpdateRate / averageCounter);

            // Record fps
            if (FramesPerSecond > RecordHighestFramesPerSecond)
            {
                RecordHighestFramesPerSecond = FramesPerSecond;
            }

            if (FramesPerSecond < RecordLowestFramesPerSecond)
            {
                RecordLowestFramesPerSecond = FramesPerSecond;
            }

            if (FramesPerSecond < FramesPerSecondBeforeSendingWarning)
            {
                LowFramesPerSecondWarning(FramesPerSecond);
            }

            if (RenderedFramesPerSecond < FramesPerSecondBeforeSendingWarning)
            {
                LowRenderedFramesPerSecondWarning(RenderedFramesPerSecond);
            }
        }

        protected override void DoOnDestroy()
        {
            ApplicationManager.OnUpdate -= OnUpdate;
            // Unsubscribe before calling the base, because the base clears ApplicationManager.
            base.DoOnDestroy();
        }
    }
}
